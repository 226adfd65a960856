/*
 * Reads and writes rows of the TrainingMonitorStatistics table and its
 * TrainingMonitorStatistics_History copy through hand-built SQL on the repository's connection.
 * Each query builds its text, passes the finished text through Database.AdjustSqlCommandForOracle,
 * adds named parameters and runs with a retry helper. Reads map each row with
 * GetStatisticMonitorResultFromReader. The INSERT and the UPDATE share AddParams, which fills
 * their value placeholders and also changes the passed object (LastChangeOn, SupplierId).
 * InsertOrUpdateSupplierMonitorResult ties these together: it finds an existing row, copies its
 * old values into the history table and then updates it, or else inserts a new row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Data.IRepositories;
using valreza.Data;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Suppliers;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Repository for StatisticMonitorResult rows. It holds no state of its own beyond the shared
    /// logger. Every statement runs on DBConnection.Connection, and the same connection object
    /// decides both the SQL adjustment and the parameter and command types.
    /// </summary>
    public class SupplierStatisticRepository : RepositoryBase, ISupplierStatisticRepository
    {
        /// <summary>
        /// One logger for all instances. Each method with a try block writes the exception here
        /// before rethrowing it, so callers still see the original failure.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (SupplierStatisticRepository));

        /// <summary>
        /// The unit of work goes only to the base class; nothing else is stored here.
        /// </summary>
        public SupplierStatisticRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {            
        }

        /// <summary>
        /// Liefert den Satz für eine Absendernummer zurück
        /// Abfrage DIREKT gegen die SQL-Datenbank
        /// </summary>
        /// <param name="externalNumber">Absendernummer</param>
        public StatisticMonitorResult GetSupplierMonitorResult(string externalNumber, int clientId,
            AddressType addressType, int profileId)
        {
            // Any exception from building or running the query is logged and rethrown unchanged.
            try
            {
                // WITH (NOLOCK) is a SQL Server table hint that reads without taking shared locks,
                // so the row may reflect uncommitted changes from other transactions.
                var sqlCommand =
                    "SELECT * FROM TrainingMonitorStatistics WITH (NOLOCK) WHERE Number = @numberx AND ProfileId = @profileId AND AddressType = @addressTypex";
                // A clientId of 0 or below means "no client". The filter then becomes ClientId IS
                // NULL, because comparing with = NULL would never match. For example, clientId 0
                // with profile 5 finds only the profile-5 row whose ClientId column is empty.
                if (clientId > 0)
                {
                    sqlCommand += " AND ClientId = @clientIdx";
                }
                else
                {
                    sqlCommand += " AND ClientId IS NULL";
                }

                // The adjustment runs after the ClientId clause is appended, so it sees the
                // complete statement.
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                
                using (var cmd = (IDbCommand)Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    // Parameters are added in a different order than their placeholders appear in
                    // the text. The clientIdx parameter exists only when the SQL contains
                    // @clientIdx, which keeps the placeholders and parameters matched in both
                    // branches.
                    var param = Database.GetDbParameter("profileId", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    if (clientId > 0)
                    {
                        param = Database.GetDbParameter("clientIdx", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    param = Database.GetDbParameter("numberx", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // The enum value is handed over as the parameter value; the stored column is
                    // read back later as an int and cast to AddressType.
                    param = Database.GetDbParameter("addressTypex", addressType, DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // The reader is wrapped before mapping, so the column lookups by name in
                        // GetStatisticMonitorResultFromReader run against the wrapper.
                        var iReader = new IDataReaderExtender(reader, true);
                        // Only the first matching row is returned. If several rows share number,
                        // client, type and profile, the rest are ignored, and null is returned
                        // when none match.
                        return GetStatisticMonitorResult(iReader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps rows into a list in the order the query returned them. Each row is mapped before
        /// the count check. Once the list already holds more than maxRowsToRead entries, the next
        /// row is mapped but discarded, a warning is logged, a debugger break is requested and
        /// reading stops.
        /// </summary>
        private List<StatisticMonitorResult> GetSupplierStatResults(IDataReader reader, int maxRowsToRead)
        {
            // Never null: with no rows the caller gets an empty list.
            var results = new List<StatisticMonitorResult>();

            while (reader.Read())
            {
                var x = GetStatisticMonitorResultFromReader(reader);
                // Because the check is strictly greater-than, the list can reach maxRowsToRead + 1
                // entries. With maxRowsToRead 10, entries 1 to 11 are added, and only a 12th row
                // would trigger the break.
                if (results.Count > maxRowsToRead)
                {
                    var dbg = "Es ist mehr StatisticMonitorResult vorhanden als geladen werden sollten!";
                    _log.WarnFormat(dbg);
                    // The debugger helper is called with the same text that was logged.
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(dbg);
                    break;
                }

                // Rows are appended as they come, so the SQL ORDER BY decides the list order.
                results.Add(x);
            }
            return results;
        }

        /// <summary>
        /// Returns the mapping of the first row or null when the reader is empty. The loop body
        /// returns immediately, so at most one row is consumed.
        /// </summary>
        private StatisticMonitorResult GetStatisticMonitorResult(IDataReader reader)
        {
            while (reader.Read())
            {
                var result = GetStatisticMonitorResultFromReader(reader);
                return result;
            }
            return null;
        }

        /// <summary>
        /// Maps one reader row by column name. AddressType.Sender passed to the constructor is
        /// replaced a few lines below by the stored AddressType column.
        /// </summary>
        private StatisticMonitorResult GetStatisticMonitorResultFromReader(IDataReader reader)
        {
            // The constructor argument does not decide the result's type, as the summary notes.
            // Every other property is also set from a column of the same row.
            var result = new StatisticMonitorResult(AddressType.Sender);
            result.Id = reader.GetFromReader<int>("Id");
            result.Name = reader.GetFromReader<string>("Name");
            result.Number = reader.GetFromReader<string>("Number");
            // The percentage columns are read as double; several property names differ from their
            // columns, for example PercentOfSender from AddressPercent and CountDarkProcessing
            // from CountDarkprocessing.
            result.RecognitionPercent = reader.GetFromReader<double>("RecognitionPercent");
            result.DocumentFieldPercent = reader.GetFromReader<double>("DocumentFieldPercent");
            result.RuleFieldPercent = reader.GetFromReader<double>("RuleFieldPercent");
            result.PercentOfSender = reader.GetFromReader<double>("AddressPercent");
            result.AddressFreeFormPercent = reader.GetFromReader<double>("AddressFreeformPercent");
            result.AddressTrainingPercent = reader.GetFromReader<double>("AddressTrainingPercent");
            result.TresholdWarning = reader.GetFromReader<string>("TresholdWarning");
            result.FileCountEarlyTraining = reader.GetFromReader<int>("FileCountEarlyTraining");
            result.FileCountNormalTraining = reader.GetFromReader<int>("FileCountNormalTraining");
            result.FileCountNotExported = reader.GetFromReader<int>("FileCountNotExported");
            result.FileCountInSystem = reader.GetFromReader<int>("FileCountInSystem");
            result.DocumentFieldValueCountRecognized = reader.GetFromReader<int>("DocumentFieldValueCountRecognized");
            result.DocumentFieldValueCountToRecognize = reader.GetFromReader<int>("DocumentFieldValueCountToRecognize");
            result.RuleFieldValueCountRecognized = reader.GetFromReader<int>("RuleFieldValueCountRecognized");
            result.RuleFieldValueCountToRecognize = reader.GetFromReader<int>("RuleFieldValueCountToRecognize");
            result.CountDarkProcessing = reader.GetFromReader<int>("CountDarkprocessing");
            result.PercentOfDarkProcessing = reader.GetFromReader<double>("PercentDarkprocessing");
            result.ProfileId = reader.GetFromReader<int>("ProfileId");
            // AddressType and DocumentInputType are stored as integers and cast straight to the
            // enums. An integer with no named member still casts without error.
            result.AddressType = (AddressType)reader.GetFromReader<int>("AddressType");
            result.FileCount = reader.GetFromReader<int>("FileCount");
            result.FileCountInHistory = reader.GetFromReader<int>("FileCountInHistory");
            var exportedFileCount = reader.GetFromReader<int>("ExportedFileCount");
            if (exportedFileCount != -1)
            {
                result.FileCountInHistory = exportedFileCount;
            }
            result.FileCountInHistory = reader.GetFromReader<int>("FileCountInHistory");
            // ClientId is read as int, while the write side in AddParams stores 0 or below as
            // NULL.
            result.ClientId = reader.GetFromReader<int>("ClientId");
            result.IgnoreSupplierWarning = reader.GetFromReader<bool>("IgnoreSupplierWarning");
            result.IsGroupMember = reader.GetFromReader<bool>("IsGroupMember");
            result.Comment = reader.GetFromReader<string>("Comment");
            // LastChangeOn is the local time AddParams assigned on the last insert or update. The
            // incremental queries compare against this value.
            result.LastChangeOn = reader.GetFromReader<DateTime>("LastChangeOn");
            result.SupplierId = reader.GetFromReader<int>("SupplierId");
            result.DocumentInputType = (DocumentInputType)reader.GetFromReader<int>("DocumentInputType");
            result.Visible = reader.GetFromReader<bool>("Visible");
            result.AdditionalSearchText = reader.GetFromReader<string>("AdditionalSearchText");
            return result;
        }
        
        /// <summary>
        /// Speichert einen Datensatz
        /// DIREKT - Die SQL-Anweisung wird hier von Hand zusammengebaut und ausgeführt
        /// </summary>
        /// <param name="toHistoryTable">In die History Tabelle schreiben?</param>
        public void InsertSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult, bool toHistoryTable)
        {
            try
            {
                // {0} is filled with the table name by string.Format below, so any literal brace
                // added to this text would have to be doubled. The trailing SELECT
                // scope_Identity() returns the identity created by this INSERT and is read on the
                // ExecuteScalar path.
                var sqlCommand = "INSERT INTO {0} " +
                                 "([Name],[Number],[FileCount],[RecognitionPercent],[DocumentFieldPercent],[RuleFieldPercent],[AddressPercent],[AddressFreeformPercent],[AddressTrainingPercent],[TresholdWarning],[FileCountEarlyTraining],[FileCountNormalTraining],[FileCountNotExported],[FileCountInSystem],[DocumentFieldValueCountRecognized],[DocumentFieldValueCountToRecognize],[RuleFieldValueCountRecognized],[RuleFieldValueCountToRecognize],[CountDarkprocessing],[PercentDarkprocessing],[ProfileId],[AddressType],[FileCountInHistory],[ClientId],DocumentInputType,IgnoreSupplierWarning,LastChangeOn,Comment,Visible,AdditionalSearchText,SupplierId) " +
                                 "VALUES (@Namex,@Numberx,@FileCountx,@RecognitionPercentx,@DocumentFieldPercentX,@RuleFieldPercentX,@AddressPercentx," +
                                 "@AddressFreeformPercentx,@AddressTrainingPercentx,@TresholdWarningx,@FileCountEarlyTrainingx," +
                                 "@FileCountNormalTrainingx,@FileCountNotExportedx,@FileCountInSystemX,@DocumentFieldValueCountRecognizedX," +
                                 "@DocumentFieldValueCountToRecognizeX,@RuleFieldValueCountRecognizedX," +
                                 "@RuleFieldValueCountToRecognizeX,@CountDarkprocessingx,@PercentDarkprocessingx,@ProfileIdx,@AddressTypex,@FileCountInHistoryx," +
                                 "@ClientIdx,@DocumentInputTypex,@IgnoreSupplierWarningx,@LastChangeOnx,@Commentx,@Visiblex,@AdditionalSearchTextx,@SupplierId);SELECT scope_Identity();";

                // Validate runs before parameters are built because it can overwrite ClientId, and
                // AddParams then turns that ClientId into the stored value.
                Validate(supplierMonitorResult);

                // The live table receives new records; the history table receives snapshots of the
                // previous values from InsertOrUpdateSupplierMonitorResult. Both tables take the
                // same column list.
                if (!toHistoryTable)
                {
                    sqlCommand = string.Format(sqlCommand, "TrainingMonitorStatistics");
                }
                else
                {
                    sqlCommand = string.Format(sqlCommand, "TrainingMonitorStatistics_History");
                }
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var cmd = (IDbCommand)Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    // AddParams also sets LastChangeOn to now and may fill SupplierId on the
                    // passed object before the statement runs.
                    AddParams(supplierMonitorResult, cmd);
                    int result;
                    // When the helper returns an output parameter, the new id is read from it
                    // after a non-query execution. Otherwise the id is the scalar that SELECT
                    // scope_Identity() returns.
                    var paramident = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (paramident != null)
                    {
                        cmd.Parameters.Add(paramident);
                        cmd.ExecuteNonQueryWithRetry();
                        // Convert.ToInt32 throws when the value cannot be converted, and that
                        // failure is logged and rethrown by the catch below.
                        result = Convert.ToInt32(paramident.Value);
                    }
                    else
                    {
                        result = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    // The object's Id is overwritten with the new row's identity, including for
                    // history inserts. A history snapshot therefore ends up carrying its
                    // history-row id.
                    supplierMonitorResult.Id = result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adjusts or checks the record before a write, based on its AddressType. Client records
        /// get ClientId = Client.NonClientId. Sender records only have their Number checked.
        /// Records of any other type pass through unchanged.
        /// </summary>
        private void Validate(StatisticMonitorResult supplierMonitorResult)
        {
            if (supplierMonitorResult.AddressType == AddressType.Client)
            {
                supplierMonitorResult.ClientId = Client.NonClientId;
            }else if (supplierMonitorResult.AddressType == AddressType.Sender)
            {
                // The check only logs and never throws, so a Sender number without one of the four
                // prefixes is still written. A null Number for a Sender record throws a
                // NullReferenceException from StartsWith, which the calling method logs and
                // rethrows. StartsWith(string) compares using the current culture.
                if (!supplierMonitorResult.Number.StartsWith("K") &&
                     !supplierMonitorResult.Number.StartsWith("D") &&
                     !supplierMonitorResult.Number.StartsWith("M") &&
                     !supplierMonitorResult.Number.StartsWith("F"))
                {
                    _log.Error("Absendernummer " + supplierMonitorResult.Number +
                            " muss mit einem gültigen Prefix starten!");
                }
            }
        }

        /// <summary>
        /// Fügt Nutzdaten den Parametern der SqlQuery zu
        /// </summary>
        private void AddParams(StatisticMonitorResult statResult, IDbCommand cmd)
        {
            // The time is set on the caller's object as well as in the parameter. It is local time
            // from DateTime.Now, and it is also what the lastChangeOn filters of the list queries
            // compare against.
            statResult.LastChangeOn = DateTime.Now;
            // Both the INSERT and the UPDATE use this method, so it must supply a parameter for
            // every value placeholder of both statements. The UPDATE's @idx is added separately by
            // its caller.
            var param = Database.GetDbParameter("AddressFreeFormPercentx", statResult.AddressFreeFormPercent, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("AddressPercentx", statResult.PercentOfSender, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("AddressTrainingPercentx", statResult.AddressTrainingPercent, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("AddressTypex", statResult.AddressType, DBConnection.Connection);
            cmd.Parameters.Add(param);
            // A ClientId of 0 or below is written as DBNull, which matches the ClientId IS NULL
            // lookups used for "no client" elsewhere in this class.
            object dbValue = statResult.ClientId > 0 ? statResult.ClientId : DBNull.Value;
            param = Database.GetDbParameter("ClientIdx", dbValue, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("FileCountx", statResult.FileCount, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("FileCountEarlyTrainingx", statResult.FileCountEarlyTraining, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("FileCountInHistoryx", statResult.FileCountInHistory, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("FileCountNormalTrainingx", statResult.FileCountNormalTraining, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("FileCountNotExportedx", statResult.FileCountNotExported, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("FileCountInSystemX", statResult.FileCountInSystem, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("DocumentFieldValueCountRecognizedX", statResult.DocumentFieldValueCountRecognized, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("DocumentFieldValueCountToRecognizeX", statResult.DocumentFieldValueCountToRecognize, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("RuleFieldValueCountRecognizedX", statResult.RuleFieldValueCountRecognized, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("RuleFieldValueCountToRecognizeX", statResult.RuleFieldValueCountToRecognize, DBConnection.Connection);
            cmd.Parameters.Add(param);
            // Name, Comment, AdditionalSearchText and TresholdWarning become empty strings when
            // null. Number is passed as it is.
            param = Database.GetDbParameter("Namex", statResult.Name ?? "", DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("Numberx", statResult.Number, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("CountDarkProcessingx", statResult.CountDarkProcessing, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("PercentDarkProcessingx", statResult.PercentOfDarkProcessing, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("ProfileIdx", statResult.ProfileId, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("RecognitionPercentx", statResult.RecognitionPercent, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("DocumentFieldPercentX", statResult.DocumentFieldPercent, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("RuleFieldPercentX", statResult.RuleFieldPercent, DBConnection.Connection);
            cmd.Parameters.Add(param);
            // The warning text is cut to its first 4000 characters. A 4500-character warning is
            // stored as characters 0 to 3999, and a 300-character warning is stored unchanged.
            string tresholdWarning = statResult.TresholdWarning ?? "";
            if (tresholdWarning.Length > 4000) tresholdWarning = tresholdWarning.Substring(0, 4000);
            param = Database.GetDbParameter("TresholdWarningx", tresholdWarning, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("DocumentInputTypex", statResult.DocumentInputType, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("IgnoreSupplierWarningx", statResult.IgnoreSupplierWarning, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("Commentx", statResult.Comment ?? "", DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("LastChangeOnx", statResult.LastChangeOn, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // When SupplierId is 0 but a Supplier object is attached, its Id is copied into the
            // record and written back to the caller's object before the parameter is built.
            var sid = statResult.SupplierId;
            if (sid == 0 && statResult.Supplier != null)
            {
                statResult.SupplierId = statResult.Supplier.Id;
                sid = statResult.SupplierId;
            }

            // A SupplierId still at 0 only requests a debugger break; the write continues.
            if (sid == 0)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("TrainingMonitorStatistics.SupplierId");
            }
            
            // A SupplierId of 0 is stored as NULL rather than 0. GetExistingStatisticMonitorResult
            // only searches by SupplierId when it is above 0.
            param = Database.GetDbParameter("SupplierId", sid == 0 ? DBNull.Value : (object)sid, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("Visiblex", statResult.Visible, DBConnection.Connection);
            cmd.Parameters.Add(param);
            param = Database.GetDbParameter("AdditionalSearchTextx", statResult.AdditionalSearchText ?? "", DBConnection.Connection);
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// Update der Datensätze im Monitor
        /// </summary>
        public void UpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult)
        {
            // Validate runs first, then the id and value parameters are bound, then the statement
            // runs once through the retry helper.
            try
            {
                Validate(supplierMonitorResult);
                var sqlCommand = "UPDATE {0} SET Name=@Namex,Number=@Numberx,FileCount=@FileCountx," +
                                 "RecognitionPercent=@RecognitionPercentx,DocumentFieldPercent=@DocumentFieldPercentX,RuleFieldPercent=@RuleFieldPercentX," +
                                 "AddressPercent=@AddressPercentx,AddressFreeformPercent=@AddressFreeformPercentx," +
                                 "AddressTrainingPercent=@AddressTrainingPercentx,TresholdWarning=@TresholdWarningx," +
                                 "FileCountEarlyTraining=@FileCountEarlyTrainingx,FileCountNormalTraining=@FileCountNormalTrainingx," +
                                 "FileCountNotExported=@FileCountNotExportedx,FileCountInSystem=@FileCountInSystemX," +
                                 "DocumentFieldValueCountRecognized=@DocumentFieldValueCountRecognizedX," +
                                 "DocumentFieldValueCountToRecognize=@DocumentFieldValueCountToRecognizeX," +
                                 "RuleFieldValueCountRecognized=@RuleFieldValueCountRecognizedX," +
                                 "RuleFieldValueCountToRecognize=@RuleFieldValueCountToRecognizeX," +
                                 "CountDarkprocessing=@CountDarkprocessingx,PercentDarkprocessing=@PercentDarkprocessingx," +
                                 "ProfileId=@ProfileIdx,AddressType=@AddressTypex,FileCountInHistory=@FileCountInHistoryx," +
                                 "ClientId=@ClientIdx,DocumentInputType=@DocumentInputTypex,IgnoreSupplierWarning=@IgnoreSupplierWarningx," +
                                 "LastChangeOn=@LastChangeOnx,Comment=@Commentx,Visible=@Visiblex,AdditionalSearchText=@AdditionalSearchTextx," +
                                 "SupplierId=@SupplierId " +
                                 "WHERE Id=@idx";

                // The placeholder is filled only with the live table name, so updates never touch
                // the history table.
                sqlCommand = string.Format(sqlCommand, "TrainingMonitorStatistics");
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var cmd = (IDbCommand)Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    // idx is added here because AddParams covers only the value columns shared
                    // with the INSERT.
                    var param = Database.GetDbParameter("idx", supplierMonitorResult.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    AddParams(supplierMonitorResult, cmd);
                    // Exactly one row is expected to change. Zero rows, for example when the Id no
                    // longer exists, or more than one row are only logged as an error; no
                    // exception is raised and nothing is inserted instead.
                    var result = cmd.ExecuteNonQueryWithRetry();
                    if (result != 1)
                        _log.ErrorFormat("SupplierMonitorResult({0}) wurde nicht aktualisiert!", supplierMonitorResult.Id);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Liefert Datensätze zurück
        /// DIREKT - Die SQL-Anweisungen werden von Hand zusammengebaut und direkt gegen DB gesendet
        /// </summary>        
        public List<StatisticMonitorResult> GetSuppliersForQsMonitorByCache(Profile profile, List<int> clientIds, 
                                                                            AddressType addressType, int maxResultCount, DateTime? lastChangeOn = null)
        {
            // Returns up to maxResultCount + 1 rows of one profile and one address type. The rows
            // include those belonging to any of the given clients as well as rows without a
            // client.
            try
            {
                string extra = string.Empty;
                // Without lastChangeOn every matching row is eligible. With it, only rows changed
                // strictly after that moment are returned.
                if (lastChangeOn.HasValue)
                {                    
                    extra = "AND LastChangeOn>@lastChangeOn ";
                }

                var tableName = "TrainingMonitorStatistics";

                // The rows with the most history files come first, and FileCountEarlyTraining
                // breaks ties. TOP therefore keeps the highest counts.
                var sqlCommand = "SELECT TOP {0} * FROM " + tableName + " WITH (NOLOCK) " +
                                 "WHERE ProfileId = @profid AND (ClientId IN ({1}) OR ClientId IS NULL) AND AddressType = @addressTypex " +
                                 extra + "ORDER BY FileCountInHistory DESC, FileCountEarlyTraining DESC;";

                // One row beyond the limit is requested, so the list from GetSupplierStatResults
                // can hold maxResultCount + 1 entries. A caller can then tell that more rows exist
                // than it asked for. Client ids are written into the text as quoted values: the
                // list 3, 7 becomes '3','7'. An empty list becomes '', which matches no client, so
                // only rows with a NULL ClientId remain.
                sqlCommand = string.Format(sqlCommand, maxResultCount + 1,
                                            "'" + string.Join("','", clientIds.ToArray()) + "'");
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var cmd = (IDbCommand)Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    var param = Database.GetDbParameter("profid", profile.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("addressTypex", addressType, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // The lastChangeOn parameter exists only when the extra clause containing
                    // @lastChangeOn was added to the text.
                    if (lastChangeOn.HasValue)
                    {
                        param = Database.GetDbParameter("lastChangeOn", lastChangeOn, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // The stopwatch starts after ExecuteReaderWithRetry returns, so the logged
                        // time covers reading and mapping rows, not sending the query.
                        var sw = new System.Diagnostics.Stopwatch();
                        sw.Start();

                        
                        var iReader = new IDataReaderExtender(reader, true);
                        // maxResultCount is passed as the cap, while the query itself allows one
                        // extra row.
                        var result = GetSupplierStatResults(iReader, maxResultCount);
                        sw.Stop();
                        _log.InfoFormat("Load StatisticMonitorResult for {0} in {1}ms", addressType, sw.ElapsedMilliseconds);
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Like GetSuppliersForQsMonitorByCache, but several address types are allowed at once and
        /// only rows with Visible = 1 are returned. The address types are written into the SQL text
        /// as numbers, so only the profile and the optional lastChangeOn are bound as parameters.
        /// </summary>
        public List<StatisticMonitorResult> GetActiveSuppliersForQsMonitorByCache(Profile profile, List<int> clientIds,
                                                                                    List<AddressType> addressTypes, 
                                                                                    int maxResultCount, DateTime? lastChangeOn = null)
        {
            try
            {
                string extra = string.Empty;
                if (lastChangeOn.HasValue)
                {
                    extra = "AND LastChangeOn>@lastChangeOn ";
                }

                // Builds a comma-separated list of the enum's integer values; types whose integers
                // are 1 and 3 give "1,3". An empty list leaves the string empty, which produces
                // "in ()" in the SQL text.
                string sAddressTypes = "";
                foreach(var at in addressTypes){
                    if (!string.IsNullOrEmpty(sAddressTypes))
                    {
                        sAddressTypes += ",";
                    }
                    sAddressTypes += ((int)at).ToString();
                }

                // Client ids are quoted and joined exactly as in the single-type query; an empty
                // list gives ''.
                var clientList = "'" + string.Join("','", clientIds.ToArray()) + "'";
                var tableName = "TrainingMonitorStatistics";


                // TOP uses maxResultCount + 1, so the result can again exceed the requested count
                // by one entry.
                var sqlCommand = string.Format("SELECT TOP {0} * ", maxResultCount + 1) +
                                 "FROM " + tableName + " WITH (NOLOCK) WHERE ProfileId = @profid" +
                                 " AND (ClientId IN (" + clientList + ") OR ClientId IS NULL)" +
                                 " AND AddressType in (" + sAddressTypes + ") and Visible = 1 " +
                                 extra + "ORDER BY FileCountInHistory DESC, FileCountEarlyTraining DESC;";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var cmd = (IDbCommand)Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    var param = Database.GetDbParameter("profid", profile.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    if (lastChangeOn.HasValue)
                    {
                        param = Database.GetDbParameter("lastChangeOn", lastChangeOn, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // As in the single-type query, the timer covers only reading and mapping.
                        var sw = new System.Diagnostics.Stopwatch();
                        sw.Start();


                        var iReader = new IDataReaderExtender(reader, true);
                        var result = GetSupplierStatResults(iReader, maxResultCount);
                        sw.Stop();
                        _log.InfoFormat("Load StatisticMonitorResult in {0}ms", sw.ElapsedMilliseconds);
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Fügt den Datensatz ein nachdem geprüft wurde ob dieser existiert
        /// </summary>
        public void InsertOrUpdateSupplierMonitorResult(StatisticMonitorResult supplierMonitorResult, bool createHistoryEntry = true)
        {
            // Finds the stored row by Id, then by SupplierId, then by number, client, type and
            // profile. The steps follow GetExistingStatisticMonitorResult.
            var existingDataSet = GetExistingStatisticMonitorResult(supplierMonitorResult);

            if (existingDataSet != null)
            {
                // An incoming Id that points to a different row than the one found is refused with
                // OperationCanceledException before anything is written. For example, incoming Id
                // 12 that matches stored row 15 throws. An incoming Id of 0 adopts the found row's
                // Id instead.
                if (supplierMonitorResult.Id > 0 && supplierMonitorResult.Id != existingDataSet.Id)
                {
                    throw new OperationCanceledException(string.Format("Id - ERROR {0} ({1}) vs {2} ({3})", supplierMonitorResult.Id, supplierMonitorResult.Name, existingDataSet.Id, existingDataSet.Name));
                }

                // The incoming record takes over the stored Id so the UPDATE below targets that
                // row. The snapshot's Id is set to -1, and the history INSERT later replaces it
                // with the identity of the new history row.
                supplierMonitorResult.Id = existingDataSet.Id;
                existingDataSet.Id = -1;
                // The stored Comment replaces whatever Comment the incoming record carried, so a
                // comment already saved is kept across this write.
                supplierMonitorResult.Comment = existingDataSet.Comment;
                // The history row is written before the update, so it holds the values the live
                // row had until now. Only SupplierId is taken from the new record. Its
                // LastChangeOn is reset to the current time by AddParams.
                if (createHistoryEntry)
                {
                    existingDataSet.SupplierId = supplierMonitorResult.SupplierId;
                    InsertSupplierMonitorResult(existingDataSet, true);
                }

                // This runs whether or not a history entry was written. Validate and AddParams run
                // again on the incoming record.
                UpdateSupplierMonitorResult(supplierMonitorResult);
            }
            else
            {
                // No stored row was found, so the record is inserted into the live table and
                // receives the new identity as its Id.
                InsertSupplierMonitorResult(supplierMonitorResult, false);
            }
        }

        /// <summary>
        /// Each later lookup runs only when the earlier ones found nothing. Id is used only when
        /// above 0, and SupplierId only when above 0. The number lookup always runs last and treats
        /// a ClientId of 0 or below as NULL. Returns null when no step finds a row.
        /// </summary>
        private StatisticMonitorResult GetExistingStatisticMonitorResult(StatisticMonitorResult supplierMonitorResult)
        {
            StatisticMonitorResult existingDataSet = null;
            if(supplierMonitorResult.Id > 0)
            {
                existingDataSet = this.GetSupplierMonitorResult(supplierMonitorResult.Id);
            }

            if (existingDataSet == null)
            {
                if (supplierMonitorResult.SupplierId > 0)
                {
                    existingDataSet = this.GetSupplierMonitorResultBySupplierId(supplierMonitorResult.SupplierId);
                }

                if (existingDataSet == null)
                {
                    existingDataSet = this.GetSupplierMonitorResult(supplierMonitorResult.Number,
                        supplierMonitorResult.ClientId, supplierMonitorResult.AddressType,
                        supplierMonitorResult.ProfileId);
                }
            }

            return existingDataSet;
        }

        /// <summary>
        /// Liefert den Satz für eine Id zurück
        /// Abfrage DIREKT gegen die SQL-Datenbank
        /// </summary>
        /// <param name="id">Id des Datensatzes</param>
        public StatisticMonitorResult GetSupplierMonitorResult(int id)
        {
            try
            {
                // TOP 1 with NOLOCK. Ids identify a single row, so the limit only ends the read
                // early.
                var sqlCommand = "SELECT TOP 1 * FROM TrainingMonitorStatistics WITH (NOLOCK) " +
                                 "WHERE Id = @idx;";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var cmd = (IDbCommand)Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    var param = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var iReader = new IDataReaderExtender(reader, true);
                        // Returns null when no row has this id.
                        var result = GetStatisticMonitorResult(iReader);
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public StatisticMonitorResult GetSupplierMonitorResultBySupplierId(int supplierId)
        {
            try
            {
                // Without an ORDER BY, when several rows share a SupplierId, the database decides
                // which one TOP 1 returns.
                var sqlCommand = "SELECT TOP 1 * FROM TrainingMonitorStatistics WITH (NOLOCK) " +
                                 "WHERE SupplierId = @supplierId;";

                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

                using (var cmd = (IDbCommand) Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    var param = Database.GetDbParameter("supplierId", supplierId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var iReader = new IDataReaderExtender(reader, true);
                        var result = GetStatisticMonitorResult(iReader);
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Deletes every live-table row matching number, address type, profile and client; history
        /// rows are untouched.
        /// </summary>
        public bool DeleteTrainingMonitorStatistic(string externalNumber, int clientId, 
            AddressType addressType, int profileId)
        {
            // Like GetSupplierMonitorResult, clientId 0 or less is matched with IS NULL.
            var sqlCommand = "DELETE FROM TrainingMonitorStatistics WHERE Number = @number AND AddressType = @addressType AND ProfileId = @profileId";
            // The statement text is built before the try, so only execution failures reach the
            // logging catch below.
            sqlCommand += clientId > 0 ? " AND ClientId = @clientId;" : " AND ClientId IS NULL;";
            try
            {
                sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
                
                using (var cmd = (IDbCommand)Statics.GetCommand(sqlCommand, DBConnection.Connection))
                {
                    var param = Database.GetDbParameter("number", externalNumber, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // The clientId parameter is added only when its placeholder is in the text.
                    if (clientId > 0)
                    {
                        param = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        cmd.Parameters.Add(param);
                    }
                    param = Database.GetDbParameter("addressType", addressType, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    param = Database.GetDbParameter("profileId", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // The affected row count is not inspected. Deleting nothing still counts as
                    // success.
                    cmd.ExecuteNonQueryWithRetry();
                    // True is returned whenever the statement runs without an exception; failures
                    // are rethrown rather than reported as false.
                    return true;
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
