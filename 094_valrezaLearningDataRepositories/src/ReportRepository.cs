/*
 * Stores and reads report definitions in a Reports table, and runs caller-supplied query text into
 * a DataTable. Creating a repository first makes sure the table exists, using a separate
 * connection taken from the kernel and a static flag so the DDL stops running once it has
 * succeeded. The read and write methods build SQL text, pass it through
 * Database.AdjustSqlCommandForOracle and execute it with retry on the unit of work's connection.
 * Rows are mapped by GetReportFromReader, and Insert and Update share one parameter builder.
 * Exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.SQL;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Learning.Data.Repositories
{
    public class ReportRepository : RepositoryBase, IReportRepository
    {
        #region Fields
        private static readonly ILog _log = LogManager.GetLogger(typeof (ReportRepository));

        /// <summary>
        /// The flag is static, so it is shared by every instance. It is set only after the create
        /// script succeeds, so a failed attempt is retried by the next constructor.
        /// </summary>
        private static bool IsTableCreated = false;
        #endregion
        #region Constructors
        public ReportRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
            // This runs on each construction but does nothing once the flag is set. If the script
            // fails, the exception escapes the constructor.
            CreateTableIfMissing();
        }

        private static void CreateTableIfMissing()
        {
            if (!IsTableCreated)
            {
                // The script is SQL Server T-SQL: an INFORMATION_SCHEMA existence check, an
                // IDENTITY key and the dbo schema. Because Id is an identity column, Insert never
                // supplies it. TemplateFile is NOT NULL, which is why the parameter builder
                // substitutes an empty array for a missing file.
                var createCMD = "IF (NOT EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'Reports')) BEGIN CREATE TABLE dbo.Reports ([Id] [int] IDENTITY(1,1) NOT NULL, [IsActive] [bit] NOT NULL, [TranslationText] nvarchar(1000) NOT NULL, [Description] [text] NOT NULL, [Query] [text] NOT NULL, [LastChangeOn] [datetime] NOT NULL, [TemplateFile] varbinary(MAX) NOT NULL) ALTER TABLE dbo.Reports ADD CONSTRAINT [PK_Reports] PRIMARY KEY CLUSTERED ([Id] ASC) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY] END";
                // The connection comes from the factory and is independent of the unit of work's
                // DBConnection. It is opened here and closed in the finally block.
                IDBConnectionFactory dbConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                using (IDBConnection dbConnection = dbConnectionFactory.Create())
                {
                    try
                    {
                        dbConnection.Open();
                        var runner = new SqlScriptRunner(dbConnection.Connection);
                        var rows = runner.RunScriptFile(createCMD, false, false);
                        IsTableCreated = true;
                    }
                    finally
                    {
                        // The finally block closes the connection even when the script throws; the
                        // using statement then disposes it.
                        dbConnection.Close();
                    }
                }
            }
        }
        #endregion Constructors
        #region Public Methods

        /// <summary>
        /// Passing withFile as false leaves the binary TemplateFile column out of the SELECT. The
        /// same flag is passed to GetReportFromReader so it does not ask for a column that is
        /// absent. An empty table returns an empty list.
        /// </summary>
        public List<Report> GetAll(bool withFile)
        {
            var returnValue = new List<Report>();
            try
            {
                string commandText =
                    "SELECT Id, IsActive, TranslationText, Description, Query, LastChangeOn";
                // For example, withFile true produces "SELECT Id, IsActive, TranslationText,
                // Description, Query, LastChangeOn, TemplateFile  FROM Reports;".
                if (withFile)
                    commandText = commandText + ", TemplateFile ";
                commandText = commandText + " FROM Reports;";
                commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                {
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var report = GetReportFromReader(reader, withFile);
                            returnValue.Add(report);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex); throw;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the first matching row by returning inside the loop on the first Read, or null
        /// when no row has that id.
        /// </summary>
        public Report Get(int id, bool withFile)
        {
            try
            {
                string commandText =
                    "SELECT Id, IsActive, TranslationText, Description, Query, LastChangeOn";
                if (withFile)
                    commandText = commandText + ", TemplateFile ";
                commandText = commandText + " FROM Reports WHERE Id=@id;";
                commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                {
                    DbParameter idParam = Database.GetDbParameter("id", id, DBConnection.Connection);
                    command.Parameters.Add(idParam);
                    using (IDataReader reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            return GetReportFromReader(reader, withFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex); throw;
            }
            return null;
        }

        /// <summary>
        /// The incoming reader is wrapped in IDataReaderExtender before any column is read. Id is
        /// converted without a null check, so a DBNull Id makes Convert.ToInt32 throw
        /// InvalidCastException.
        /// </summary>
        public Report GetReportFromReader(IDataReader readerIn, bool withFile)
        {
            var reader = (new IDataReaderExtender(readerIn, true));
            Report report = null;

            int id = Convert.ToInt32(reader["Id"]);
            report = new Report(id);

            var cell = reader["Description"];
            report.Description = (cell != null && cell != DBNull.Value) ? cell.ToString().TrimEnd(new char[] { }) : null;
            cell = reader["IsActive"];
            // IsActive is converted from its string form: a bit column read as a bool gives "True"
            // or "False", and Convert.ToBoolean(string) accepts both.
            report.IsActive = (cell != null && cell != DBNull.Value) && Convert.ToBoolean(cell.ToString());
            // LastChangeOn goes through DateTimeConverter, with DateTime.MinValue passed as the
            // fallback argument.
            report.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);
            cell = reader["Query"];
            report.Query = (cell != null && cell != DBNull.Value) ? Convert.ToString(cell) : null;
            if (withFile)
            {
                cell = reader["TemplateFile"];
                // The cast requires the provider to return the varbinary value as a byte[].
                report.TemplateFile = (cell != null && cell != DBNull.Value) ? (byte[])cell : null;
            }
            cell = reader["TranslationText"];
            // A null cell becomes an empty string, so DisplayNameTranslationCSV is never null
            // after mapping.
            report.DisplayNameTranslationCSV = (cell != null ? cell.ToString() : null) ?? "";
            return report;
        }
        /// <summary>
        /// On success the generated identity is written back to report.Id. The report's own
        /// LastChangeOn is not used, because the shared builder stamps DateTime.Now.
        /// </summary>
        public void Insert(Report report)
        {
            if (report == null)
                throw new ArgumentNullException("report");

            int id = -1;
            string commandText = "INSERT INTO Reports (IsActive,TranslationText,Description,Query,LastChangeOn,TemplateFile) VALUES (@IsActive,@TranslationText,@Description,@Query,@lastChangeOn,@TemplateFile);SELECT scope_Identity();";
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                {
                    var dbParameters = GetInsertOrUpdateParameters(report);
                    foreach (var parameter in dbParameters)
                    {
                        command.Parameters.Add(parameter);
                    }
                    // When Database returns an Oracle output parameter, the new id is read from it
                    // after ExecuteNonQuery. Otherwise the trailing SELECT scope_Identity() is
                    // read with ExecuteScalar, and Convert.ToInt32 turns the numeric result (a
                    // decimal, for example 42M) into 42.
                    var output = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (output != null)
                    {
                        command.Parameters.Add(output);
                        command.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(output.Value);
                    }
                    else
                        id = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    report.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex); throw;
            }
        }

        /// <summary>
        /// Rejects a null report, and rejects any Id of 0 or less by throwing ArgumentNullException
        /// named "id". All six data columns are overwritten, TemplateFile included. A null
        /// TemplateFile is written as an empty array, so a report read with withFile false must
        /// have its file set before Update, or the stored file becomes empty.
        /// </summary>
        public void Update(Report report)
        {
            if (report == null)
                throw new ArgumentNullException("report");

            if (report.Id <= 0)
                throw new ArgumentNullException("id");

            string commandText = "UPDATE Reports SET IsActive=@IsActive,TranslationText=@TranslationText,Description=@Description,Query=@Query,LastChangeOn=@lastChangeOn,TemplateFile=@TemplateFile  WHERE Id=@reportId;";
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                {
                    var dbParameters = GetInsertOrUpdateParameters(report);
                    foreach (var parameter in dbParameters)
                    {
                        command.Parameters.Add(parameter);
                    }
                    var idParam = Database.GetDbParameter("reportId", report.Id, DBConnection.Connection);
                    command.Parameters.Add(idParam);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex); throw;
            }
        }

        /// <summary>
        /// Returns the six shared parameters, whose names must match the placeholders in both the
        /// INSERT and UPDATE text. Update adds reportId on its own.
        /// </summary>
        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(Report report)
        {
            var dbParameters = new List<DbParameter>();
            var dbParameter = Database.GetDbParameter("description", report.Description, DBConnection.Connection);
            dbParameters.Add(dbParameter);
            // Every insert or update stamps the current local time, regardless of
            // report.LastChangeOn.
            dbParameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
            dbParameters.Add(dbParameter);
            dbParameter = Database.GetDbParameter("IsActive", report.IsActive, DBConnection.Connection);
            dbParameters.Add(dbParameter);
            dbParameter = Database.GetDbParameter("Query", report.Query, DBConnection.Connection);
            dbParameters.Add(dbParameter);
            // The TemplateFile column is NOT NULL, so a null file is sent as a zero-length array.
            var fileData = report.TemplateFile ?? new byte[0];
            dbParameter = Database.GetDbParameter("TemplateFile", fileData, DBConnection.Connection);
            dbParameters.Add(dbParameter);
            dbParameter = Database.GetDbParameter("TranslationText", report.DisplayNameTranslationCSV, DBConnection.Connection);
            dbParameters.Add(dbParameter);
            return dbParameters;
        }
        /// <summary>
        /// Applies the same Id rule as Update. An id with no matching row deletes nothing, and this
        /// method raises no error for it.
        /// </summary>
        public void Delete(Report report)
        {
            if (report == null)
                throw new ArgumentNullException("report");

            if (report.Id <= 0)
                throw new ArgumentNullException("id");
            try
            {
                string commandText = "DELETE FROM Reports WHERE Id=@reportId;";
                commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);
                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                {
                    DbParameter idParam = Database.GetDbParameter("reportId", report.Id, DBConnection.Connection);
                    command.Parameters.Add(idParam);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex); throw;
            }
        }

        /// <summary>
        /// Executes the given text as a complete statement with no parameters, after the Oracle
        /// adjustment. It logs the full text before running and the row count afterwards.
        /// </summary>
        public DataTable GetDataTable(string commandText)
        {
            try
            {
                _log.Info("Run Query: " + commandText);

                commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(commandText, DBConnection))
                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    DataTable dt = new DataTable();
                    // DataTable.Load reads the entire result set, building the columns from the
                    // reader's schema.
                    dt.Load(reader);

                    _log.Info(string.Format("Found {0} Rows for {1}...", dt.Rows.Count, commandText.Truncate(50)));

                    return dt;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);

                // An error whose message contains "syntax" in any letter case is rewrapped as an
                // InvalidOperationException. Its message adds the adjusted command text, and the
                // original exception becomes the inner exception. Any other error is rethrown
                // unchanged.
                if (ex.Message.ToUpper().Contains("SYNTAX"))
                {
                    var msg = ex.Message + Environment.NewLine + commandText + Environment.NewLine;
                    throw new InvalidOperationException(msg, ex);

                }
                throw;
            }
        }

        #endregion


        /// <summary>
        /// Delegates to Database.TableExists on the unit of work's connection, logging and
        /// rethrowing any failure.
        /// </summary>
        public bool TableExists(string tableName)
        {
            try
            {
                return Database.TableExists(tableName, DBConnection.Connection);
            }
            catch (Exception ex)
            {
                _log.Error(ex); throw;
            }
        }

    }
}
