/*
 * Keeps a PermanentDocumentLog row for each ArchiveId, holding a barcode and the imported,
 * exported and deleted values. InsertOrUpdate counts rows with the entry's ArchiveId and then
 * inserts or updates. An update that matches no row is treated as an error. Insert and Update both
 * run Validate to enforce column length limits before building parameterized SQL, which is
 * adjusted for Oracle first. Database errors are logged and rethrown.
 */
using System;
using System.Data;
using System.Data.Common;

using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;

using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;


namespace valreza.Learning.Data.Repositories
{
    public class PermanentDocumentLogRepository : RepositoryBase, IPermanentDocumentLogRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PermanentDocumentLogRepository));

        public PermanentDocumentLogRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// The existence check and the write are separate commands on the same unit of work. If the
        /// count finds a row but the update changes none, InvalidOperationException is thrown
        /// rather than the entry being dropped silently.
        /// </summary>
        public void InsertOrUpdate(PermanentDocumentLog entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");

            if (!ExistsArchiveIdEntry(entry.ArchiveId))
            {
                Insert(entry);
            }
            else
            {
                int rows = Update(entry);
                if (rows == 0)
                    throw new InvalidOperationException("No rows updated!");
            }
        }

        /// <summary>
        /// COUNT(*) always returns one row, so the result is Num &gt; 0. The final return false is
        /// reached only if the reader yields no row at all. archiveId is passed to the parameter
        /// helper as given, null included.
        /// </summary>
        public bool ExistsArchiveIdEntry(string archiveId)
        {
            try
            {
                string sqlString = "SELECT COUNT(*) AS Num FROM PermanentDocumentLog WHERE ArchiveId=@archiveId";
                sqlString = Database.AdjustSqlCommandForOracle(sqlString, DBConnection.Connection);

                using (IDbCommand sqlQuery = Statics.GetCommand(sqlString, DBConnection))
                {
                    DbParameter dbParam = Database.GetDbParameter(
                        "archiveId",
                        archiveId,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    using (IDataReader rdr = sqlQuery.ExecuteReaderWithRetry())
                    {
                        while (rdr.Read())
                        {
                            // Convert.ToInt32 accepts whichever numeric type the provider returns
                            // for the count.
                            if (Convert.ToInt32(rdr["Num"]) > 0)
                                return true;
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return false;
        }

        public void Insert(PermanentDocumentLog entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");

            Validate(entry);

            string insertCmd = "INSERT INTO PermanentDocumentLog" +
                               "(ArchiveId, Barcode, Imported, Exported, Deleted)" +
                               "VALUES (@archiveId, @barcode, @imported, @exported, @deleted)";
            insertCmd = Database.AdjustSqlCommandForOracle(insertCmd, DBConnection.Connection);

            try
            {
                // Declared as object because IDataParameterCollection.Add takes an object. The
                // same variable is reused for each of the five parameters.
                object dbParam = null;

                using (IDbCommand sqlQuery = Statics.GetCommand(insertCmd, DBConnection))
                {
                    dbParam = Database.GetDbParameter(
                        "archiveId",
                        entry.ArchiveId,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "barcode",
                        entry.Barcode,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "imported",
                        entry.Imported,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "exported",
                        entry.Exported,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "deleted",
                        entry.Deleted,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    sqlQuery.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException, carrying the actual length, when Barcode is longer
        /// than 50 characters or ArchiveId longer than 36. A 50-character barcode passes and a
        /// 51-character one is rejected. A null Barcode or ArchiveId throws NullReferenceException
        /// when its Length is read.
        /// </summary>
        private static void Validate(PermanentDocumentLog entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");

            if (entry.Barcode.Length > 50)
                throw new ArgumentOutOfRangeException("entry.Barcode", entry.Barcode.Length, "Barcode length is to long");

            if (entry.ArchiveId.Length > 36)
                throw new ArgumentOutOfRangeException("entry.ArchiveId", entry.ArchiveId.Length, "Barcode ArchiveId is to long");
        }

        /// <summary>
        /// Returns the affected row count from the provider. InsertOrUpdate takes 0 to mean no row
        /// carries this ArchiveId. ArchiveId is used only in the WHERE clause and is never changed.
        /// </summary>
        public int Update(PermanentDocumentLog entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");

            Validate(entry);

            string updateCmd = "UPDATE PermanentDocumentLog SET " +
                               "Barcode=@barcode, Imported=@imported, Exported=@exported, Deleted=@deleted " +
                               " WHERE ArchiveId=@archiveId;";

            updateCmd = Database.AdjustSqlCommandForOracle(updateCmd, DBConnection.Connection);

            try
            {
                DbParameter dbParam = null;

                using (IDbCommand sqlQuery = Statics.GetCommand(updateCmd, DBConnection))
                {
                    dbParam = Database.GetDbParameter(
                        "archiveId",
                        entry.ArchiveId,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "barcode",
                        entry.Barcode,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "imported",
                        entry.Imported,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "exported",
                        entry.Exported,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    dbParam = Database.GetDbParameter(
                        "deleted",
                        entry.Deleted,
                        DBConnection.Connection);
                    sqlQuery.Parameters.Add(dbParam);

                    return sqlQuery.ExecuteNonQueryWithRetry();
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
