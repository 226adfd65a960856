/*
 * Stores and reads OCR result blobs in the OCR_Files table, keyed by an archive id plus an OCR
 * type. Every method follows the same path: build the SQL, pass it through
 * Database.AdjustSqlCommandForOracle, bind named parameters on a command from Statics.GetCommand,
 * then run it through a retrying execute helper. Failures are logged on the shared static logger
 * and rethrown unchanged, so callers see the original exception. The OCR type is always bound as
 * the enum's name text, so Load, MultipageExist, Insert and Update must agree on that form.
 */
using System;

using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Data.Repositories
{
    public class OcrFileRepository : RepositoryBase, IOcrFileRepository
    {
        #region Member Variables

        /// <summary>
        /// Static, so one logger serves every repository instance; each public method writes caught
        /// exceptions here before rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(OcrFileRepository));

        #endregion

        #region Constructor


        public OcrFileRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Load the newest Ocr binary data of an archive id
        /// </summary>
        /// <param name="archiveId">id to load data from</param>
        /// <param name="ocrType">type of the Ocr data</param>
        public byte[] Load(string archiveId, OcrType ocrType)
        {
            // Several rows may exist for one archive id and type, and sorting LastChangeOn
            // descending puts the most recently changed blob first, which is the row the scalar
            // read takes.
            var sqlCommand = "SELECT OcrData FROM OCR_Files WHERE archiveId=@archiveId AND OcrType=@ocrType ORDER BY LastChangeOn DESC;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // Enum ToString yields the member name, so the OcrType column is matched
                    // against text such as the enum's name, not its numeric value.
                    param = Database.GetDbParameter("ocrType", ocrType.ToString(), DBConnection.Connection);
                    command.Parameters.Add(param);

                    var ocrData = command.ExecuteScalarWithRetry();
                    // The "as" cast turns a missing row (null) or a database NULL (DBNull) into a
                    // null return instead of an exception; callers must check for null.
                    return ocrData as byte[];
                }
            }
            catch (Exception ex)
            {
                // "throw;" rethrows the same exception with its stack trace intact after logging.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Checks whether Ocr data exists for an archive id
        /// </summary>
        /// <param name="archiveId">id to load data from</param>
        /// <param name="ocrType">type of the Ocr data</param>
        public bool MultipageExist(string archiveId, OcrType ocrType)
        {
            // Counts every matching row regardless of LastChangeOn, so duplicates written by
            // repeated Insert calls still count as existing.
            var sqlCommand = "SELECT Count(*) FROM OCR_Files WHERE archiveId=@archiveId AND OcrType=@ocrType;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("ocrType", ocrType.ToString(), DBConnection.Connection);
                    command.Parameters.Add(param);

                    var numberRows = command.ExecuteScalarWithRetry();
                    // Any count of one or more means data exists; a count of 0 returns false.
                    return (int)numberRows >= 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Insert(string archiveId, byte[] ocrData, OcrType ocrType)
        {
            // Always adds a new row and never checks for an existing one, so use MultipageExist to
            // pick between Insert and Update.
            var sqlCommand = "INSERT INTO OCR_Files (ArchiveId, OcrData, OcrType) VALUES (@archiveId, @ocrData, @ocrType);";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    //Add the OcrData:
                    var param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("ocrData", ocrData, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("ocrType", ocrType.ToString(), DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();

                    return;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Replaces the blob in every row that matches archive id and type, so if duplicates exist
        /// they all receive the same data.
        /// </summary>
        public void Update(string archiveId, byte[] ocrData, OcrType ocrType)
        {
            var sql = new System.Text.StringBuilder();
            sql.Append("UPDATE OCR_Files ");
            sql.Append("SET [OcrData] = @ocrData ");
            sql.Append("WHERE archiveId=@archiveId AND OcrType=@ocrType;");

            var sqlCommand = Database.AdjustSqlCommandForOracle(sql.ToString(), DBConnection.Connection);
            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    //Set the OcrData:
                    var param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("ocrData", ocrData, DBConnection.Connection);
                    command.Parameters.Add(param);
                    param = Database.GetDbParameter("ocrType", ocrType.ToString(), DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();

                    return;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion
    }
}
