/*
 * Finds document ids in the Documents table by their stored full text and keeps that FullText
 * column filled. One query matches a search term anywhere inside the text. Another lists the
 * newest processed documents that still have no text. SetFulltext writes text back for one id, so
 * a caller can take ids from the second query, produce their text and store it. Errors are logged
 * and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Data.IRepositories;
using valreza.Data;

namespace valreza.Learning.Data.Repositories
{
    public class ArchiveSearchRepository : RepositoryBase, IArchiveSearchRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ArchiveSearchRepository));

        public ArchiveSearchRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public IList<string> GetArchiveIdsByFullText(string searchText, string whereCondition)
        {
            // Removes %, ; and ' from the term before it is wrapped in wildcards, so it matches as
            // a plain substring. Example: "50% off" becomes "50 off" and is sent as "%50 off%".
            searchText = searchText.Replace("%", "").Replace(";", "").Replace("'", "");

            // whereCondition is appended word for word after the LIKE clause. It must therefore
            // continue the WHERE expression, for example by starting with AND, or be empty.
            string command = $"SELECT Id FROM Documents WITH (NOLOCK) WHERE FullText LIKE @searchText {whereCondition};";
            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

            try
            {
                var result = new List<string>();

                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("searchText", "%" + searchText + "%", DBConnection.Connection);
                    dbCommand.Parameters.Add(param);

                    using (var reader = dbCommand.ExecuteReaderWithRetry())
                    {

                        while (reader.Read())
                        {
                            // Ids are read from the first column and stored as strings, whatever
                            // their database type.
                            result.Add(reader[0].ToString());
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// A maxDocuments of zero or less means no limit. Example: 25 produces "SELECT TOP 25 Id
        /// ...". Only rows with NextStep above 3 and a null or empty FullText are returned, newest
        /// CreationTime first.
        /// </summary>
        public IList<string> GetArchiveIdsWithoutFullText(int maxDocuments = 0)
        {
            string topExpr = "";
            if (maxDocuments > 0)
            {
                topExpr = $"TOP {maxDocuments}";
            }
            string command = "SELECT " + topExpr + " Id FROM Documents WITH (NOLOCK) WHERE NextStep > 3 AND (FullText IS NULL OR FullText = '') ORDER BY CreationTime DESC";
            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

            try
            {
                var result = new List<string>();

                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                using (var reader = dbCommand.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        result.Add(reader[0].ToString());
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// archiveId must not be blank, while fulltext may be null. An id with no matching row
        /// updates nothing and raises no error.
        /// </summary>
        public void SetFulltext(string archiveId, string fulltext)
        {
            if (string.IsNullOrWhiteSpace(archiveId))
            {
                throw new ArgumentNullException("archiveId");
            }
            string command = $"UPDATE Documents SET FullText = @fulltext WHERE Id = @archiveId";
            command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

            try
            {
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    DbParameter param = Database.GetDbParameter("fulltext", fulltext, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);
                    param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
