/*
 * Loads one stored recognition result for an archive and field pair from the RecognitionResults
 * table. Read builds a parameterised SELECT, lets Database adapt the text for Oracle, and runs it
 * with retry on the unit of work's connection. It then hands the open reader to ReadResult, which
 * maps each column onto a RecognitionResult, substituting defaults for null cells. Errors are
 * logged and rethrown unchanged, and a query with no matching row yields null.
 */
using System;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories
{
    public class RecognitionResultRepository : RepositoryBase, IRecognitionResultRepository
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionResultRepository));
        /// <summary>
        /// The table name is concatenated into the SELECT text in Read; only the archive and field
        /// values travel as parameters.
        /// </summary>
        private static string dboTable = "RecognitionResults";

        #endregion Fields

        #region Constructors

        public RecognitionResultRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null when no row matches. When several rows share the same archive and field
        /// pair, ReadResult keeps the last one it reads.
        /// </summary>
        public RecognitionResult Read(string archiveId, int fieldId)
        {
            RecognitionResult recoResult = null;
            try
            {
                string commandText = "SELECT * FROM " + dboTable + " WHERE ArchiveId=@archid AND FieldId=@fieldid";
                // The Oracle adjustment runs on the finished text before the command exists, so
                // the parameter names archid and fieldid added below must still match the
                // placeholders in that text.
                commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                {
                    DbParameter dbParameter = Database.GetDbParameter(@"archid", archiveId, DBConnection.Connection);
                    command.Parameters.Add(dbParameter);
                    dbParameter = Database.GetDbParameter(@"fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(dbParameter);
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        recoResult = ReadResult(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw keeps the original exception and stack trace, so callers see the
                // same failure after it has been logged.
                throw;
            }
            return recoResult;
        }

        /// <summary>
        /// Each row replaces recoResult, so only the last row survives and an empty reader returns
        /// null. Every column named below must be present in the result set, which holds because
        /// Read selects all columns.
        /// </summary>
        private RecognitionResult ReadResult(IDataReader reader)
        {
            RecognitionResult recoResult = null;
            while (reader.Read())
            {
                recoResult = new RecognitionResult();
                object cell = null;
                cell = reader["Id"];
                // Null or DBNull integer cells become the sentinel -1; FieldId, ProfileId and
                // ClientId below follow the same rule.
                recoResult.Id = (cell != null && cell != DBNull.Value) ? Convert.ToInt32(cell) : -1;
                cell = reader["ArchiveId"];
                // TrimEnd with an empty array strips trailing white space, so a padded fixed-width
                // value such as "A12   " is stored as "A12".
                recoResult.ArchiveId = (cell != null && cell != DBNull.Value) ? cell.ToString().TrimEnd(new char[] { }) : null;
                cell = reader["FieldName"];
                recoResult.FieldName = (cell != null && cell != DBNull.Value) ? cell.ToString() : "";
                cell = reader["FieldId"];
                recoResult.FieldId = (cell != null && cell != DBNull.Value) ? Convert.ToInt32(cell) : -1;
                cell = reader["RecognizedValue"];
                // A missing recognized text becomes an empty string, whereas CompletionText and
                // CheckedValue stay null when their cells are empty.
                recoResult.Text = (cell != null && cell != DBNull.Value) ? cell.ToString() : "";
                cell = reader["CompletedValue"];
                recoResult.CompletionText = (cell != null && cell != DBNull.Value) ? cell.ToString() : null;
                cell = reader["RecognizedValid"];
                // recognizedValid is not stored on the result; it only feeds the Validity choice
                // further down.
                bool recognizedValid = cell != null && cell != DBNull.Value && Convert.ToBoolean(cell);
                cell = reader["RecognitionSource"];
                // The trimmed text must name a RecognitionSource member, otherwise Enum.Parse
                // throws ArgumentException, which Read logs and rethrows. A null cell gives
                // RecognitionSource.None.
                recoResult.RecognitionSource = (cell != null && cell != DBNull.Value) ? (RecognitionSource)Enum.Parse(typeof(RecognitionSource), cell.ToString().TrimEnd(new char[] { })) : RecognitionSource.None;
                cell = reader["RecognitionDate"];
                // A missing date becomes DateTime.MaxValue, not MinValue.
                recoResult.RecognitionDate = (cell != null && cell != DBNull.Value) ? Convert.ToDateTime(cell) : DateTime.MaxValue;
                cell = reader["IsCompleted"];
                recoResult.IsCompleted = cell != null && cell != DBNull.Value && Convert.ToBoolean(cell);
                cell = reader["ProfileId"];
                recoResult.ProfileId = (cell != null && cell != DBNull.Value) ? Convert.ToInt32(cell) : -1;
                cell = reader["CompletionInternalFormat"];
                recoResult.CompletionInternalValue = (cell != null && cell != DBNull.Value) ? cell.ToObject() : null;
                cell = reader["ResultSafe"];
                bool resultSafe = cell != null && cell != DBNull.Value && Convert.ToBoolean(cell);
                cell = reader["ResultPlausible"];
                bool resultPlausible = cell != null && cell != DBNull.Value && Convert.ToBoolean(cell);
                // ResultSafe is checked first, then RecognizedValid, and both give Valid.
                // ResultPlausible is checked last and gives Plausible. For example, safe false,
                // valid null and plausible true yields Plausible. When none of the three is true,
                // Validity is not assigned and keeps whatever a new RecognitionResult holds.
                if (resultSafe)
                    recoResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.SafeMatch);
                else if (recognizedValid)
                    recoResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.SafeMatch);
                else if (resultPlausible)
                    recoResult.Validity = new ValidityContainer(ValidityState.Plausible, ValiditySource.SafeMatch);
                cell = reader["AlternativeCount"];
                recoResult.AlternativeCount = (cell != null && cell != DBNull.Value) ? Convert.ToInt32(cell) : 0;
                cell = reader["InternalFormat"];
                recoResult.InternalValue = (cell != null && cell != DBNull.Value) ? cell.ToObject() : null;
                cell = reader["ClientId"];
                recoResult.ClientId = (cell != null && cell != DBNull.Value) ? Convert.ToInt32(cell) : -1;
                cell = reader["OcrSource"];
                // A null cell falls back to OcrType.OcrBarcode. Text that names no member throws,
                // just as for RecognitionSource.
                recoResult.OcrSource = (cell != null && cell != DBNull.Value) ? (OcrType)Enum.Parse(typeof(OcrType), cell.ToString().TrimEnd(new char[] { })) : OcrType.OcrBarcode;
                cell = reader["FreeformValue"];
                recoResult.FreeformValue = (cell != null && cell != DBNull.Value) ? cell.ToString() : "";
                cell = reader["LearningValue"];
                recoResult.LearningValue = (cell != null && cell != DBNull.Value) ? cell.ToString() : "";
                cell = reader["AddressNumber"];
                recoResult.AddressNumber = (cell != null && cell != DBNull.Value) ? cell.ToString() : "";
                cell = reader["FreeformValueEqual"];
                recoResult.FreeformValueEqual = cell != null && cell != DBNull.Value && Convert.ToBoolean(cell);
                cell = reader["LearningValueEqual"];
                recoResult.LearningValueEqual = cell != null && cell != DBNull.Value && Convert.ToBoolean(cell);
                cell = reader["Recognized"];
                // The database column Recognized is stored under the property
                // RecognizedFromDatabase.
                recoResult.RecognizedFromDatabase = cell != null && cell != DBNull.Value && Convert.ToBoolean(cell);
                cell = reader["CheckedValue"];
                recoResult.CheckedValue = (cell != null && cell != DBNull.Value) ? cell.ToString() : null;
                cell = reader["CheckInternalFormat"];
                recoResult.CheckInternalValue = (cell != null && cell != DBNull.Value) ? cell.ToObject() : null;
            }
            return recoResult;
        }
        #endregion
    }
}
