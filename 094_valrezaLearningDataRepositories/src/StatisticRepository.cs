/*
 * Stores and queries the statistics data of a document recognition workflow through ADO.NET
 * commands on the inherited DBConnection. It covers the completion state of RecognitionResults, a
 * StatisticServiceQueue with its document rows, per-field ignore rules for statistics, recognition
 * counts per field and sender, document counters for supplier monitoring, and report queries
 * returned as DataTable. Statements are written as SQL text or stored procedure calls, often
 * passed through Database.AdjustSqlCommandForOracle, bound with Database.GetDbParameter, run
 * through the retrying Execute*WithRetry extensions and mapped back by column name. Queue entries
 * are inserted or updated here, claimed through a stored procedure that must echo a freshly
 * generated working GUID, and purged children first. Field statistics group archive ids by
 * doctype, drop ignored fields by a supplier, doctype and global precedence, then add up
 * recognition counts per field.
 */
namespace valreza.Learning.Data.Repositories
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using valreza.AF.Common.Converter;
    using valreza.AF.Common.Logging;
    using valreza.AF.Data.UnitOfWork;
    using valreza.CaptureThis.Common.Doctypes;
    using valreza.CaptureThis.Common.Tools;
    using valreza.Data;
    using valreza.Learning.Data.IRepositories;
    using valreza.Learning.Domain.Entities;
    using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Statistic;
    using valreza.Learning.Domain.Entities.Suppliers;
    using valreza.Learning.Domain.ValueObjects.Files.FileLoading;
    using valreza.Learning.Domain.ValueObjects.Suppliers;
    using valreza.Learning.Domain.ValueObjects.UIClasses;
    using valreza.Learning.Domain.ValueObjects.Workflow;
    using valreza.Converter;
    using valreza.Workflow.Core;

    #endregion

    /// <summary>
    /// Repository over the statistic tables. Commands are built on this.DBConnection, which the
    /// class does not declare itself, and the unit of work is handed to RepositoryBase by the
    /// constructor. The class keeps no state of its own between calls apart from the static logger,
    /// so every method opens, runs and disposes its own commands and readers.
    /// </summary>
    public class StatisticRepository : RepositoryBase, IStatisticRepository
    {
        /// <summary>The log.</summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(StatisticRepository));

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">
        /// The unit of work.
        /// </param>
        public StatisticRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion

        /// <summary>
        /// Get ArchiveIDs from Documents without completion data
        /// </summary>
        /// <returns>List with distinct ArchiveIDs in RecognitionResults with no completed value</returns>
        public List<string> GetDocumentsNeedingCompletionData()
        {
            // Collects the archive ids that still have at least one recognition result with no
            // CompletedValue and an IsCompleted flag of 0 or NULL. DISTINCT in the SQL means each
            // archive id comes back once even when several of its results qualify.
            try
            {
                var docIds = new List<string>();

                // IsCompleted NULL is treated exactly like 0 here, so a row counts as open unless
                // it carries a CompletedValue or IsCompleted is 1.
                string sSql =
                    "SELECT DISTINCT ArchiveId FROM RecognitionResults WHERE CompletedValue IS NULL AND (IsCompleted=0 OR IsCompleted IS NULL);";

                // The statement text is handed to Database together with the live connection so it
                // can be adapted to that connection's provider before the command is created.
                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                // Both the command and the reader sit in using blocks, so they are disposed even
                // when reading throws and the catch below rethrows.
                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // The column is read by name, so the query must keep the ArchiveId
                            // alias if it is ever rewritten.
                            object objValue = reader["ArchiveId"];

                            // NULL archive ids are skipped rather than added as empty strings, so
                            // the list can be shorter than the number of rows read.
                            if (objValue != null && objValue != DBNull.Value)
                                docIds.Add(objValue.ToString());
                        }
                    }
                }

                return docIds;
            }
            catch (Exception ex)
            {
                // The error is logged here and then rethrown with a bare throw, which keeps the
                // original stack trace for the caller.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Liefert alle Dokumente die in der Statistik enthalten sind
        /// </summary>
        /// <returns>List archiveIds</returns>
        public List<string> GetAllDocuments()
        {
            // Same read loop as the completion query, but without any filter: every archive id
            // that has at least one recognition result, each listed once.
            try
            {
                var docIds = new List<string>();

                string sSql = "SELECT DISTINCT ArchiveId FROM RecognitionResults;";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            object objValue = reader["ArchiveId"];

                            if (objValue != null && objValue != DBNull.Value)
                                docIds.Add(objValue.ToString());
                        }
                    }
                }

                return docIds;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Get ArchiveIDs from Documents without completion data
        /// </summary>
        /// <returns>List with distinct ArchiveIDs in RecognitionResults with no completed value</returns>
        public List<string> GetDocumentsNeedingCompletionData(List<string> docPool)
        {
            // Unlike the parameterless overload, an empty pool is rejected as well as a null one,
            // both reported as ArgumentNullException.
            if (docPool == null || docPool.Count <= 0) throw new ArgumentNullException("docPool");

            try
            {
                var docIds = new List<string>();

                // Ids are sent in batches of 1000 parameters per statement, so each command
                // carries at most 1000 parameters and a bounded OR chain no matter how large the
                // pool is.
                int appendCount = 1000;

                // rest is the size of a partial last batch; with 2500 ids it is 500, with 2000 ids
                // it is 0.
                int rest = docPool.Count % appendCount;

                // counter is the number of batches, rounded up: 2500 ids give 2 full batches plus
                // 1 for the rest, so 3; 2000 ids give exactly 2.
                int counter = docPool.Count / appendCount;

                if (rest > 0)
                    counter++;

                for (int i = 1; i <= counter; i++)
                {
                    List<DbParameter> parms = new List<DbParameter>();

                    string sSql = "SELECT DISTINCT ArchiveId FROM RecognitionResults WHERE CompletedValue IS NULL AND(IsCompleted=0 OR IsCompleted IS NULL)";

                    // from and to are 1-based positions in docPool. For 2500 ids, batch 1 covers
                    // 1..1000, batch 2 covers 1001..2000 and batch 3 covers 2001..2500.
                    int from = 1;
                    if (counter > 1 && i > 1)
                        from = ((i - 1) * appendCount) + 1;

                    // The last batch ends at (i - 1) * 1000 + rest when there is a partial batch,
                    // otherwise at 1000 * i like every other batch; for 2500 ids batch 3 ends at
                    // 2000 + 500 = 2500.
                    int to = counter == i ? rest > 0 ? ((i - 1) * appendCount) + rest : appendCount * i : appendCount * i;
                    // The inner loop appends one OR condition and one parameter per id, so the SQL
                    // text and the parameter list stay in step.
                    for (int j = from; j <= to; j++)
                    {
                        // The first id opens a parenthesised group so the OR chain binds as one
                        // condition after the completion filter, giving ... AND
                        // (ArchiveId=@archid1 OR ArchiveId=@archid2 ...).
                        if (j == from)
                            sSql += " AND (ArchiveId=@archid" + j.ToString();
                        else
                            sSql += " OR ArchiveId=@archid" + j.ToString();
                        // Parameter names use the global position j, so names differ between
                        // batches and @archidN always carries docPool[N - 1]; batch 2 starts at
                        // @archid1001.
                        DbParameter para = Database.GetDbParameter("archid" + j.ToString(), docPool[j - 1], this.DBConnection.Connection);
                        parms.Add(para);
                    }
                    // Closes the group opened by the first id; every batch has at least one id, so
                    // the parentheses always pair up.
                    sSql += ");";

                    // The adjustment runs on the finished text, after the OR group has been
                    // appended.
                    sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                    using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                    {
                        // Parameters are attached after the command is created because
                        // Statics.GetCommand takes only the text and the connection.
                        foreach (DbParameter parm in parms)
                        {
                            cmd.Parameters.Add(parm);
                        }

                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            while (reader.Read())
                            {
                                object objValue = reader["ArchiveId"];

                                if (objValue != null && objValue != DBNull.Value)
                                    docIds.Add(objValue.ToString());
                            }
                        }
                    }
                }

                // SQL DISTINCT works only within one batch; when docPool repeats an id across
                // batches the same archive id can come back twice, and Distinct merges those
                // duplicates.
                return docIds.Distinct().ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Check if missing completion data is present
        /// </summary>
        /// <returns>True if some recognitionresults dont have completion data</returns>
        public bool CompletionImportNecessary()
        {
            // Answers whether any recognition result in the whole table still lacks completion
            // data by counting them. The NOLOCK hint reads without waiting on locks and can
            // therefore also count uncommitted rows.
            try
            {
                string sSql =
                    "SELECT COUNT(Id) FROM RecognitionResults WITH (NOLOCK) WHERE CompletedValue IS NULL AND (IsCompleted=0 OR IsCompleted IS NULL);";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    // COUNT always returns a row, even on an empty table, so Convert.ToInt32 sees
                    // 0 in that case and the method answers false.
                    return Convert.ToInt32(cmd.ExecuteScalarWithRetry()) > 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Check if missing completion data is present
        /// </summary>
        /// <param name="archiveIds"></param>
        /// <returns>True if some recognitionresults dont have completion data</returns>
        public bool CompletionImportNecessary(List<string> archiveIds)
        {
            // A null list is an error, while an empty list simply means there is nothing to import
            // and returns false without a query.
            if (archiveIds == null) throw new ArgumentNullException("archiveIds");
            if (archiveIds.Count <= 0) return false;
            try
            {
                // Same 1000-id batching as the list overload of GetDocumentsNeedingCompletionData,
                // but each batch runs a COUNT instead of returning ids.
                int appendCount = 1000;

                int rest = archiveIds.Count % appendCount;

                int counter = archiveIds.Count / appendCount;

                if (rest > 0)
                    counter++;

                for (int i = 1; i <= counter; i++)
                {
                    string sSql = "SELECT COUNT(Id) FROM RecognitionResults WITH (NOLOCK) WHERE CompletedValue IS NULL AND (IsCompleted=0 OR IsCompleted IS NULL)";
                    sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                    List<DbParameter> parms = new List<DbParameter>();

                    int from = 1;
                    if (counter > 1 && i > 1)
                        from = ((i - 1) * appendCount) + 1;

                    int to = counter == i ? rest > 0 ? ((i - 1) * appendCount) + rest : appendCount * i : appendCount * i;
                    for (int j = from; j <= to; j++)
                    {
                        if (j == from)
                            sSql += " AND (ArchiveId=@archid" + j.ToString();
                        else
                            sSql += " OR ArchiveId=@archid" + j.ToString();
                        DbParameter para = Database.GetDbParameter("archid" + j.ToString(), archiveIds[j - 1], DBConnection.Connection);
                        parms.Add(para);
                    }
                    sSql += ");";

                    using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                    {
                        foreach (DbParameter parm in parms)
                        {
                            cmd.Parameters.Add(parm);
                        }

                        // Stops at the first batch with a hit: with 3500 ids and an open result in
                        // batch 1 only one query runs, while an answer of false needs all 4
                        // batches to count 0.
                        if (Convert.ToInt32(cmd.ExecuteScalarWithRetry()) > 0) return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Check if missing completion data is present
        /// </summary>
        /// <param name="archiveId"></param>
        /// <returns>True if some recognitionresults dont have completion data for archiveId</returns>
        public bool CompletionImportNecessary(string archiveId)
        {
            // Empty as well as null archive ids are rejected before any query is built.
            if (String.IsNullOrEmpty(archiveId)) throw new ArgumentNullException("archiveId");
            try
            {
                // Same count as the parameterless overload, narrowed to one archive id through a
                // bound parameter.
                string sSql =
                    "SELECT COUNT(Id) FROM RecognitionResults WITH (NOLOCK) WHERE CompletedValue IS NULL AND ArchiveId=@archid AND (IsCompleted=0 OR IsCompleted IS NULL);";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    var param = Database.GetDbParameter("archid", archiveId, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    // Any count above zero means at least one result of this document still lacks
                    // completion data.
                    return Convert.ToInt32(cmd.ExecuteScalarWithRetry()) > 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Lists the archive ids of a supplier's files that also appear in ProcessedDocuments.
        /// supplierId is an int, so appending it as text only ever inserts digits and an optional
        /// minus sign.
        /// </summary>
        public List<string> GetCompletedFilenames(int supplierId)
        {
            var files = new List<string>();

            string sSql =
                                "SELECT f.ArchiveId FROM ProcessedDocuments cf, Files f WHERE f.ArchiveId=cf.ArchiveId AND f.SupplierId=" +
                                supplierId.ToString() + ";";

            Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // The value is converted with ToString, so the column is expected to hold
                        // a value for every joined row.
                        string cur = reader["ArchiveId"].ToString();

                        // The join can return one archive id several times; Contains keeps only
                        // its first appearance and preserves read order, at the cost of a linear
                        // scan per row.
                        if (!files.Contains(cur))
                            files.Add(cur);
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Runs SQL text supplied by the caller after the Oracle adjustment. The statement must
        /// return an ArchiveId column; repeated ids are collapsed and read order is kept.
        /// </summary>
        public List<string> GetNotCompletedFiles(string commandText)
        {
            commandText = Database.AdjustSqlCommandForOracle(commandText, DBConnection.Connection);

            var files = new List<string>();

            using (IDbCommand cmd = Statics.GetCommand(commandText, this.DBConnection.Connection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        string cur = reader["ArchiveId"].ToString();

                        if (!files.Contains(cur))
                        {
                            files.Add(cur);
                        }
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// Inserts one queue document row and writes the generated identity back into document.Id,
        /// so the caller can reference the row afterwards.
        /// </summary>
        public void InsertStatisticServiceQueueDocument(StatisticServiceQueueDocument document)
        {
            if (document == null) throw new ArgumentNullException("field");

            int id = -1;

            // Two statements in one batch: the INSERT, then SELECT scope_Identity(), which returns
            // the identity value generated by that INSERT in the same scope.
            string sSql =
                "INSERT INTO StatisticServiceQueueDocuments (ArchiveId,StatisticQueueId,Status,Progress) VALUES (@ArchiveIdx,@StatisticQueueIdx,@Statusx,@progressx);" +
                "SELECT scope_Identity();";

            sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    // The parameter names built there carry an x suffix to match the placeholders
                    // of the INSERT text.
                    IEnumerable<DbParameter> paramList = GetFieldInsertOrUpdateParameters(document);

                    foreach (DbParameter parm in paramList)
                    {
                        cmd.Parameters.Add(parm);
                    }

                    // When Database returns an output parameter for this connection, the new id
                    // comes back through it and the command runs as a non-query; when it returns
                    // null, the id is the scalar result of the SELECT.
                    DbParameter outputParameter = Database.GetOracleOutputParameter(this.DBConnection.Connection);

                    if (outputParameter != null)
                    {
                        cmd.Parameters.Add(outputParameter);
                        cmd.ExecuteNonQueryWithRetry();
                        // Convert.ToInt32 copes with whatever numeric type the provider boxes the
                        // id in; SQL Server returns SCOPE_IDENTITY() as numeric, which a direct
                        // (int) unboxing would reject.
                        id = Convert.ToInt32(outputParameter.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    document.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the four named values for the document INSERT; each name carries the x suffix
        /// used in the statement text.
        /// </summary>
        private IEnumerable<DbParameter> GetFieldInsertOrUpdateParameters(StatisticServiceQueueDocument doc)
        {
            List<DbParameter> parameter = new List<DbParameter>();

            // A null or empty ArchiveId is stored as NULL instead of an empty string.
            object archiveId = !string.IsNullOrEmpty(doc.ArchiveId) ? doc.ArchiveId : Convert.DBNull;

            var para = Database.GetDbParameter("ArchiveIdx", archiveId, DBConnection.Connection);
            parameter.Add(para);

            // Status is stored by enum member name, which
            // CreateStatisticServiceQueueDocumentFromReader later parses back with Enum.Parse.
            para = Database.GetDbParameter("Statusx", Enum.GetName(typeof(Status), doc.Status), this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("StatisticQueueIdx", doc.StatisticQueueId, this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("progressx", doc.Progress, this.DBConnection.Connection);
            parameter.Add(para);

            return parameter;
        }

        /// <summary>
        /// Inserts a queue entry and writes its new identity into queueEntry.Id, using the same
        /// output-parameter or scalar path as the document insert.
        /// </summary>
        public void InsertStatisticServiceQueue(StatisticServiceQueue queueEntry)
        {
            if (queueEntry == null) throw new ArgumentNullException("field");

            // Any ClientId of 0 or below, for example -1, is normalised to 0, which the parameter
            // builder then writes as NULL.
            if (queueEntry.ClientId <= 0)
            {
                queueEntry.ClientId = 0;
            }
            // ProfileId has no such default: a missing profile is logged and aborts the insert
            // with OperationCanceledException before any SQL runs.
            if (queueEntry.ProfileId <= 0)
            {
                string msg = "ProfileId is <= 0";
                _log.Error(msg);
                throw new OperationCanceledException(msg);
            }

            string sSql =
                "INSERT INTO StatisticServiceQueue (ActionType,ActionName,Status,Date,WorkingGuid,StationId,ClientId,ProfileId,ParentId) VALUES (@ActionTypex,@ActionNamex,@Statusx,@Datex,@WorkingGuidx,@StationIdx,@ClientIdx,@ProfileIdx,@ParentIdx);" +
                "SELECT scope_Identity();";

            // The statement text is adapted once; the same text serves both the output-parameter
            // path and the scalar path below.
            sSql = Database.AdjustSqlCommandForOracle(sSql, this.DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    IEnumerable<DbParameter> paramList = GetStatisticServiceQueueInsertOrUpdateParameters(queueEntry);

                    foreach (DbParameter parm in paramList)
                    {
                        cmd.Parameters.Add(parm);
                    }

                    DbParameter outputParameter = Database.GetOracleOutputParameter(this.DBConnection.Connection);
                    int id;
                    if (outputParameter != null)
                    {
                        cmd.Parameters.Add(outputParameter);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(outputParameter.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    // The id is written back before the Debug check so the caller sees it even in
                    // builds without assertions.
                    queueEntry.Id = id;

                    // Only evaluated in debug builds, where Debug.Assert is compiled in; release
                    // builds skip this check.
                    Debug.Assert(queueEntry.Id != 0);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Shared by insert and update, so both statements bind the same nine names and store
        /// values in the same form.
        /// </summary>
        private IEnumerable<DbParameter> GetStatisticServiceQueueInsertOrUpdateParameters(StatisticServiceQueue doc)
        {
            List<DbParameter> parameter = new List<DbParameter>();

            // ActionType and Status are stored by member name, matching the Enum.Parse calls in
            // CreateFromReader.
            DbParameter para = Database.GetDbParameter("ActionTypex", Enum.GetName(typeof(ActionType), doc.ActionType), this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("ActionNamex", doc.ActionName, this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("Statusx", Enum.GetName(typeof(Status), doc.Status), this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("Datex", doc.Date, this.DBConnection.Connection);
            parameter.Add(para);

            // Guid.Empty is stored as NULL; GetNextSupplierStatisticServiceQueue later compares
            // the stored GUID with the one it generates.
            para = Database.GetDbParameter("WorkingGuidx", doc.WorkingGuid != Guid.Empty ? (object)doc.WorkingGuid : DBNull.Value,
                                           this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("StationIdx",doc.StationId, this.DBConnection.Connection);
            parameter.Add(para);

            // ClientId 0 becomes NULL. Combined with the normalisation in
            // InsertStatisticServiceQueue, inserting an entry with ClientId -3 stores NULL, while
            // an update writes any nonzero value as given.
            para = Database.GetDbParameter("ClientIdx", doc.ClientId != 0 ? (object)doc.ClientId : DBNull.Value,
                                           this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("ProfileIdx", doc.ProfileId, this.DBConnection.Connection);
            parameter.Add(para);

            para = Database.GetDbParameter("ParentIdx", doc.ParentId, this.DBConnection.Connection);
            parameter.Add(para);

            return parameter;
        }

        /// <summary>
        /// Overwrites every column of the row identified by statEntry.Id with the object's current
        /// values; a nonexistent id changes nothing and raises no error.
        /// </summary>
        public void UpdateStatisticServiceQueue(StatisticServiceQueue statEntry)
        {
            if (statEntry == null) throw new ArgumentNullException("field");

            string sSql = "UPDATE StatisticServiceQueue " +
                          "SET ActionType=@ActionTypex,ActionName=@ActionNamex,Status=@Statusx,Date=@Datex,WorkingGuid=@WorkingGuidx,StationId=@StationIdx,ClientId=@ClientIdx,ProfileId=@ProfileIdx, ParentId=@ParentIdx " +
                          "WHERE Id = @idx;";

            sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    // The row key is bound separately because the shared builder does not include
                    // Id.
                    DbParameter para = Database.GetDbParameter("idx", statEntry.Id, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    IEnumerable<DbParameter> paramList = GetStatisticServiceQueueInsertOrUpdateParameters(statEntry);

                    foreach (DbParameter parm in paramList)
                    {
                        cmd.Parameters.Add(parm);
                    }

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Both public lookups turn the enum into its member name and delegate to the same stored
        /// procedure call.
        /// </summary>
        public StatisticServiceQueue GetNextRecognitionForTrainingServiceQueue(ActionType actionType)
        {
            return GetNextSupplierStatisticServiceQueue(actionType.ToString());
        }

        public StatisticServiceQueue GetNextSupplierStatisticServiceQueue(ActionType actionType)
        {
            return GetNextSupplierStatisticServiceQueue(actionType.ToString());
        }

        /// <summary>
        /// Asks sp_NeedsStatisticRun through a boolean output parameter; the command timeout is
        /// raised to 300 seconds for this check.
        /// </summary>
        public bool NeedsStatisticRun()
        {
            using (IDbCommand cmd = Statics.GetCommand("sp_NeedsStatisticRun", this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 300;
                // The parameter starts as DBNull and is switched to an output parameter of type
                // Boolean, so the procedure supplies its value.
                var outputParam = Database.GetDbParameter("needsUpdate", DBNull.Value, DBConnection.Connection);
                outputParam.DbType = DbType.Boolean;
                outputParam.Direction = ParameterDirection.Output;
                cmd.Parameters.Add(outputParam);
                cmd.ExecuteNonQueryWithRetry();


                // The output value is read only after the command has executed, when the provider
                // has filled it in.
                var needsUpdate = (bool)outputParam.Value;

                return needsUpdate;
            }
        }
        /// <summary>
        /// Claims the next queue entry for an action type. A fresh GUID goes to the
        /// GetNextServiceQueueEntry procedure, and a returned row is accepted only when its
        /// WorkingGuid equals that GUID; a mismatch is logged and yields null.
        /// </summary>
        private StatisticServiceQueue GetNextSupplierStatisticServiceQueue(string actionType)
        {
            using (IDbCommand cmd = Statics.GetCommand("GetNextServiceQueueEntry", this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                // A new GUID per call, so two concurrent callers never send the same value.
                Guid workingGuid = Guid.NewGuid();

                DbParameter para = Database.GetDbParameter("workingGuid", workingGuid, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("ActionType", actionType, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    // Only the first row is looked at; the method returns from inside the loop
                    // either way.
                    while (reader.Read())
                    {
                        StatisticServiceQueue retVal = CreateFromReader(reader);

                        if (retVal.WorkingGuid != workingGuid)
                        {
                            _log.ErrorFormat("Don't get QueueEntry for WorkingGUID! REQ:{0} REC:{1}", workingGuid, retVal.WorkingGuid);
                            return null;
                        }

                        return retVal;
                    }
                }
            }

            // No row from the procedure also gives null, so callers cannot tell an empty queue
            // from a GUID mismatch by the return value alone.
            return null;
        }

        /// <summary>
        /// Maps a StatisticServiceQueue row by column name. Status and ActionType are stored as
        /// names and parsed back with Enum.Parse, which throws for a name that is not a member of
        /// the enum.
        /// </summary>
        private StatisticServiceQueue CreateFromReader(IDataReader reader)
        {
            var entry = new StatisticServiceQueue();
            entry.Id = reader.GetFromReader<int>("Id");
            entry.ActionName = reader.GetFromReader<string>("ActionName");
            entry.Date = reader.GetFromReader<DateTime>("Date");
            entry.Status = (Status)Enum.Parse(typeof(Status), reader.GetFromReader<string>("Status"));
            entry.ActionType = (ActionType)Enum.Parse(typeof(ActionType), reader.GetFromReader<string>("ActionType"));
            entry.WorkingGuid = reader.GetFromReader<Guid>("WorkingGuid");
            entry.StationId = reader.GetFromReader<Guid>("StationId");
            entry.ProfileId = reader.GetFromReader<int>("ProfileId");
            entry.ClientId = reader.GetFromReader<int>("ClientId");
            entry.ParentId = reader.GetFromReader<int>("ParentId");
            return entry;
        }

        /// <summary>
        /// Returns the first column of every row from the GetDocumentsForSupplierStatistic
        /// procedure. docCount is passed to the procedure and also sizes the list's initial
        /// capacity, so it must not be negative.
        /// </summary>
        public List<string> GetDocumentsForSupplierStatistic(int supplierId, int parentSenderGroupId, int docCount)
        {
            var retval = new List<string>(docCount);

            using (IDbCommand cmd = Statics.GetCommand("GetDocumentsForSupplierStatistic", this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("parentsenderGroupId", parentSenderGroupId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("doccount", docCount, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    // Echoes the last SQL statement recorded by Statics to the debug output.
                    DebugCTTools.WriteLine4Debug("GetDocumentsForSupplierStatistic:" + Statics.LastSqlQuery, true);
                    while (reader.Read())
                    {
                        retval.Add(reader[0].ToString());
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Reads the first column of the first row from GetTotalDocumentCount; a value that is not
        /// an int, such as NULL, or no row at all gives 0.
        /// </summary>
        public int GetTotalDocumentsCount(int supplierId, int parentSenderGroupId)
        {
            using (IDbCommand cmd = Statics.GetCommand("GetTotalDocumentCount", this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("parentsenderGroupId", parentSenderGroupId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        object val = reader[0];
                        if (val is int)
                        {
                            return (int)val;
                        }
                        return 0;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Removes queue entries older than queueDate together with their document rows.
        /// </summary>
        public void DeleteQueueAndDocumentEntriesOlderThenDate(DateTime queueDate)
        {
            try
            {
                // The cutoff may not be newer than five minutes ago: at 12:00 the limit is 11:55,
                // so a cutoff of 11:58 is logged and ignored while 11:50 proceeds.
                DateTime minDate = DateTime.Now.AddMinutes(-5);

                if (queueDate > minDate)
                {
                    _log.Error(string.Format("{0} ist zu neu {1} -> StatisticServiceQueue wird nicht aufgeräumt", queueDate, minDate));
                    return;
                }
                _log.Info(string.Format("Delete StatisticServiceQueue by Date: {0}", queueDate));
                // Entries are loaded completely first, then deleted one by one with
                // DeleteQueueEntry, so the reader is closed before any delete runs.
                IList<StatisticServiceQueue> queueEntriesTodelete = GetQueueAndDocumentEntriesOlderThenDate(queueDate);

                foreach (StatisticServiceQueue statisticServiceQueue in queueEntriesTodelete)
                {
                    DeleteQueueEntry(statisticServiceQueue);
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and swallowed; entries deleted before the failure stay
                // deleted.
                _log.Error(exception);
            }
        }

        /// <summary>
        /// Strict less-than: an entry dated exactly at queueDate is kept.
        /// </summary>
        private IList<StatisticServiceQueue> GetQueueAndDocumentEntriesOlderThenDate(DateTime queueDate)
        {
            var list = new List<StatisticServiceQueue>();
            using (IDbCommand cmd = Statics.GetCommand("SELECT * FROM StatisticServiceQueue WHERE Date<@queueDate", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("queueDate", queueDate, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        StatisticServiceQueue entry = CreateFromReader(reader);
                        list.Add(entry);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Document rows go first and the queue row second, so no StatisticServiceQueueDocuments
        /// row is left pointing at a removed queue id. The two deletes are separate commands.
        /// </summary>
        public void DeleteQueueEntry(StatisticServiceQueue queue)
        {
            using (IDbCommand cmd = Statics.GetCommand("DELETE FROM StatisticServiceQueueDocuments WHERE StatisticQueueId=@idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", queue.Id, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }

            using (IDbCommand cmd = Statics.GetCommand("DELETE FROM StatisticServiceQueue WHERE Id=@idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", queue.Id, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Looks up the history row for one sender number, client, address type and profile.
        /// Returns null when none exists, which IncreaseFileCountHistory uses to decide whether to
        /// insert one.
        /// </summary>
        public FileCountHistory GetFileCountHistory(string externalNumber, int clientId, AddressType addressType, int profileId)
        {
            try
            {
                string sSql =
                    "SELECT * FROM FileCountHistory where ExternalNumber = @numberx and ProfileId = @profid and ClientId = @clientIdx and AddressType = @addressTypex;";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
                {
                    DbParameter para = Database.GetDbParameter("profid", profileId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("clientIdx", clientId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("numberx", externalNumber, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    // The address type is stored by enum name, matching the Enum.Parse in
                    // CreateFileCountHistory.
                    para = Database.GetDbParameter("addressTypex", addressType.ToString(), this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetFileCountHistory(reader);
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
        /// Reads at most one row: the first match is returned and any further rows are ignored.
        /// </summary>
        private FileCountHistory GetFileCountHistory(IDataReader reader)
        {
            while (reader.Read())
            {
                FileCountHistory retval = CreateFileCountHistory(reader);

                return retval;
            }

            return null;
        }

        private FileCountHistory CreateFileCountHistory(IDataReader reader)
        {
            var fileCountHistory = new FileCountHistory();

            fileCountHistory.ExternalNumber = reader.GetFromReader<string>("ExternalNumber");
            fileCountHistory.FileCount = reader.GetFromReader<int>("FileCount");
            fileCountHistory.ProfileId = reader.GetFromReader<int>("ProfileId");
            // AddressType is stored as its enum name and parsed back; an unknown name makes
            // Enum.Parse throw.
            fileCountHistory.AddressType = (AddressType)Enum.Parse(typeof(AddressType), reader.GetFromReader<string>("AddressType").ToString());
            fileCountHistory.ClientId = reader.GetFromReader<int>("ClientId");
            return fileCountHistory;
        }

        /// <summary>
        /// Builds recognition statistics per field, or one total when groupFields is set, over a
        /// set of archive ids. Ids are grouped by doctype, each group gets its own list of relevant
        /// fields and its own aggregate query, and the rows of all groups are added together into
        /// StatisticOverviewData objects.
        /// </summary>
        public List<StatisticOverviewData> GetStatisticOverviewDatasForFields(int profileId, int clientId,
            List<string> archiveIds, List<int> allFieldsForProfile,
            AddressType addressType,
            int supplierId, bool removeIgnoredFields, bool useFreeFormAndTrainingInStat,
            bool groupFields = false, bool isDoctype = false)
        {
            var retval = new List<StatisticOverviewData>();

            // An empty id list returns an empty result without touching the database; a null list
            // throws from Any.
            if (!archiveIds.Any())
            {
                return new List<StatisticOverviewData>();
            }

            // Ids that have no LearningToolDoctypes row end up under key -1 and are still counted.
            Dictionary<int, List<string>> docTypeResult = GetArchiveIdsGroupedByDoctype(archiveIds);

            // Doctype fields and ignore rules are loaded once and reused for every doctype group
            // below.
            var fieldsByDoctype = GetDoctypeFields();
            Dictionary<int, List<IgnoredFieldsForStatistic>> ignoredFieldsByFieldId = GetIgnoredFields(supplierId);
            foreach (KeyValuePair<int, List<string>> keyValuePair in docTypeResult)
            {
                // Field filtering is done per doctype, so a field ignored for doctype 5 can still
                // be counted for doctype 7.
                List<int> relevantFields = SortOutFields(keyValuePair.Key, ignoredFieldsByFieldId, allFieldsForProfile, fieldsByDoctype, isDoctype, removeIgnoredFields);
                // A group with no relevant fields is skipped, which also keeps the command from
                // ending in an empty fieldId IN () list.
                if (!relevantFields.Any())
                {
                    continue;
                }

                // With client filtering switched off, the SQL has no ClientId condition and the
                // clientIdx parameter is never bound, so clientId does not affect the result.
                bool ignoreClient = true;
                // !groupFields asks the builder for one row per field; groupFields asks for one
                // aggregate row over all fields of the group.
                string commandText = GetStatisticCommandForGroupedFields(keyValuePair.Value, relevantFields, !groupFields, isDoctype, ignoreClient);

                using (IDbCommand cmd = Statics.GetCommand(commandText, this.DBConnection.Connection))
                {
                    DbParameter para = Database.GetDbParameter("profileId", profileId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    if (!ignoreClient)
                    {
                        para = Database.GetDbParameter("clientIdx", clientId, this.DBConnection.Connection);
                        cmd.Parameters.Add(para);
                    }

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                var cur = new StatisticOverviewData();

                                // Per-field mode merges rows by FieldId across doctype groups:
                                // field 3 from doctype 5 and field 3 from doctype -1 add into the
                                // same object.
                                if (!groupFields)
                                {
                                    int fieldId = (int)reader["FieldId"];

                                    StatisticOverviewData existing = retval.FirstOrDefault(c => c.FieldId == fieldId);
                                    if (existing != null)
                                    {
                                        cur = existing;
                                    }

                                    cur.FieldId = fieldId;
                                }
                                else
                                {
                                    // Grouped mode keeps one object only: every row, from any
                                    // doctype group, adds into the first entry of the list.
                                    StatisticOverviewData existing = retval.FirstOrDefault();
                                    if (existing != null)
                                    {
                                        cur = existing;
                                    }
                                }

                                // Each row adds the group's document count, not a per-field count:
                                // a group of 10 ids adds 10 to every field it returns a row for.
                                cur.DocumentCount += keyValuePair.Value.Count;

                                // RecognizedLearning is the SQL sum of LearningRecognized; NULL,
                                // when the view has nothing to sum, adds nothing.
                                object obj = reader["RecognizedLearning"];
                                int rowRecognizedLearning = 0;
                                if (obj != DBNull.Value)
                                {
                                    rowRecognizedLearning = (int) obj;
                                    cur.RecognizedLearningCount += (int) obj;
                                }

                                // By default only the trained-rule recognitions are counted. With
                                // useFreeFormAndTrainingInStat set, this row's combined Recognized
                                // value is used instead. This row's learning count is the
                                // starting value, not the accumulated one.
                                int freeFormAndTrainingRecognized = rowRecognizedLearning;
                                if (useFreeFormAndTrainingInStat)
                                {
                                    obj = reader["Recognized"];
                                    freeFormAndTrainingRecognized = 0;
                                    if (obj != DBNull.Value)
                                    {
                                        freeFormAndTrainingRecognized += (int) obj;
                                    }
                                }

                                // Example: doctype 5 with 10 ids returns RecognizedLearning 7 and
                                // Recognized 9 for field 3, so RecognizedCount grows by 7, or by 9
                                // with the flag set. A group of 4 ids adding 4 more gives
                                // DocumentCount 14 and RecognizedCount 11, or 13.
                                cur.RecognizedCount += freeFormAndTrainingRecognized;

                                // RecognizedCount is capped at DocumentCount and the overflow
                                // logged: 15 against 14 is reported and set to 14.
                                if (cur.RecognizedCount > cur.DocumentCount)
                                {
                                    _log.Error(
                                        string.Format("RecognizedCount:{0} > DocumentCount:{1}",
                                            cur.RecognizedCount, cur.DocumentCount));
                                    cur.RecognizedCount = cur.DocumentCount;
                                }

                                // Only new objects are added; merged ones are already in the list,
                                // and Contains compares by reference here unless the type defines
                                // equality.
                                if (!retval.Contains(cur))
                                {
                                    retval.Add(cur);
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }

                    // Checked after every doctype group: as long as nothing has been collected,
                    // the last SQL is logged as a warning and written to the console for
                    // debugging.
                    if (!retval.Any())
                    {
                        string lastSqlQuery = Statics.LastSqlQuery;
                        _log.Warn("No Results for: " + lastSqlQuery);
                        DebugCTTools.WriteLastSqlQuery4DebugToConsole();
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Maps each doctype id to the field ids assigned to it in DoctypeFields. Doctypes without
        /// rows are absent from the map, which SortOutFields treats as no restriction.
        /// </summary>
        private Dictionary<int, List<int>> GetDoctypeFields()
        {
            var dict = new Dictionary<int, List<int>>();

            string sql = "SELECT DoctypeId,FieldId FROM DoctypeFields;";

            using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection.Connection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        int doctypeId = reader.GetFromReader<int>("DoctypeId");
                        int fieldId = reader.GetFromReader<int>("FieldId");

                        if (!dict.ContainsKey(doctypeId))
                            dict.Add(doctypeId, new List<int>());

                        dict[doctypeId].Add(fieldId);
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// With removeIgnoredFields off, the caller's own list object is returned, not a copy.
        /// Otherwise a field survives when it belongs to the doctype, checked for field statistics
        /// only, and IsIgnored does not mark it as ignored.
        /// </summary>
        private List<int> SortOutFields(int doctypeId,Dictionary<int,List<IgnoredFieldsForStatistic>>  ignoredFieldsByFieldId, List<int> allFieldsForProfile, Dictionary<int, List<int>> fieldsByDoctype, bool isDoctype, bool removeIgnoredFields)
        {
            if (!removeIgnoredFields)
            {
                return allFieldsForProfile;
            }

            var fieldIds = new List<int>();

            foreach (int fieldId in allFieldsForProfile)
            {
                // A doctype without a DoctypeFields entry, or with an empty list, does not
                // restrict the fields; the -1 group of untyped documents usually falls into this
                // case.
                if (!isDoctype && fieldsByDoctype.ContainsKey(doctypeId))
                {
                    List<int> fields = fieldsByDoctype[doctypeId];
                    if (fields.Any() &&
                        !fields.Contains(fieldId))
                    {
                        continue;
                    }
                }

                // Fields without any ignore rule for this supplier or without a supplier are
                // counted.
                if (!ignoredFieldsByFieldId.ContainsKey(fieldId))
                {
                    fieldIds.Add(fieldId);
                    continue;
                }
                List<IgnoredFieldsForStatistic> statisicConfigForField = ignoredFieldsByFieldId[fieldId];

                // An empty rule list is treated like no rules at all.
                if (statisicConfigForField.Count == 0)
                {
                    fieldIds.Add(fieldId);
                    continue;
                }

                //Sortieraufwand: 
                //Speziell je Doctype ist genauer als nur Fieldid
                //Speziell bei Ignoriert ist genauer als Standard
                //Nachfolgende Reihenfolge ist massgebend: 
                //  1: Speziell mit Supplier und DocType
                //  2: Speziell mit SupplierId
                //  3: Speziell mit DoctypeId
                //  4: Generell

                if (!IsIgnored(doctypeId, statisicConfigForField))
                {
                    fieldIds.Add(fieldId);
                }
            }

            return fieldIds;
        }

        /// <summary>
        /// Picks the rule that decides whether a field is ignored by trying narrower subsets of the
        /// field's rules in turn; a subset only decides when it holds exactly one rule. Example:
        /// rules {supplier 12, doctype 0, ignored false} and {supplier 0, doctype 0, ignored true}
        /// give two rules in total and none for a doctype, so the supplier-wide rule decides and
        /// the field is counted.
        /// </summary>
        private static bool IsIgnored(int doctypeId, List<IgnoredFieldsForStatistic> statisicConfigForField)
        {
            List<IgnoredFieldsForStatistic> temp = statisicConfigForField;

            var isIgnored = false;

            // When the field has exactly one rule overall, that rule decides whatever its supplier
            // or doctype is.
            if (IsValidListForIgnoringField(temp, out isIgnored))
            {
                return isIgnored;
            }

            // Supplier-specific rules for exactly this doctype.
            temp = statisicConfigForField.Where(c => c.SupplierId > 0
                                                     && c.DoctypeId > 0
                                                     && c.DoctypeId == doctypeId).ToList();

            if (IsValidListForIgnoringField(temp, out isIgnored))
            {
                return isIgnored;
            }
            else
            {
                // Supplier-specific rules that name no doctype, meaning DoctypeId below 1.
                temp = statisicConfigForField.Where(c => c.SupplierId > 0
                                                 && c.DoctypeId < 1).ToList();

                if (IsValidListForIgnoringField(temp, out isIgnored))
                {
                    return isIgnored;
                }
                else
                {
                    // Doctype rules for this doctype, with or without a supplier.
                    temp = statisicConfigForField.Where(c => c.DoctypeId > 0
                                                     && c.DoctypeId == doctypeId).ToList();
                    if (IsValidListForIgnoringField(temp, out isIgnored))
                    {
                        return isIgnored;
                    }
                    else
                    {
                        // Global rules are those with DoctypeId and SupplierId both 0.
                        temp = statisicConfigForField.Where(c => c.DoctypeId == 0
                                                     && c.SupplierId == 0).ToList();

                        // Exactly one global rule decides with its own flag.
                        if (temp.Count == 1)
                        {
                            var curConfig = temp[0];

                            return curConfig.Ignored;
                        }
                        else
                        {
                            // With zero or several global rules the field counts as not ignored;
                            // an attached debugger breaks once to point at the configuration.
                            if (temp.Count > 1)
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Mehrere globale Konfigurationen vorhanden!");
                            }
                            else
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Keine globale Konfiguration vorhanden!");
                            }
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the list settles the question: true when it has exactly one entry, whose
        /// Ignored flag is passed out in isIgnored; false for empty or ambiguous lists so the
        /// caller tries the next level.
        /// </summary>
        private static bool IsValidListForIgnoringField(List<IgnoredFieldsForStatistic> listToCheck, out bool isIgnored)
        {
            isIgnored = false;
            if (listToCheck.Count == 1 && !listToCheck[0].Ignored)
            {
                return true;
            }
            if (listToCheck.Count == 1 && listToCheck[0].Ignored)
            {
                isIgnored = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the rules that can apply to the supplier, its own plus those with a NULL supplier,
        /// grouped by field id for SortOutFields.
        /// </summary>
        private Dictionary<int, List<IgnoredFieldsForStatistic>> GetIgnoredFields(int supplierId)
        {
            var dict = new Dictionary<int, List<IgnoredFieldsForStatistic>>();

            string sql = "SELECT * FROM IgnoredFieldsForStatistic WITH (NOLOCK) WHERE SupplierId = @supplierIdx or SupplierId is null";

            using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        IgnoredFieldsForStatistic ignoredFieldsForStatistic = CreateIgnoredFieldFromReader(reader);

                        if (!dict.ContainsKey(ignoredFieldsForStatistic.FieldId))
                            dict.Add(ignoredFieldsForStatistic.FieldId, new List<IgnoredFieldsForStatistic>());

                        dict[ignoredFieldsForStatistic.FieldId].Add(ignoredFieldsForStatistic);
                    }
                }
            }

            return dict;
        }

        private Dictionary<int, List<string>> GetArchiveIdsGroupedByDoctype(List<string> archiveIds)
        {
            var dict = new Dictionary<int, List<string>>();

            // Archive ids are placed into the IN list as text, with quotes doubled by JoinEscaped,
            // instead of being bound as parameters.
            string sql = "SELECT * FROM LearningToolDoctypes WITH (NOLOCK) WHERE ArchiveId in " +
                         "('" +
                         JoinEscaped(archiveIds) +
                         "')";

            using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection.Connection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        int doctypeId = reader.GetFromReader<int>("DoctypeId");
                        if (!dict.ContainsKey(doctypeId))
                            dict.Add(doctypeId, new List<string>());

                        // An archive id that has rows for several doctypes is added to each of
                        // those groups.
                        dict[doctypeId].Add(reader.GetFromReader<string>("ArchiveId"));
                    }
                }
            }

            // Ids without any doctype row are collected under -1 so they still reach the
            // statistic: ids A, B, C with only A and B typed as 5 give {5: [A, B], -1: [C]}.
            foreach (string archiveId in archiveIds)
            {
                if (!dict.SelectMany(c => c.Value).Any(c => c == archiveId))
                {
                    if (!dict.ContainsKey(-1))
                        dict.Add(-1, new List<string>());

                    dict[-1].Add(archiveId);
                    
                }
            }

            return dict;
        }

        /// <summary>
        /// Produces the inside of a quoted SQL list; callers add the outer quotes. Single quotes
        /// are doubled, so ids x and o'k become x','o''k and, once wrapped, 'x','o''k'. A null
        /// value joins as an empty string.
        /// </summary>
        private static string JoinEscaped(IEnumerable<string> values)
        {
            return string.Join("','", values.Select(v => v == null ? null : v.Replace("'", "''")));
        }

        /// <summary>
        /// Changes the caller's list in place, removing each field the supplier has an Ignored = 1
        /// rule for. List.Remove drops only the first occurrence, so a field listed twice keeps one
        /// copy.
        /// </summary>
        public void SortoutNotRelevantFieldsForStatistic(List<int> allFieldsForProfile, int supplierId)
        {
            List<int> ignoredFieldsForSupplier = GetStatisticIgnoredFieldsForSupplier(supplierId);
            foreach (int fieldId in ignoredFieldsForSupplier)
            {
                allFieldsForProfile.Remove(fieldId);
            }
        }

        /// <summary>
        /// The supplier's ignored rules for this doctype plus its ignored rules without a doctype,
        /// in field id order; rules without a supplier are not included.
        /// </summary>
        public List<int> GetStatisticIgnoredFieldsForSupplierAndDoctype(int supplierId, int doctypeId)
        {
            var retVal = new List<int>();
            string sql = "SELECT FieldId FROM IgnoredFieldsForStatistic WITH (NOLOCK) WHERE SupplierId = @supplierIdx and (DoctypeId = @doctypeIdx or DoctypeId is null) and Ignored = 1 ORDER BY FieldId";
            using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("doctypeIdx", doctypeId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var fieldId = (int)reader["FieldId"];
                        retVal.Add(fieldId);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns every rule stored for the field, across all suppliers and doctypes.
        /// </summary>
        public IList<IgnoredFieldsForStatistic> GetIgnoredFieldsForStatistic(int fieldId)
        {
            
                using (IDbCommand cmd = Statics.GetCommand("SELECT * FROM IgnoredFieldsForStatistic WITH (NOLOCK) WHERE FieldId = @fieldId", this.DBConnection.Connection))
                {
                    DbParameter para = Database.GetDbParameter("fieldId", fieldId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return CreateIgnoredFieldsForStatisticsFromReader(reader);
                    }
                }
            
        }

        /// <summary>
        /// A NULL DoctypeId or SupplierId becomes -1, the same value that AddIgnoringField and
        /// IgnoringFieldEnabled use for unspecified.
        /// </summary>
        private static IList<IgnoredFieldsForStatistic> CreateIgnoredFieldsForStatisticsFromReader(IDataReader reader)
        {
            IList<IgnoredFieldsForStatistic> retval = new List<IgnoredFieldsForStatistic>();
            while (reader.Read())
            {
                var cur = new IgnoredFieldsForStatistic()
                    {
                        Ignored = reader.GetFromReader<bool>("Ignored"),
                        DoctypeId = reader.GetFromReader<int?>("DoctypeId") ?? -1,
                        FieldId = reader.GetFromReader<int>("FieldId"),
                        SupplierId = reader.GetFromReader<int?>("SupplierId") ?? -1
                    };

                retval.Add(cur);
            }
            return retval;
        }

        /// <summary>
        /// Immer wenn bei Feldkonfiguration neue Felder auf Dokumenttypebene angelegt werden, müssen diese hier
        /// eingetragen werden
        /// </summary>
        /// <param name="id"></param>
        public void AddDocTypeFieldToIgnoredFieldsForStatisticIfNecessary(int id)
        {
            // For every supplier that already has a supplier-specific Ignored = 1 rule on some
            // doctype field (Fields.DoctypeField = 1), ensures an Ignored = 1 rule without doctype
            // for the new field: an existing row is set to ignored, a missing one inserted.
            // COALESCE(..., 1) lets NULL doctypes on both sides compare equal, since NULL = NULL
            // is not true in SQL.
            const string updateStatusSql =
                "MERGE IgnoredFieldsForStatistic tgt USING (SELECT DISTINCT SupplierId\r\n                                                         , FieldId =   @NewFieldId\r\n                                                         , Ignored =   1\r\n                                                         , DoctypeId = NULL\r\n                                FROM IgnoredFieldsForStatistic IFFS\r\n                                WHERE IFFS.FieldId IN (SELECT Id FROM Fields WHERE DoctypeField = 1)\r\n                                AND NOT IFFS.SupplierId IS NULL\r\n                                AND IFFS.Ignored = 1) AS src (SupplierId, FieldId, Ignored, DoctypeId)\r\n                            ON (src.SupplierId = tgt.SupplierId\r\n                                AND src.FieldId = tgt.FieldId\r\n                                AND COALESCE(src.DoctypeId, 1) = COALESCE(tgt.DoctypeId, 1))\r\n                            WHEN MATCHED\r\n                                THEN UPDATE\r\n                                    SET Ignored = 1\r\n                            WHEN NOT MATCHED\r\n                                THEN INSERT (SupplierId, FieldId, Ignored, DoctypeId)\r\n                                        VALUES (src.SupplierId, src.FieldId, src.Ignored, NULL);";

            using (IDbCommand cmd = Statics.GetCommand(updateStatusSql, this.DBConnection.Connection))
            {
                var para = Database.GetDbParameter("NewFieldId", id, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Only the supplier's own ignored rules, for any doctype; rules without a supplier are not
        /// included.
        /// </summary>
        public List<int> GetStatisticIgnoredFieldsForSupplier(int supplierId)
        {
            var retVal = new List<int>();
            string sql = "SELECT FieldId FROM IgnoredFieldsForStatistic WITH (NOLOCK) WHERE SupplierId = @supplierIdx and Ignored = 1 ORDER BY FieldId";
            using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var fieldId = (int)reader["FieldId"];
                        retVal.Add(fieldId);
                    }
                }
            }
            return retVal;
        }

        [Obsolete("use AddIgnoringField(fieldId, -1, -1, true);")]
        public void AddIgnoringField(int fieldId)
        {
            // -1 for supplier and doctype creates a global rule, because AddIgnoringField stores
            // both values as NULL.
            AddIgnoringField(fieldId, -1, -1, true);
        }

        /// <summary>
        /// Replaces all rules for fields that belong to a doctype (Fields.DoctypeId &gt; 0),
        /// including supplier- and doctype-specific ones, with one global rule per such field
        /// carrying the given flag.
        /// </summary>
        public void SetIgnoredDoctypeForStatistic(bool ignored)
        {
            // The flag is written into the SQL as the literal 1 or 0, so no parameter is needed.
            string strIgnored = ignored ? "1" : "0";

            var builder = new StringBuilder();

            builder.AppendLine("DELETE FROM [IgnoredFieldsForStatistic] ");
            builder.AppendLine("WHERE FieldId IN (SELECT Id FROM Fields WHERE DoctypeId > 0) ");
            builder.AppendLine("INSERT INTO [IgnoredFieldsForStatistic] (Ignored, SupplierId, DoctypeId, FieldId)");
            builder.AppendLine("(SELECT " + strIgnored + ", NULL, NULL, Id FROM Fields WHERE DoctypeId > 0)");

            // DELETE and INSERT go to the server as one batch in one command.
            string sSql = builder.ToString();

            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Reads the flag from any one global rule on a doctype field; no row, a failure or an
        /// unconvertible value all give false.
        /// </summary>
        public bool GetIgnoredDoctypeForStatistic()
        {
            
            var retval = false;
            try
            {
                string sSql = "SELECT TOP 1 Ignored FROM [IgnoredFieldsForStatistic] WHERE SupplierId IS NULL AND DoctypeId IS NULL AND FieldId IN (SELECT Id FROM Fields WHERE DoctypeId > 0)";

                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
                {
                    object val = cmd.ExecuteScalar();
                    retval = BooleanConverter.ToBoolean(val, false);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return retval;
        }

        /// <summary>
        /// Inserts or updates one rule. Existence is checked with the same mapping as the write,
        /// where supplier or doctype values of 0 or below mean NULL, and afterwards the entity
        /// cache is updated with the ids exactly as passed, so -1 stays -1 there.
        /// </summary>
        public void AddIgnoringField(int fieldId, int supplierId, int doctypeId, bool ignored)
        {
            bool? alreadyExists = IgnoringFieldEnabledExact(fieldId, supplierId, doctypeId);
            // No value from the exact lookup means no row with these keys exists yet.
            if (!alreadyExists.HasValue)
            {
                string sSql = "INSERT INTO IgnoredFieldsForStatistic (SupplierId,FieldId,Ignored,DoctypeId) VALUES (@supplierIdx,@fieldIdx,@ignoredx,@doctypeIdx);";
                using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
                {
                    AddParamsForIgnoredFields(fieldId, supplierId, doctypeId, ignored, cmd);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            else
            {
                // The update locates the row with the same NULL mapping as the insert, so it hits
                // the row that the exact lookup found.
                string updateStatus = "UPDATE IgnoredFieldsForStatistic SET Ignored = @ignoredx WHERE FieldId = @fieldIdx";
                if (supplierId > 0)
                {
                    updateStatus += " AND SupplierId = @supplierIdx ";
                }
                else
                {
                    updateStatus += " AND SupplierId IS NULL ";
                }
                if (doctypeId > 0)
                {
                    updateStatus += " AND DoctypeId = @doctypeIdx ";
                }
                else
                {
                    updateStatus += " AND DoctypeId IS NULL ";
                }

                using (IDbCommand cmd = Statics.GetCommand(updateStatus, this.DBConnection.Connection))
                {
                    AddParamsForIgnoredFields(fieldId, supplierId, doctypeId, ignored, cmd);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }

            var entity = new IgnoredFieldsForStatistic(supplierId, fieldId, doctypeId, ignored);

            // The cache is updated after the database write, so a failed write leaves the cache
            // untouched.
            EntityCache.IgnoredFieldsForStatistic.AddOrReplace(entity);
        }

        /// <summary>
        /// Supplier and doctype values of 0 or below are bound as NULL; both the INSERT and the
        /// UPDATE of AddIgnoringField bind through here.
        /// </summary>
        private void AddParamsForIgnoredFields(int fieldId, int supplierId, int doctypeId, bool ignored, IDbCommand cmd)
        {
            DbParameter para = null;

            if (supplierId > 0)
            {
                para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
            }
            else
            {
                para = Database.GetDbParameter("supplierIdx", DBNull.Value, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
            }

            if (doctypeId > 0)
            {
                para = Database.GetDbParameter("doctypeIdx", doctypeId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
            }
            else
            {
                para = Database.GetDbParameter("doctypeIdx", DBNull.Value, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
            }

            para = Database.GetDbParameter("ignoredx", ignored, this.DBConnection.Connection);
            cmd.Parameters.Add(para);

            para = Database.GetDbParameter("fieldIdx", fieldId, this.DBConnection.Connection);
            cmd.Parameters.Add(para);
        }

        /// <summary>
        /// SQL = never matches NULL, so rules without a doctype stay in place for this field.
        /// </summary>
        public void RemoveIgnoringFieldForDocTypeAndAllSuppliers(int fieldId, int doctypeId)
        {
            using (IDbCommand cmd = Statics.GetCommand("DELETE FROM IgnoredFieldsForStatistic WHERE FieldId = @fieldId AND DoctypeId = @doctypeId", this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("fieldId", fieldId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
                para = Database.GetDbParameter("doctypeId", doctypeId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// SQL = never matches NULL, so the field's rules without a supplier stay in place.
        /// </summary>
        public void RemoveIgnoringField(int fieldId, int supplierId)
        {
            string sSql = "DELETE FROM IgnoredFieldsForStatistic WHERE SupplierId=@supplierIdx AND FieldId= @fieldIdx;";
            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
                para = Database.GetDbParameter("fieldIdx", fieldId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        public void RemoveIgnoringFieldForAllSuppliers(int fieldId)
        {
            // Deletes every rule for the field, whatever its supplier or doctype.
            string sSql = "DELETE FROM IgnoredFieldsForStatistic WHERE FieldId= @fieldIdx;";
            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("fieldIdx", fieldId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Füllt die Dokumentzähler (Dunkelverarbeitung, Training, nicht exportiert, Historie, System)
        /// </summary>
        /// <param name="statisticMonitorResult"></param>
        /// <param name="archiveIds"></param>
        /// <param name="loadProcessedDark"></param>
        public void UpdateDocumentCounterForSupplierMonitorResult(StatisticMonitorResult statisticMonitorResult, List<string> archiveIds, bool loadProcessedDark)
        {
            // The dark-processing percentage is the count of dark exports over the given ids times
            // 100: 3 of 12 gives 25.0.
            if (archiveIds.Count > 0)
            {
                statisticMonitorResult.CountDarkProcessing = GetCountOfAutomaticExports(archiveIds);
                statisticMonitorResult.PercentOfDarkProcessing = 100 * (double)statisticMonitorResult.CountDarkProcessing / (double) archiveIds.Count;
            }
            else
            {
                // The empty case is set to 0 explicitly; dividing 0 by 0 in double arithmetic
                // would give NaN.
                statisticMonitorResult.CountDarkProcessing = 0;
                statisticMonitorResult.PercentOfDarkProcessing = 0;
            }

            // All remaining counters are scoped by the supplier and its parent sender group rather
            // than by the archive id list.
            statisticMonitorResult.FileCountEarlyTraining = GetFileCountEarlyTraining(statisticMonitorResult.SupplierIdForTraining, statisticMonitorResult.ParentSenderGroupIdForTraining, loadProcessedDark);
            statisticMonitorResult.FileCountNormalTraining = GetFileCountNormalTraining(statisticMonitorResult.SupplierIdForTraining, statisticMonitorResult.ParentSenderGroupIdForTraining, loadProcessedDark);
            statisticMonitorResult.FileCountNotExported = GetFileCountNotExported(statisticMonitorResult.SupplierIdForTraining, statisticMonitorResult.ParentSenderGroupIdForTraining);
            statisticMonitorResult.FileCountInHistory = GetTotalDocumentsCount(statisticMonitorResult.SupplierIdForTraining, statisticMonitorResult.ParentSenderGroupIdForTraining);
            statisticMonitorResult.FileCountInSystem = GetFileCountInSystem(statisticMonitorResult.SupplierIdForTraining, statisticMonitorResult.ParentSenderGroupIdForTraining);
            
            // Stamped with local time.
            statisticMonitorResult.LastChangeOn = DateTime.Now;

            
        }

        /// <summary>
        /// Reads sender recognition quotas for one address field over the given documents. For a
        /// group container the client and sender-number conditions are left out so the whole group
        /// is aggregated; the clientIdx and numberx parameters are bound either way.
        /// </summary>
        public double GetAddressPercentage(StatisticMonitorResult supplierMonitorResult, List<string> archiveIds, int addressFieldId)
        {
            bool ignoreClient = supplierMonitorResult.IsGroupContainer;
            bool ignoreSender = supplierMonitorResult.IsGroupContainer;

            string sSql = GetStatisticCommandForSenderFields(archiveIds, new List<int>() { addressFieldId }, false, ignoreSender, ignoreClient);

            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("profileId", supplierMonitorResult.ProfileId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("clientIdx", supplierMonitorResult.ClientId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("numberx", supplierMonitorResult.Number, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        try
                        {
                            // The Quota columns come back as percentages computed in SQL.
                            object val = reader["QuotaFreeformRecognized"];

                            if (val != DBNull.Value)
                                supplierMonitorResult.AddressFreeFormPercent = (double)val;

                            val = reader["QuotaLearningRecognized"];
                            if (val != DBNull.Value)
                                supplierMonitorResult.AddressTrainingPercent = (double)val;

                            val = reader["QuotaRecognized"];
                            if (val != DBNull.Value)
                                supplierMonitorResult.PercentOfSender = (double)val;

                            // PercentOfSender ends up as the larger of the freeform and training
                            // percentages: 62.5 and 80.0 give 80.0.
                            supplierMonitorResult.PercentOfSender = Math.Max(supplierMonitorResult.AddressFreeFormPercent, supplierMonitorResult.AddressTrainingPercent);
                        }
                        catch (Exception exception)
                        {
                            _log.Error(exception);
                        }
                    }
                }
            }
            // Without a row the earlier values on supplierMonitorResult are returned as they were.
            return supplierMonitorResult.PercentOfSender;
        }

        /// <summary>
        /// Counts the given documents that can run dark, did run dark or were exported as
        /// 'Volldurchlauf'. A null or empty list returns 0 without a query.
        /// </summary>
        public int GetCountOfAutomaticExports(List<string> archiveIds)
        {
            int retVal = 0;
            
            if (archiveIds == null || !archiveIds.Any())
                return retVal;

            string sSql =
                "SELECT count(*) FROM Documents where Id in " + "('" + JoinEscaped(archiveIds) + "')" + " and (CanProcessDark = 1 OR ProcessedDark = 1 OR DocumentExportSource = 'Volldurchlauf')";
            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // COUNT yields a single row, so the loop assigns once.
                        retVal = (int)reader[0];
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// The AVG of 1.0 or 0.0 per document at NextStep 7 is the share exported as
        /// 'Volldurchlauf': 3 of 4 gives 0.75, returned as 75. With no matching documents AVG is
        /// NULL and 0 is returned.
        /// </summary>
        public decimal GetDarkProcessingQuoteForSupplier(int supplierId)
        {
            var sSql = "SELECT TOP 1 " +
                            "AVG(CASE WHEN [DocumentExportSource] = 'Volldurchlauf' THEN 1.0 ELSE 0.0 END) " +
                        "FROM [dbo].[Documents] " +
                        "WHERE " +
                            "NextStep = 7 " +
                            "AND [SupplierId] = @SupplierId";

            using (var cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                var para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);
                object val = cmd.ExecuteScalar();

                if (val != DBNull.Value)
                {
                    return Convert.ToDecimal(val) * 100.0M;
                }
                return 0.0M;
            }
        }

        private static string GetStatisticCommandForGroupedFields(List<string> archiveIds, List<int> fieldIds, bool foreachField = false, bool isDoctype = false, bool ignoreClient = false)
        {
            string sSql = "SELECT ";

            if (!ignoreClient)
            {
                sSql += "v.ClientId, ";
            }

            // {0} is a String.Format slot for the optional FieldId column; [ClientIdFilter] and
            // [SenderNumberRep] are text markers replaced below.
            sSql = sSql + "{0} COUNT(distinct archiveid) as anzahl, "
                          + "SUM(v.Recognized) as Recognized,SUM(v.FreeformCorrect) as FreeformCorrect,SUM(v.LearningRecognized) as RecognizedLearning,SUM(v.LearningCorrect) as LearningCorrect  "
                          + "FROM V_FieldStatisticsByFile v "
                          + "WITH (NOLOCK) WHERE ProfileId=@profileId [ClientIdFilter] [SenderNumberRep] "
                          + "AND v.ArchiveId in "
                          + "(" + "'" + JoinEscaped(archiveIds) + "'" + ") AND fieldId IN ("
                          + string.Join(",", fieldIds) + ")";

            if (ignoreClient)
            {
                sSql = sSql.Replace("[ClientIdFilter]", "");
            }
            else
            {
                sSql = sSql.Replace("[ClientIdFilter]", "AND ClientId=@clientIdx");
            }

            // The sender-number marker is always removed, so this query never filters by sender.
            sSql = sSql.Replace("[SenderNumberRep]", "");

            // The view name is swapped by text replacement, so both views must expose the same
            // column names.
            if (isDoctype)
            {
                sSql = sSql.Replace("V_FieldStatisticsByFile", "V_DoctypeStatisticsByFile");
            }

            if (foreachField)
            {
                sSql = String.Format(sSql, "v.FieldId,");
            }
            else
            {
                sSql = String.Format(sSql, "");
            }

            // Without a client column and without per-field rows there is no GROUP BY, and the
            // query returns one row over all fields.
            if (!ignoreClient || foreachField)
            {
                sSql += " GROUP BY ";
                if (!ignoreClient)
                {
                    sSql += "v.ClientId,";
                }

                if (foreachField)
                {
                    sSql += "v.FieldId,";
                }

                // Removes the comma left after the last GROUP BY column.
                sSql = sSql.TrimEnd(new char[] { ',' });
            }
            return sSql;
        }

        /// <summary>
        /// Builds the sender quota query over V_SenderStatisticsByFile. Each Quota column is a SUM
        /// over COUNT(*) of the matching rows times 100: 3 recognized in 4 rows gives 75.0.
        /// </summary>
        private static string GetStatisticCommandForSenderFields(List<string> archiveIds, List<int> fieldIds, bool foreachField, bool ignoreClient, bool ignoreSender)
        {
            string sSql = "SELECT ";

            if (!ignoreClient)
            {
                sSql += "v.ClientId, ";
            }

            if (!ignoreSender)
            {
                sSql += "v.AddressNumber, ";
            }

            // When senders are not ignored the query is limited to one client and one address
            // number through @clientIdx and @numberx.
            sSql +=
                "{0} COUNT(distinct archiveid) as anzahl, "
                + "SUM(v.Recognized) as Recognized,SUM(v.FreeformCorrect) as FreeformCorrect,SUM(v.LearningCorrect) as LearningCorrect,((CAST(SUM(v.Recognized)as FLOAT) / COUNT(*))*100) as QuotaRecognized,((CAST(SUM(v.FreeformCorrect) as FLOAT) / COUNT(*))*100) as QuotaFreeform,((CAST(SUM(v.LearningCorrect)as FLOAT) / COUNT(*))*100) as QuotaLearning,((CAST(SUM(v.FreeformRecognized) as FLOAT) / COUNT(*))*100) as QuotaFreeformRecognized, ((CAST(SUM(v.LearningRecognized)as FLOAT) / COUNT(*))*100) as QuotaLearningRecognized "
                + "FROM V_SenderStatisticsByFile v "
                + "WHERE ProfileId=@profileId "
                + ((ignoreSender) ? "" : "AND ClientId=@clientIdx ")
                + ((ignoreSender) ? "" : "AND AddressNumber=@numberx ")
                + "AND v.ArchiveId in " + "('" + JoinEscaped(archiveIds) + "')" +
                " AND fieldId in (" + string.Join(",", fieldIds) + ") ";

            // Grouping is needed when rows are split per field or per client and sender; otherwise
            // the query returns one total row.
            if (foreachField || !(ignoreClient || ignoreSender))
            {
                sSql += "GROUP BY ";
                if (!ignoreSender)
                {
                    sSql += "v.ClientId,";
                }

                if (!ignoreSender)
                {
                    sSql += "v.AddressNumber,";
                }
            }


            // The FieldId column is inserted after the optional client and sender columns.
            if (foreachField)
            {
                sSql = String.Format(sSql, "v.FieldId,");
            }
            else
            {
                sSql = String.Format(sSql, "");
            }

            // The FieldId grouping column is appended after the GROUP BY columns.
            if (foreachField)
            {
                sSql += "v.FieldId,";
            }

            // Removes the trailing comma of the GROUP BY list.
            sSql = sSql.TrimEnd(new char[] { ',' });
            return sSql;
        }

        /// <summary>
        /// Counts from stored procedures: the first column of the first row is returned, and 0 when
        /// there is no row.
        /// </summary>
        public int GetFileCountEarlyTraining(int supplierId, int parentSenderGroupId, bool loadProcessedDark)
        {
            using (IDbCommand cmd = Statics.GetCommand("GetDocumentCountEarlyTrainingForExternalNumber",
                                                      this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("parentSenderGroupId", parentSenderGroupId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("loadProcessedDark", loadProcessedDark, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        return (int) reader[0];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same pattern as the early-training count, calling
        /// GetDocumentCountToTrainForExternalNumber.
        /// </summary>
        public int GetFileCountNormalTraining(int supplierId, int parentSenderGroupId, bool loadProcessedDark)
        {
            using (IDbCommand cmd = Statics.GetCommand("GetDocumentCountToTrainForExternalNumber",
                                                      this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("parentsenderGroupId", parentSenderGroupId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("loadProcessedDark", loadProcessedDark, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        return (int)reader[0];
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the first column of the first row from the GetSenderName procedure; without a
        /// row it logs all four arguments and returns an empty string.
        /// </summary>
        public string GetSenderName(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId)
        {
            using (IDbCommand cmd = Statics.GetCommand("GetSenderName", this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                DbParameter para = Database.GetDbParameter("addressNumber", externalNumber, DBConnection.Connection);
                cmd.Parameters.Add(para);

                // Client id -1 means no client and is sent as NULL.
                if (clientId == -1)
                {
                    para = Database.GetDbParameter("clientId", DBNull.Value, DBConnection.Connection);
                    cmd.Parameters.Add(para);
                }
                else
                {
                    para = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                    cmd.Parameters.Add(para);
                }

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        return (string)reader[0];
                    }
                }
            }

            _log.Error(string.Format("No Result for GetSenderName(ExternalNumber={0}, ClientId={1}, DocumentInputType={2}, ProfileId={3})", externalNumber, clientId, documentInputType, profileId));
            return "";
        }

        /// <summary>
        /// Loads one entry by id, or null when it does not exist.
        /// </summary>
        public StatisticServiceQueue GetNextActiveStatisticServiceQueue(int queueId)
        {
            using (IDbCommand cmd = Statics.GetCommand("SELECT * FROM StatisticServiceQueue WHERE Id = @idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", queueId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        StatisticServiceQueue retVal = CreateFromReader(reader);
                        return retVal;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks the entry up through the GetNextActiveStatisticServiceQueue procedure with action
        /// name, client, action type and profile; the first row or null is returned.
        /// </summary>
        public StatisticServiceQueue GetNextActiveStatisticServiceQueue(string actionType, int clientId, int profileId, Status status, string actionName)
        {
            using (IDbCommand cmd = Statics.GetCommand("GetNextActiveStatisticServiceQueue", this.DBConnection))
            {
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter para = Database.GetDbParameter("actionNamex", actionName, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("clientIdx", clientId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("actionTypex", actionType, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("profileIdx", profileId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        StatisticServiceQueue retVal = CreateFromReader(reader);
                        return retVal;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns all document rows of one queue entry, read without locks.
        /// </summary>
        public List<StatisticServiceQueueDocument> GetServiceQueueDocuments(int serviceQueueId)
        {
            using (IDbCommand cmd = Statics.GetCommand("SELECT * FROM StatisticServiceQueueDocuments WITH (NOLOCK) WHERE StatisticQueueId = @idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", serviceQueueId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    return CreateStatisticServiceQueueDocuments(reader);
                }
            }
        }

        private List<StatisticServiceQueueDocument> CreateStatisticServiceQueueDocuments(
            IDataReader reader)
        {
            var retval = new List<StatisticServiceQueueDocument>();
            while (reader.Read())
            {
                StatisticServiceQueueDocument cur = CreateStatisticServiceQueueDocumentFromReader(reader);
                retval.Add(cur);
            }

            return retval;
        }

        /// <summary>
        /// Maps one document row; Status is parsed from its stored name.
        /// </summary>
        private StatisticServiceQueueDocument CreateStatisticServiceQueueDocumentFromReader(IDataReader reader)
        {
            var retval = new StatisticServiceQueueDocument();
            retval.Id = reader.GetFromReader<int>("Id");
            retval.ArchiveId = reader.GetFromReader<string>("ArchiveId");
            retval.Status = (Status)Enum.Parse(typeof(Status), reader.GetFromReader<string>("Status"));
            retval.StatisticQueueId = reader.GetFromReader<int>("StatisticQueueId");
            retval.Progress = reader.GetFromReader<int>("Progress");

            // A Progress of -1 is reported as 0.
            if (retval.Progress == -1)
                retval.Progress = 0;

            return retval;
        }

        /// <summary>
        /// Reads DoctypeId and SupplierId as plain ints; IsIgnored then compares these values with
        /// 0, with values below 1 and with positive ids.
        /// </summary>
        private IgnoredFieldsForStatistic CreateIgnoredFieldFromReader(IDataReader reader)
        {
            var retval = new IgnoredFieldsForStatistic();
            retval.DoctypeId = reader.GetFromReader<int>("DoctypeId");
            retval.SupplierId = reader.GetFromReader<int>("SupplierId");
            retval.FieldId = reader.GetFromReader<int>("FieldId");
            retval.Ignored = reader.GetFromReader<bool>("Ignored");
            return retval;
        }

        /// <summary>
        /// Writes all columns of a document row by id; Status is stored by ToString name, matching
        /// the Enum.Parse on read.
        /// </summary>
        public void UpdateStatisticServiceQueueDocument(StatisticServiceQueueDocument statisticServiceQueueDocument)
        {
            using (IDbCommand cmd = Statics.GetCommand("Update StatisticServiceQueueDocuments set StatisticQueueId = @statIdx, Status=@statusx,ArchiveId=@archiveIdx,Progress=@progressx where Id = @idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", statisticServiceQueueDocument.Id, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("statusx", statisticServiceQueueDocument.Status.ToString(), this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("archiveIdx", statisticServiceQueueDocument.ArchiveId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("statIdx", statisticServiceQueueDocument.StatisticQueueId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("progressx", statisticServiceQueueDocument.Progress, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Sets the CanProcessDark flag of one document; the parameter name cpdark is reused by the
        /// three setters below for different columns.
        /// </summary>
        public void SetCanProcessDark(string archiveId, bool canProcessDark)
        {
            if (archiveId == null) throw new ArgumentNullException("archiveId");
            using (IDbCommand cmd = Statics.GetCommand("Update Documents set CanProcessDark = @cpdark where Id = @idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", archiveId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("cpdark", canProcessDark, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        public void SetProcessedDark(string archiveId, bool processedDark)
        {
            if (archiveId == null) throw new ArgumentNullException("archiveId");
            using (IDbCommand cmd = Statics.GetCommand("Update Documents set ProcessedDark = @cpdark where Id = @idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", archiveId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("cpdark", processedDark, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        public void SetLastRecognizedForTrainingOn(string archiveId)
        {
            if (archiveId == null) throw new ArgumentNullException("archiveId");
            using (IDbCommand cmd = Statics.GetCommand("Update Documents set LastRecognizedForTrainingOn = @cpdark where Id = @idx", this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("idx", archiveId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                // The timestamp is local time from DateTime.Now.
                para = Database.GetDbParameter("cpdark", DateTime.Now, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        /// <summary>
        /// Counts documents of the supplier or of any supplier whose parent group is
        /// parentSenderGroupId, at NextStep 4 or 5 with status 1, 4 or 7. COUNT DISTINCT keeps a
        /// document from counting twice through the join.
        /// </summary>
        private int GetFileCountNotExported(int supplierId, int parentSenderGroupId)
        {
            string sSql = "SELECT COUNT (DISTINCT d.Id) FROM Documents d WITH (NOLOCK) JOIN suppliers s WITH (NOLOCK) ON s.Id = d.Supplierid " +
                "WHERE (s.ParentSenderGroupId = @parentsenderGroupId OR s.Id = @supplierId) AND d.NextStep IN (4, 5) AND d.Status IN (1,4,7)";

            using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("parentSenderGroupId", parentSenderGroupId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var val = (int)reader[0];
                        return val;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same supplier scope as the not-exported count, but with no step or status filter.
        /// </summary>
        private int GetFileCountInSystem(int supplierId, int parentSenderGroupId)
        {
            string sSql = "SELECT COUNT (DISTINCT d.Id) FROM Documents d WITH (NOLOCK) JOIN suppliers s WITH (NOLOCK) ON s.Id = d.Supplierid " +
                "WHERE (s.ParentSenderGroupId = @parentsenderGroupId OR s.Id = @supplierId) ";

            using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
            {
                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("parentSenderGroupId", parentSenderGroupId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var val = (int)reader[0];
                        return val;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Selects the oldest documents waiting at NextStep 5 for the supplier or its parent group
        /// and wraps them as FileLoadFile entries tagged with clientId.
        /// </summary>
        public List<FileLoadFile> GetFilesToTrain(int supplierId, int parentSenderGroupId, int maxCount, bool loadProcessedDark, int clientId)
        {
            var docIds = new List<FileLoadFile>();

            // A non-positive limit is logged and replaced by 20, so TOP (@doccount) never receives
            // 0 or a negative number.
            if (maxCount <= 0)
            {
                _log.Warn(string.Format("GetFilesToTrain(maxCount={0})", maxCount));
                maxCount = 20;
            }

            // Dark-processed documents are excluded unless loadProcessedDark is true; rows arrive
            // oldest first.
            string sSql = "SELECT TOP (@doccount) d.Id, d.CreationTime FROM Documents d WITH (NOLOCK) JOIN suppliers s WITH (NOLOCK) ON s.Id = d.Supplierid " +
                "WHERE (s.ParentSenderGroupId = @parentsenderGroupId OR s.Id = @supplierId) AND NextStep = 5 AND d.Status IN (1,4,7) AND (ProcessedDark <> 1 OR ProcessedDark is null OR @loadProcessedDark <> 0) ORDER BY d.CreationTime";
            
            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
            {
                // The timeout is raised to 300 seconds for this query.
                cmd.CommandTimeout = 300;
                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("parentsenderGroupId", parentSenderGroupId,
                                                              this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("doccount", maxCount, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("loadProcessedDark", loadProcessedDark, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        string archiveId = reader[0].ToString();
                        DateTime creationTime = (DateTime)reader[1];
                        var loadFile = new FileLoadFile(archiveId, creationTime, clientId);

                        docIds.Add(loadFile);
                    }
                }
            }
            // Sorting again and trimming to maxCount keeps the result oldest first and bounded in
            // memory as well.
            docIds = docIds.OrderBy(c => c.CreationTime).ToList();

            if (docIds.Count > maxCount)
            {
                _log.Warn(string.Format("Limit Documents for Training from {0} to {1}", docIds.Count, maxCount));
                return docIds.Take(maxCount).ToList();
            }

            return docIds;
        }

        /// <summary>
        /// -1 means unspecified. Rules are tried from most to least specific: supplier and doctype,
        /// supplier only, doctype only, global; the first rule found decides, and no rule means not
        /// ignored. Example: supplier 12 and doctype 5 with only a global Ignored = 1 rule return
        /// true after three misses.
        /// </summary>
        public bool IgnoringFieldEnabled(int fieldId, int supplierId, int doctypeId)
        {
            bool? retval;

            if (supplierId != -1 && doctypeId != -1)
            {
                retval = IgnoringFieldEnabledExact(fieldId, supplierId, doctypeId);
                if (retval.HasValue)
                    return retval.Value;
            }

            if (supplierId != -1)
            {
                retval = IgnoringFieldEnabledExact(fieldId, supplierId, -1);
                if (retval.HasValue)
                    return retval.Value;
            }

            if (doctypeId != -1)
            {
                retval = IgnoringFieldEnabledExact(fieldId, -1, doctypeId);
                if (retval.HasValue) 
                    return retval.Value;
            }
            retval = IgnoringFieldEnabledExact(fieldId, -1, -1);
            if (retval.HasValue)
                return retval.Value;
            return false;
        }

        /// <summary>
        /// Looks for a rule with exactly these keys, where a supplier or doctype of 0 or below
        /// matches NULL. Returns null when no rule exists, because ExecuteScalar returns null for
        /// an empty result.
        /// </summary>
        public bool? IgnoringFieldEnabledExact(int fieldId, int supplierId, int doctypeId)
        {
            // The field id must be positive; the keys for supplier and doctype may be -1.
            if (fieldId <= 0) throw new ArgumentOutOfRangeException("fieldId");
            string sSql = "SELECT TOP 1 Ignored FROM IgnoredFieldsForStatistic WITH (NOLOCK) WHERE FieldId=@fieldIdx ";

            if (doctypeId > 0)
            {
                sSql += " AND DoctypeId = @doctypeIdx";
            }
            else
            {
                sSql += " AND DoctypeId is null";
            }
            if (supplierId > 0)
            {
                sSql += " AND SupplierId = @supplierIdx";
            }
            else
            {
                sSql += " AND SupplierId IS NULL";
            }

            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                cmd.CommandTimeout = 300;
                DbParameter para = Database.GetDbParameter("fieldIdx", fieldId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                if (doctypeId > 0)
                {
                    para = Database.GetDbParameter("doctypeIdx", doctypeId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);
                }

                if (supplierId > 0)
                {
                    para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);
                }

                var retVal = (bool?)cmd.ExecuteScalarWithRetry();

                return retVal;
            }
        }

        /// <summary>
        /// Hands the move to the MoveDocumentsToRecognition procedure; setNewPrio is always sent as
        /// true and the timeout is 300 seconds.
        /// </summary>
        public void MoveDocumentsToRecognition(MoveDocumentsToRecognitionConfig config)
        {
            try
            {
                using (var cmd = Statics.GetCommand("MoveDocumentsToRecognition", this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    cmd.CommandType = CommandType.StoredProcedure;

                    DbParameter para = Database.GetDbParameter("stepRecognition", config.RecognitionStep, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("stepCompletion", config.CompletionStep, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("parentsenderGroupId", config.ParentSenderGroupId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("supplierId", config.SupplierId, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("setNewPrio", true, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("moveEmptySenders", config.MoveEmptySendersToo, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Makes sure a history row exists, inserting one with FileCount 0, then increments; the
        /// first call for a new sender therefore leaves FileCount at 1.
        /// </summary>
        public void IncreaseFileCountHistory(string externalNumber, int clientId, AddressType addressType,
                                             Profile profile, Supplier supplier)
        {
            if (supplier == null) throw new ArgumentNullException("supplier");
            if (supplier.Id < 1) throw new ArgumentException("supplier.Id ");
            // profile is dereferenced here, so it must not be null.
            FileCountHistory temp = GetFileCountHistory(externalNumber, clientId, addressType, profile.Id);
            if (temp == null)
            {
                string sSql =
                    "INSERT INTO [FileCountHistory]([ExternalNumber],[ProfileId],[ClientId],[FileCount],[AddressType],[SupplierId])" +
                    "VALUES(@addressNumber,@profileIdx,@clientId,0,@addressType,@supplierId)";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                try
                {
                    using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection))
                    {
                        cmd.CommandTimeout = 300;
                        DbParameter para = Database.GetDbParameter("addressNumber", externalNumber,
                                                                      this.DBConnection.Connection);

                        cmd.Parameters.Add(para);

                        para = Database.GetDbParameter("profileIdx", profile.Id, this.DBConnection.Connection);
                        cmd.Parameters.Add(para);

                        para = Database.GetDbParameter("clientId", clientId, this.DBConnection.Connection);
                        cmd.Parameters.Add(para);

                        para = Database.GetDbParameter("addressType", addressType.ToString(),
                                                                      this.DBConnection.Connection);
                        cmd.Parameters.Add(para);

                        para = Database.GetDbParameter("supplierId", supplier.Id,
                                                                      this.DBConnection.Connection);
                        cmd.Parameters.Add(para);

                        cmd.ExecuteNonQueryWithRetry();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }

            // The increment matches rows by supplier and profile only, so every history row of
            // that supplier and profile goes up by one, whatever its number, client or address
            // type.
            string updateStatus = "UPDATE FileCountHistory SET FileCount = FileCount +1 where SupplierId = @supplierId and ProfileId = @profileIdx";
            updateStatus = Database.AdjustSqlCommandForOracle(updateStatus, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(updateStatus, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    DbParameter para = Database.GetDbParameter("profileIdx", profile.Id,
                                                                  this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    para = Database.GetDbParameter("supplierId", supplier.Id, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the supplier's trained documents from a stored procedure, newest first, each
        /// tagged with clientId.
        /// </summary>
        public List<FileLoadFile> GetTrainedFiles(int supplierId, int clientId)
        {
            var docs = new List<FileLoadFile>();
            using (IDbCommand cmd = Statics.GetCommand("GetTrainedDocumentsForSupplierId", this.DBConnection))
            {
                cmd.CommandTimeout = 300;
                cmd.CommandType = CommandType.StoredProcedure;

                DbParameter para = Database.GetDbParameter("supplierId", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var loadFile = new FileLoadFile(reader[0].ToString(), (DateTime)reader[1], clientId);
                        docs.Add(loadFile);
                    }
                }
            }
            docs = docs.OrderByDescending(c => c.CreationTime).ToList();
            return docs;
        }

        /// <summary>
        /// True when the supplier row has IgnoreWarning = 1.
        /// </summary>
        public bool IgnoringSupplierEnabled(int supplierId)
        {
            string sSql = "SELECT Count(*) FROM Suppliers WITH (NOLOCK) WHERE Id = @supplierIdx and IgnoreWarning = 1";

            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                cmd.CommandTimeout = 300;
                DbParameter para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                var val = (int)cmd.ExecuteScalarWithRetry();

                return val > 0;
            }
        }

        /// <summary>
        /// Returns the stored status of a queue entry, or Status.None when the entry does not
        /// exist.
        /// </summary>
        public Status GetStatusForStatisticServiceQueue(int queueId)
        {
            using (IDbCommand cmd = Statics.GetCommand("SELECT Status FROM StatisticServiceQueue WHERE Id = @queueIdx", this.DBConnection.Connection))
            {
                cmd.CommandTimeout = 300;

                DbParameter para = Database.GetDbParameter("queueIdx", queueId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var status = (Status)Enum.Parse(typeof(Status), reader.GetFromReader<string>("Status"));

                        return status;
                    }
                }
            }
            return Status.None;
        }

        /// <summary>
        /// Returns one less than the smallest Prio2 among unlocked status-1 documents at NextStep 4
        /// or 5: a minimum of 40 gives 39. No such document, which makes MIN return NULL, or any
        /// error gives the default 100.
        /// </summary>
        public int GetNewPriority()
        {
            var defaultPrio = 100;

            try
            {
                int step = 4;
                int stepForNextStep = 5;
                string sSql =
                    string.Format("SELECT MIN(Prio2)-1 FROM documents WITH (NOLOCK) WHERE (NextStep = {0} OR NextStep = {1}) AND Status = 1 AND LOCK = 0",
                                  stepForNextStep, step);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    object val = cmd.ExecuteScalarWithRetry();

                    if (val == null || val is DBNull)
                    {
                        return defaultPrio;
                    }

                    var retVal = (int)val;
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                _log.WarnFormat("GetNewPriority({0})", ex.Message);
                return defaultPrio;
            }
        }

        /// <summary>
        /// Two table-locked updates on unlocked status-1 documents of the client at the completion
        /// step: documents with this sender number get newPrio - 2, documents without a sender
        /// number get newPrio - 1. With newPrio 39 they become 37 and 38.
        /// </summary>
        public void ChangePriority(int stepCompletion, int stepRecognition, string supplierNumber, int clientId, int profileId,
                                    int senderFieldId, int newPrio)
        {
            try
            {
                // TABLOCKX takes an exclusive table lock for each update, so other readers and
                // writers of Documents wait until it finishes.
                string sSql =
                    "update Documents with (TABLOCKX) SET Prio2 = @priox where NextStep = @stepComplx and Lock = 0 and Status = 1 and ClientId = @clientIdx and SenderNumber = @senderNumberx;";


                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    AddParams(stepCompletion, supplierNumber, clientId, profileId, senderFieldId, newPrio - 2, cmd);
                    cmd.ExecuteNonQueryWithRetry();
                }

                sSql =
                    "update Documents with (TABLOCKX) SET Prio2 = @priox where NextStep = @stepComplx and Lock = 0 and Status = 1 and ClientId = @clientIdx and (SenderNumber is null or SenderNumber = '');";


                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    AddParams(stepCompletion, supplierNumber, clientId, profileId, senderFieldId, newPrio - 1, cmd);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Both updates bind their values through here, so the only difference between them is the
        /// priority value passed in.
        /// </summary>
        private void AddParams(int stepCompletion, string supplierNumber,
                               int clientId, int profileId, int senderFieldId, int newPrio, IDbCommand cmd)
        {
            DbParameter para = Database.GetDbParameter("priox", newPrio, this.DBConnection.Connection);
            cmd.Parameters.Add(para);

            para = Database.GetDbParameter("stepComplx", stepCompletion, this.DBConnection.Connection);
            cmd.Parameters.Add(para);

            para = Database.GetDbParameter("fieldIdx", senderFieldId, this.DBConnection.Connection);
            cmd.Parameters.Add(para);

            para = Database.GetDbParameter("profileIdx", profileId, this.DBConnection.Connection);
            cmd.Parameters.Add(para);

            para = Database.GetDbParameter("senderNumberx", supplierNumber, this.DBConnection.Connection);
            cmd.Parameters.Add(para);

            para = Database.GetDbParameter("profileId", profileId, this.DBConnection.Connection);
            cmd.Parameters.Add(para);

            para = Database.GetDbParameter("clientIdx", clientId, this.DBConnection.Connection);
            cmd.Parameters.Add(para);
        }

        /// <summary>
        /// Yields one (sender number, client id) tuple per matching document row without DISTINCT,
        /// so a sender with 5 documents appears 5 times. Rows that fail conversion are logged and
        /// skipped.
        /// </summary>
        public List<Tuple<string, int>> GetSuppliersWorkingInRecognition()
        {
            var retVal = new List<Tuple<string, int>>();


            try
            {
                string sSql =
                    "SELECT Sendernumber, ClientId FROM Documents WITH (NOLOCK) WHERE (SenderNumber <> '' AND SenderNumber IS NOT NULL) AND NextStep <= 4 AND Lock = 0 AND Status IN (1,4) AND ClientId IS NOT NULL;";
                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                var clientId = (int)reader[1];
                                var supplier = reader[0].ToString();

                                var tuple = new Tuple<string, int>(supplier, clientId);

                                retVal.Add(tuple);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return retVal;
        }

        #region "Supplier Monitoring"

        /// <summary>
        /// Returns supplier, change time and client of monitor rows with a sender number that
        /// changed strictly after lastCheck.
        /// </summary>
        public List<Tuple<int, DateTime, int>> GetChangedSupplier(DateTime lastCheck)
        {
            var retVal = new List<Tuple<int, DateTime, int>>();

            try
            {
                string sSql =
                    "SELECT SupplierId, LastChangeOn, ClientId FROM TrainingMonitorStatistics WITH (NOLOCK) WHERE (Number <> '' and Number is not null) and LastChangeOn > @lastCheck;";
                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);

                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;

                    DbParameter param = Database.GetDbParameter("lastCheck", lastCheck, this.DBConnection.Connection);
                    cmd.Parameters.Add(param);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                object objSupplierId = reader[0];
                                object objLastCheckOn = reader[1];
                                object objClientId = reader[2];

                                // A NULL client id is reported as 0.
                                if (objClientId == DBNull.Value)
                                {
                                    objClientId = Client.NonClientId;
                                    objClientId = 0;
                                }

                                var clientId = (int)objClientId;

                                var tuple = new Tuple<int, DateTime, int>((int)objSupplierId, (DateTime)objLastCheckOn, clientId);

                                retVal.Add(tuple);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                throw;
            }
            return retVal;
        }

        /// <summary>
        /// Counts entries whose ActionName equals the supplier number for this client and profile
        /// and whose status is anything other than Done, None or Aborted.
        /// </summary>
        public bool HasServiceQueueEntry(Supplier supplier, Profile profile, int clientId)
        {
            string sSql = "SELECT COUNT(*) FROM StatisticServiceQueue WITH (NOLOCK) where ActionName = @numberx and Status not in ('Done', 'None', 'Aborted') and ClientId = @clientidx and ProfileId = @profileidx";

            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("clientidx", clientId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("numberx", supplier.CustomerSupplierNumber, this.DBConnection.Connection);

                cmd.Parameters.Add(para);

                para = Database.GetDbParameter("profileidx", profile.Id, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                var val = (int)cmd.ExecuteScalarWithRetry();

                return val > 0;
            }
        }

        /// <summary>
        /// Erstellt ein DataTable mit Sender/Mandant Infos die im letzten Zeiteabschnitt verarbeitet wurden
        /// </summary>
        /// <param name="clientIds">Hier k√∂nnen eine oder mehrere Mandant(en) hinzugef√ºgt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetDarkProcessingQuote(List<int> clientIds, DateTime checkDocumentsSince)
        {
            try
            {
                // Client ids are integers joined into the IN list; an empty list drops the filter
                // and covers all clients.
                string filterClients = clientIds.Count > 0 ? "AND ClientId IN (" + string.Join(",", clientIds) + ") " : string.Empty;
                string sSql =
                   "SELECT c.ExternalNumber as Mandant, [SenderNumber], COUNT(CAST([ProcessedDark] AS decimal)) AS 'Dunkelgeschaltet', COUNT(*) AS 'Gesamt Dokumente', (COUNT(CAST([ProcessedDark] AS decimal)) / CAST(COUNT(*) as decimal)) * 100.0 as 'Dunkelschaltungsquote', Min(CreationTime) AS 'Erstes Dokument', Max(CreationTime) AS 'Letztes Dokument', Max(d.LastChangeOn) AS 'Letzte Änderung' " +
                   "FROM [Documents] d WITH (NOLOCK) " +
                   "INNER JOIN Clients c WITH (NOLOCK) ON d.ClientId = c.Id " +
                   "WHERE d.NextStep = 7 AND d.LastChangeOn > @startingDate " + filterClients +
                   "GROUP BY c.ExternalNumber, SenderNumber " +
                   "ORDER BY 'Gesamt Dokumente' DESC";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    DbParameter parameter = Database.GetDbParameter("startingDate", checkDocumentsSince, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // DataTable.Load takes its columns from the reader, so the SQL aliases
                        // become the column names seen by callers.
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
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
        /// Gibt eine Tabelle mit Sender, AnzValidationgeführte Felder (Anz. RecognitionResults), Archiv-ID und Validierungszeitpunkt heraus
        /// </summary>
        /// <param name="externalClientNumbers">Mandanten Nr.</param>
        /// <param name="checkDocumentsSince">Start Datum von der Abfrage der DB</param>
        /// <returns>DataTable: AddressNumber, [AnzValidationgeführte Felder], ArchiveId, LastChangeOn</returns>
        public DataTable GetFieldStatisticOverviewPerDocument(List<string> externalClientNumbers, DateTime checkDocumentsSince)
        {
            try
            {
                // Client numbers are strings and are quoted through JoinEscaped; an empty list
                // drops the filter.
                string filterClients = externalClientNumbers.Count > 0 ? "AND ClientNumber IN ('" + JoinEscaped(externalClientNumbers) + "') " : string.Empty;

                string sSql =
                   "SELECT * "+
                   "FROM V_FieldStatisticsByFileWithoutIgnoredValues WITH (NOLOCK) " +
                   "WHERE DocumentCreatedOn > @startingDate " + filterClients +
                   "ORDER BY DocumentCreatedOn DESC ";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    DbParameter parameter = Database.GetDbParameter("startingDate", checkDocumentsSince, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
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
        /// Gibt den Eintrag von StatisticServiceQueue eines bestimmten Supplier aus
        /// wird als Hilfsmittel für die Statistiküberprüfung genuzt
        /// </summary>
        /// <param name="supplierId">Supplier Id</param>
        /// <returns>StatisticServiceQueue for the Supplier</returns>
        public StatisticServiceQueue GetStatisticServiceQueueForSupplier(int supplierId)
        {
            try
            {
                // ActionName is compared with the supplier id as text. With several rows the last
                // one read is returned; with none, null.
                StatisticServiceQueue retVal = null;

                using (var cmd = Statics.GetCommand("SELECT * FROM StatisticServiceQueue WITH (NOLOCK) WHERE ActionName=@actionName", this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    var param = Database.GetDbParameter("actionName", supplierId.ToString(), this.DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            retVal = CreateFromReader(reader);
                        }
                    }
                }

                return retVal;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Erstellt ein DataTable mit Details zur Dunkelschatung von Sender/Mandant Infos die im letzten Zeiteabschnitt verarbeitet wurden
        /// </summary>
        /// <param name="clientIds">Hier können eine oder mehrere Mandant(en) hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetDocumentDarkProcessingInfo(List<int> clientIds, DateTime checkDocumentsSince)
        {
            try
            {
                // Lists each exported document with client, sender, barcode and dark flag; a NULL
                // ProcessedDark is reported as 0.
                string filterClients = clientIds.Count > 0 ? "AND ClientId IN (" + string.Join(",", clientIds) + ") " : string.Empty;
                string sSql =
                    "SELECT c.ExternalNumber as 'Mandant', d.[SenderNumber] as 'Sender', d.[Id] AS 'ArchiveId', d.[Barcode], d.CreationTime AS 'Eingang', d.LastChangeOn AS 'Letzte Anpassung', CONVERT(INT, ISNULL([ProcessedDark],0)) AS 'Dunkelgeschaltet' " +
                    "FROM [Documents] d WITH (NOLOCK)" +
                    "INNER JOIN Clients c ON d.ClientId = c.Id " +
                    "WHERE d.NextStep = 7 AND d.LastChangeOn > @startingDate " + filterClients +
                    "ORDER BY 'Mandant', 'Sender' DESC ";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    DbParameter parameter = Database.GetDbParameter("startingDate", checkDocumentsSince, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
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
        /// Holt die Exportquellen aller exportierten Dokumente seit dem angegebenen Datum
        /// </summary>
        /// <param name="clientIds">Hier können keine, eine oder mehrere Mandant(en) hinzugefügt werden</param>
        /// <returns>DataTable: DocumentExportSource, Dokumente, Quote</returns>
        public DataTable GetExportSourcesByDate(List<int> clientIds, DateTime documentsSinceDate)
        {
            try
            {
                // Each export source's share is its count over the total count times 100: 50 of
                // 200 gives 25.0. The UNION adds a 'Total' row with 100.0, and ORDER BY Count(*)
                // sorts by count ascending.
                string filterClients = clientIds.Count > 0 ? "AND ClientId IN (" + string.Join(",", clientIds) + ") " : string.Empty;

                string sSql =
                   "SELECT DocumentExportSource , Count(*) As Dokumente, COUNT(*) * 100.0 / (SELECT Count(*) FROM Documents WHERE CreationTime >= @maxDate AND Status = 5) as Quote " +
                    "FROM Documents WITH (NOLOCK) " +
                    "WHERE CreationTime >= @maxDate AND Status = 5 " + filterClients +
                    "GROUP BY DocumentExportSource " +
                    "UNION " +
                    "SELECT 'Total', Count(*) As Dokumente, 100.0 as Quote " +
                    "FROM Documents WITH (NOLOCK) " +
                    "WHERE CreationTime >= @maxDate AND Status = 5 " + filterClients +
                    "ORDER BY Count(*)";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    DbParameter para = Database.GetDbParameter("maxDate", documentsSinceDate, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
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
        /// Holt alle trainierte Fingerprints f√ºr die Gesamtheit der Mandant
        /// </summary>
        /// <param name="clientIds">Leer lassen, eine oder mehrere Mandant(en) angeben</param>
        /// <returns>DataTable: Mandant, Name, Absender, Absenderregeln</returns>
        public DataTable GetNumberOfTrainedFingerprintRulesForClients(List<int> clientIds)
        {
            // sSql is declared outside the try so the catch can log the statement text.
            string sSql = null;
            try
            {
                string filterClients = "";

                // A null or empty list means no client filter.
                if (clientIds != null)
                  filterClients = clientIds.Count > 0 ? "WHERE dbo.Clients.Id IN (" + string.Join(",", clientIds) + ") " : string.Empty;

                // The first part counts rule rows per client and address mapping, the second part
                // per sender group with empty client columns.
                sSql = "SELECT " +
                    "    dbo.Clients.ExternalNumber AS Mandant, " +
                    "    dbo.Clients.Name, " +
                    "    dbo.AddressMappings.ExternalNumber AS Absender, " +
                    "    COUNT(*) as Absenderregeln " +
                    "FROM " +
                    "    dbo.Clients " +
                    " INNER JOIN dbo.AddressMappings ON dbo.Clients.Id = dbo.AddressMappings.ClientId " +
                    "INNER JOIN dbo.Suppliers ON dbo.AddressMappings.SupplierId = dbo.Suppliers.Id " +
                    "INNER JOIN dbo.VariantFingerprints vf ON dbo.Suppliers.Id = vf.SupplierId " +
                    "INNER JOIN Fingerprints f ON f.Id = vf.FingerprintId " +
                    "INNER JOIN SupplierFingerprints sf ON sf.FingerprintId = f.Id " +
                    filterClients +
                    "GROUP BY " +
                    "    dbo.Clients.ExternalNumber, " +
                    "    dbo.Clients.Name, " +
                    "    dbo.AddressMappings.ExternalNumber, " +
                    "    sf.Active " +
                    "UNION " +
                    "SELECT " +
                    "    '' AS Mandant, " +
                    "    '' AS Name, " +
                    "  s.Name AS Absender, " +
                    "  COUNT(*) as Absenderregeln " +
                    "  FROM dbo.Suppliers s " +
                    "  INNER JOIN dbo.VariantFingerprints vf ON s.Id = vf.SupplierId " +
                    "  INNER JOIN Fingerprints f ON f.Id = vf.FingerprintId " +
                    "  INNER JOIN SupplierFingerprints sf ON sf.FingerprintId = f.Id " +
                    "  WHERE s.IsSenderGroup = 1 " +
                    "GROUP BY s.Name, sf.Active " +
                    "ORDER BY " +
                    "    dbo.Clients.ExternalNumber, " +
                    "    COUNT(*) DESC, " +
                    "    dbo.AddressMappings.ExternalNumber ";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        public DataTable GetTrainingOverview(List<int> clientIds)
        {
            try
            {
                // Training monitor rows for top-level suppliers that are not groups, plus one row
                // per sender group with empty number columns.
                string filterClients = clientIds.Count > 0 ? "WHERE c.Id IN (" + string.Join(",", clientIds) + ") " : string.Empty;
                string sSql =
                    "SELECT c.ExternalNumber AS Mandantennummer, " +
                    " c.Name AS Mandantenname,  " +
                    " tms.Number AS Absendernummer, " +
                    " tms.Name AS Absendername, " +
                    " tms.AddressPercent AS 'Quote Absender', " +
                    " tms.RecognitionPercent AS Gesamtquote, " +
                    " tms.TresholdWarning AS Trainingshinweis, " +
                    " tms.FileCountInHistory AS Exportiert, " +
                    " tms.FileCountEarlyTraining AS Offen, " +
                    " tms.CountDarkprocessing AS Volldurchläufe, " +
                    " tms.IgnoreSupplierWarning AS Ignorieren, " +
                    " tms.Comment AS Kommentar " +
                    " FROM TrainingMonitorStatistics tms " +
                    " WITH (NOLOCK) " +
                    " INNER JOIN dbo.Suppliers s " +
                    " WITH (NOLOCK) ON s.Id = tms.SupplierId AND s.ParentSendergroupId IS NULL AND s.IsSenderGroup <> 1 " +
                    " LEFT JOIN dbo.Clients c " +
                    " WITH (NOLOCK) ON c.Id = tms.ClientId " + filterClients;

                sSql += " UNION " +
                    " SELECT '' AS Mandantennummer, " +
                    " '' AS Mandantenname,  " +
                    " '' AS Absendernummer, " +
                    " tms.Name AS Absendername, " +
                    " tms.AddressPercent AS 'Quote Absender', " +
                    " tms.RecognitionPercent AS Gesamtquote, " +
                    " tms.TresholdWarning AS Trainingshinweis, " +
                    " tms.FileCountInHistory AS Exportiert, " +
                    " tms.FileCountEarlyTraining AS Offen, " +
                    " tms.CountDarkprocessing AS Volldurchläufe, " +
                    " tms.IgnoreSupplierWarning AS Ignorieren, " +
                    " tms.Comment AS Kommentar " +
                    " FROM TrainingMonitorStatistics tms WITH (NOLOCK) " +
                    " INNER JOIN dbo.Suppliers s " +
                    " WITH (NOLOCK) ON s.Id = tms.SupplierId " +
                    " AND s.IsSenderGroup = 1 ";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);

                        return retVal;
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
        /// Liefert die Anzahl der trainierten Feld-Regeln eines Senders
        /// </summary>
        /// <param name="supplierId">Sender</param>
        /// <returns>Anzahl Regeln</returns>
        public int GetNumberOfTrainedFieldsRules(int supplierId)
        {
            // Counts rule rows of one supplier through its fingerprints and field rules.
            string sSql = "SELECT COUNT(*) AS 'Regeln' " +
                            "FROM dbo.Suppliers s WITH (NOLOCK) "+
                            "INNER JOIN dbo.VariantFingerprints vf ON s.Id = vf.SupplierId "+
                            "INNER JOIN Fingerprints f " +
                            "WITH (NOLOCK) ON f.Id = vf.FingerprintId "+
                            "LEFT JOIN dbo.Fieldtable_Supplier " +
                            "WITH (NOLOCK) ON dbo.Fieldtable_Supplier.FingerprintId = f.Id " +
                            "WHERE s.Id = @supplierIdx";

            try
            {
                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    var paSupplier = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                    cmd.Parameters.Add(paSupplier);
                    var numberOfRules = cmd.ExecuteScalarWithRetry();

                    // NULL or no value is reported as 0.
                    if ((numberOfRules != null) && (numberOfRules.GetType() != typeof(DBNull)))
                    {
                        return Convert.ToInt32(numberOfRules);
                    }

                    return 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        /// <summary>
        /// Holt alle in den letzen X Tagen verbuchte Dokumenten pro Kunde/Sender-Gruppe
        /// </summary>
        /// <returns>DataTable: Kunde, Absender, Feldname, AnzFelder</returns>
        public DataTable GetDocumentsPerClient(DateTime documentsSinceDate)
        {
            // Counts trained field rules per client, sender and field name, plus per sender group;
            // each part is limited to 10000 rows.
            string sSql = null;
            try
            {
                sSql =
                    "SELECT TOP 10000 " +
                    "    dbo.Clients.ExternalNumber AS Mandant, " +
                    "    dbo.Clients.Name, " +
                    "    dbo.AddressMappings.ExternalNumber AS Absender," +
                    "    dbo.Fields.Fieldname, " +
                    "    COUNT(*) AS 'Regeln' " +
                    "FROM " +
                    "    dbo.Clients " +
                    "WITH (NOLOCK) " +
                    " INNER JOIN dbo.AddressMappings " +
                    "WITH (NOLOCK) ON dbo.Clients.Id = dbo.AddressMappings.ClientId " +
                    "LEFT JOIN dbo.Suppliers " +
                    "WITH (NOLOCK) ON dbo.AddressMappings.SupplierId = dbo.Suppliers.Id " +
                    "INNER JOIN dbo.VariantFingerprints vf " +
                    "WITH (NOLOCK) ON dbo.Suppliers.Id = vf.SupplierId " +
                    "INNER JOIN Fingerprints f " +
                    "WITH (NOLOCK) ON f.Id = vf.FingerprintId " +
                    "LEFT JOIN dbo.Fieldtable_Supplier " +
                    "WITH (NOLOCK) ON dbo.Fieldtable_Supplier.FingerprintId = f.Id " +
                    "INNER JOIN dbo.Fields " +
                    "WITH (NOLOCK) ON dbo.Fieldtable_Supplier.FieldId = dbo.Fields.Id " +
                    "GROUP BY " +
                    "    dbo.Clients.ExternalNumber, " +
                    "    dbo.Clients.Name, " +
                    "    dbo.AddressMappings.ExternalNumber, " +
                    "    dbo.Fields.Fieldname " +
                    "UNION " +
                    "SELECT TOP 10000 " +
                    "'' AS Mandant, " +
                    " '' as Name," +
                    " s.Name AS Absender, " +
                    " dbo.Fields.Fieldname, " +
                    " COUNT(*) AS 'Regeln' " +
                    "FROM dbo.Suppliers s " +
                    "WITH (NOLOCK) " +
                    "INNER JOIN dbo.VariantFingerprints vf " +
                    "WITH (NOLOCK) ON s.Id = vf.SupplierId " +
                    "INNER JOIN Fingerprints f " +
                    "WITH (NOLOCK) ON f.Id = vf.FingerprintId " +
                    "LEFT JOIN dbo.Fieldtable_Supplier " +
                    "WITH (NOLOCK) ON dbo.Fieldtable_Supplier.FingerprintId = f.Id " +
                    "INNER JOIN dbo.Fields " +
                    "WITH (NOLOCK) ON dbo.Fieldtable_Supplier.FieldId = dbo.Fields.Id " +
                    "WHERE s.IsSenderGroup = 1 " +
                    "GROUP BY s.Name, " +
                    " dbo.Fields.Fieldname " +
                    "ORDER BY " +
                    " Mandant, Absender, COUNT(*) DESC";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    cmd.CommandTimeout = 300;
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        /// <summary>
        /// Holt die Sender mit ihren Dokumentanzahlen, sortiert nach Gesamtanzahl
        /// </summary>
        /// <param name="senderAreGlobal">Sender sind mandantenübergreifend</param>
        /// <param name="cleanupDays">Anzahl Tage für die Spalte LetzteXTage</param>
        /// <returns>DataTable: 
        /// Mandant, 
        /// Absender, 
        /// Dokumentmonitor,
        /// Exportiert, 
        /// LetzteXTage, 
        /// Gesamtanzahl</returns>
        public DataTable GetTopSendersPerClient(bool senderAreGlobal, int cleanupDays)
        {
            string sSql = null;
            try
            {
                // cleanupDays is capped at 365, so a request for 400 days looks back one year.
                if (cleanupDays > 365)
                {
                    cleanupDays = 365;
                }

                string cleanupdaysWaitTime = String.Format("Letzte{0}Tage", cleanupDays);
                // The column alias always ends up as LetzteXTage.
                cleanupdaysWaitTime = "LetzteXTage";

                // Global senders are grouped without a client; otherwise each supplier row is
                // reported with its client number.
                if (senderAreGlobal)
                {
                    sSql = "SELECT x.Mandant, x.Absender, SUM(x.Dokumentmonitor) as Dokumentmonitor, SUM(x.Exportiert) as Exportiert, SUM(x.LetzteXTage) as " + cleanupdaysWaitTime
                           + ", SUM((x.Dokumentmonitor+x.Exportiert)) as Gesamtanzahl FROM ( SELECT TOP 100 PERCENT '' as Mandant, s.CustomerSupplierNumber as Absender, "
                           + "(SELECT COUNT(*) FROM Documents d  WITH (NOLOCK) WHERE d.SupplierId = s.Id AND Status = 1) as Dokumentmonitor "
                           + "      ,(SELECT COUNT(*) FROM Documents d  WITH (NOLOCK) WHERE d.SupplierId = s.Id     AND CreationTime >= @minCreationDate) AS LetzteXTage, ISNULL((SELECT SUM(FileCount) FROM FileCountHistory h  WITH (NOLOCK) WHERE h.SupplierId = s.Id),0) as Exportiert FROM Suppliers s  WITH (NOLOCK) ) x GROUP BY x.Mandant, x.Absender ORDER BY Gesamtanzahl DESC";
                }
                else
                {
                    sSql =
                   "SELECT x.Mandant  ,x.Absender  ,x.Dokumentmonitor  ,x.Exportiert  ,x.LetzteXTage as " + cleanupdaysWaitTime + " ,(x.Dokumentmonitor + x.Exportiert) AS Gesamtanzahl " +
                   "FROM (" +
                   "  SELECT TOP 100 PERCENT c.ExternalNumber AS Mandant" +
                   "   ,s.CustomerSupplierNumber AS Absender" +
                   "   ,(" +
                   "    SELECT COUNT(*)" +
                   "    FROM Documents d " +
                   " WITH (NOLOCK)                                              WHERE d.SupplierId = s.Id" +
                   "     AND STATUS = 1" +
                   "    ) AS Dokumentmonitor   " +
                   "   ,(" +
                   "    SELECT COUNT(*)" +
                   "    FROM Documents d " +
                   " WITH (NOLOCK) WHERE d.SupplierId = s.Id" +
                   "     AND CreationTime >= @minCreationDate) AS LetzteXTage" +
                   "   ,ISNULL((" +
                   "     SELECT SUM(FileCount)" +
                   "     FROM FileCountHistory h " +
                   "      WITH (NOLOCK) WHERE h.SupplierId = s.Id" +
                   "     )" +
                   "    , 0) AS Exportiert" +
                   "  FROM Suppliers s  " +
                   "WITH (NOLOCK)" +
                   "  JOIN Clients c  " +
                   "WITH (NOLOCK) ON s.ClientId = c.Id" +
                   "  ) x ORDER BY Gesamtanzahl DESC";
                }

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    // minCreationDate is today at midnight minus cleanupDays: 30 days asked on the
                    // 31st give the 1st at 00:00.
                    DateTime minCreationDate = DateTime.Today.AddDays((cleanupDays * -1));
                    DbParameter parameter = Database.GetDbParameter("minCreationDate", minCreationDate, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        // The executed SQL is logged on success as well.
                        _log.Info(sSql);
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        /// <summary>
        /// Holt alle Dokumente mit einem bestimmten Status von einem bestimmten Sender heraus
        /// </summary>
        /// <param name="supplierClientId"></param>
        /// <param name="supplierId"></param>
        /// <param name="documentStatus"></param>
        /// <returns></returns>
        public int GetDocumentsForSupplierByState(int supplierClientId, int supplierId, DocumentStatus[] documentStatus)
        {
            // Counts the supplier's documents in the given states; any failure returns 0 without
            // logging.
            int retVal = 0;
            try
            {
                var docStatus = "";
                // States are joined by their numeric values: [1, 4] becomes 1,4. An empty array
                // produces IN (), which the server rejects, so the catch returns 0.
                for (int aI = 0; aI < documentStatus.Length; aI++)
                {
                    docStatus += ((int) documentStatus[aI]).ToString();
                    if (aI < documentStatus.Length - 1)
                    {
                        docStatus += ",";
                    }
                }
                // All three values are integers written into the text.
                string sql = string.Format("SELECT COUNT(*) FROM Documents WITH (NOLOCK) " +
                                           String.Format("WHERE ClientId={0} AND SupplierId={1} AND Status IN ({2})",
                                                         supplierClientId, supplierId, docStatus));
                using (var cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    object val = cmd.ExecuteScalarWithRetry();

                    if (val == null || val is DBNull)
                    {
                        return 0;
                    }

                    retVal = (int)val;

                    return retVal;
                }
            }
            catch (Exception)
            {
                return retVal;
            }
        }

        /// <summary>
        /// Returns FileCount of the first history row for the client and sender number; a null
        /// number is bound as an empty string, and no row or any failure gives 0.
        /// </summary>
        public int GetFileCountHistory(int supplierClientId, string supplierCustomerSupplierNumber)
        {
            int retVal = 0;
            try
            {
                string sql = string.Format("SELECT FileCount FROM FileCountHistory WITH (NOLOCK) " +
                                           String.Format("WHERE ClientId ={0} AND ExternalNumber=@numberx",
                                                         supplierClientId));
                using (var cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("numberx", supplierCustomerSupplierNumber ?? string.Empty, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);

                    object val = cmd.ExecuteScalarWithRetry();

                    if (val == null || val is DBNull)
                    {
                        return 0;
                    }

                    retVal = (int) val;

                    return retVal;
                }
            }
            catch (Exception)
            {
                return retVal;
            }
        }

        /// <summary>
        /// Holt alle in den letzen X Tagen verbuchte Dokumenten, gruppiert pro Kunde
        /// </summary>
        /// <param name="documentsSinceDate"></param>
        /// <returns>DataTable: Kunde, Anzahl Dokumenten</returns>
        public DataTable GetDocumentCountPerClient(DateTime documentsSinceDate)
        {
            string sSql = null;
            try
            {
                // LEFT JOIN keeps documents without a matching client; they are grouped under a
                // NULL client number.
                sSql = "SELECT COUNT(*) as Dokumente, c.ExternalNumber\r\nFROM Documents doc WITH (NOLOCK)\r\nLEFT JOIN Clients c ON doc.ClientId = c.Id\r\nWHERE doc.LastChangeOn > @startingDate\r\nGROUP BY c.ExternalNumber\r\nORDER BY COUNT(*) DESC";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("startingDate", documentsSinceDate, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        /// <summary>
        /// Holt alle in den letzen X Tagen verbuchte Dokumenten, gruppiert pro Doctype
        /// </summary>
        /// <param name="documentsSinceDate"></param>
        /// <returns>DataTable: Kunde, Anzahl Dokumenten</returns>
        public DataTable GetDocumentPerDoctype(DateTime documentsSinceDate)
        {
            string sSql = null;
            try
            {
                // Counts documents changed after the date per doctype name; documents without a
                // matching doctype form a NULL group.
                sSql = "SELECT COUNT(*) as Dokumente, dt.Name\r\nFROM Documents doc\r\nLEFT JOIN Doctypes dt ON doc.DocType = dt.Id\r\nWHERE doc.LastChangeOn > @startingDate\r\nGROUP BY dt.Name\r\nORDER BY COUNT(*) DESC";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    DbParameter para = Database.GetDbParameter("startingDate", documentsSinceDate, this.DBConnection.Connection);
                    cmd.Parameters.Add(para);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        /// <summary>
        /// Holt alle trainierte Feld-Regeln f√ºr die Gesamtheit der Mandant
        /// </summary>
        /// <param name="clientIds">Leer lassen, eine oder mehrere Mandant(en) angeben</param>
        /// <returns>DataTable: 
        /// Mandantennummer, 
        /// Mandantenname, 
        /// AbsendernNummer, 
        /// Feldname, 
        /// Regeln</returns>
        public DataTable GetNumberOfTrainedRulesFields(List<int> clientIds)
        {
            string sSql = null;
            try
            {
                string filterClients = "";

                if (clientIds != null)
                {
                    // A null or empty list means no client filter.
                    filterClients = clientIds.Count > 0 ? "WHERE dbo.Clients.Id IN (" + string.Join(",", clientIds) + ") " : string.Empty;
                }

                // Counts field rules per client, sender, sender name and field name, plus per
                // sender group using the group's number.
                sSql = "SELECT TOP 100000 " +
                    "    dbo.Clients.ExternalNumber AS Mandant, " +
                    "    dbo.Clients.Name, " +
                    "    dbo.AddressMappings.ExternalNumber AS Absender, " +
                       "    dbo.Suppliers.Name  AS Absendername, " +
                    "    dbo.Fields.Fieldname, " +
                    "    COUNT(*) AS 'Regeln' " +
                    "FROM " +
                    "    dbo.Clients " +
                    "INNER JOIN dbo.AddressMappings ON dbo.Clients.Id = dbo.AddressMappings.ClientId " +
                    "LEFT JOIN dbo.Suppliers ON dbo.AddressMappings.SupplierId = dbo.Suppliers.Id " +
                    "INNER JOIN dbo.VariantFingerprints vf ON dbo.Suppliers.Id = vf.SupplierId " +
                    "INNER JOIN Fingerprints f ON f.Id = vf.FingerprintId " +
                    "LEFT JOIN dbo.Fieldtable_Supplier ON dbo.Fieldtable_Supplier.FingerprintId = f.Id " +
                    "INNER JOIN dbo.Fields ON dbo.Fieldtable_Supplier.FieldId = dbo.Fields.Id " +
                    filterClients +
                    "GROUP BY " +
                    "    dbo.Clients.ExternalNumber, " +
                    "    dbo.Clients.Name, " +
                    "    dbo.AddressMappings.ExternalNumber, " +
                    "    dbo.Suppliers.Name, " +
                    "    dbo.Fields.Fieldname " +
                    "UNION " +
                    "SELECT TOP 100000 " +
                    "'' AS Mandant, " +
                    " '' as Name," +
                    " s.CustomerSupplierNumber AS Absender, " +
                    " s.Name AS AbsenderName, " +
                    " dbo.Fields.Fieldname, " +
                    " COUNT(*) AS 'Regeln' " +
                    "FROM dbo.Suppliers s " +
                    "INNER JOIN dbo.VariantFingerprints vf ON s.Id = vf.SupplierId " +
                    "INNER JOIN Fingerprints f ON f.Id = vf.FingerprintId " +
                    "LEFT JOIN dbo.Fieldtable_Supplier ON dbo.Fieldtable_Supplier.FingerprintId = f.Id " +
                    "INNER JOIN dbo.Fields ON dbo.Fieldtable_Supplier.FieldId = dbo.Fields.Id " +
                    "WHERE s.IsSenderGroup = 1 " +
                    "GROUP BY s.Name, " +
                    " dbo.Fields.Fieldname, s.CustomerSupplierNumber " +
                    " ORDER BY " +
                    " Mandant, Absender, COUNT(*) DESC";

                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        /// <summary>
        /// Holt alle trainierte Tabellenregeln f?r die Mandanten
        /// </summary>
        /// <param name="clientIds">Leer lassen, eine oder mehrere Mandant(en) angeben</param>
        /// <returns>DataTable: 
        /// Mandantennummer, 
        /// Mandantenname, 
        /// AbsendernNummer,
        /// Tabellenname, 
        /// Regeln</returns>
        public DataTable GetNumberOfTrainedTableRules(List<int> clientIds)
        {
            string sSql = null;
            try
            {
                string filterClients = "";

                if (clientIds != null)
                {
                    // A null or empty list means no client filter.
                    filterClients = clientIds.Count > 0 ? "WHERE dbo.Clients.Id IN (" + string.Join(",", clientIds) + ") " : string.Empty;
                }

                // Counts trained table rules per client, sender and table name, plus per sender
                // group.
                sSql =
                  @"SELECT TOP 10000 dbo.Clients.ExternalNumber AS Mandant
	,dbo.Clients.Name
	,dbo.AddressMappings.ExternalNumber AS Absender
	,dbo.Tables.Tablename
	,COUNT(*) AS 'Regeln'
FROM dbo.Clients
INNER JOIN dbo.AddressMappings ON dbo.Clients.Id = dbo.AddressMappings.ClientId
LEFT JOIN dbo.Suppliers ON dbo.AddressMappings.SupplierId = dbo.Suppliers.Id
INNER JOIN dbo.VariantFingerprints vf ON dbo.Suppliers.Id = vf.SupplierId
INNER JOIN Fingerprints f ON f.Id = vf.FingerprintId
LEFT JOIN dbo.TrainedLineItemData ON dbo.TrainedLineItemData.FingerprintId = f.Id
INNER JOIN dbo.Tables ON dbo.Tables.Id = dbo.TrainedLineItemData.TableId
" + filterClients + @"GROUP BY dbo.Clients.ExternalNumber
	,dbo.Clients.Name
	,dbo.AddressMappings.ExternalNumber
	,dbo.Tables.Tablename

UNION

SELECT TOP 10000 '' AS Mandant
	,'' AS Name
	,s.Name AS Absender
	,dbo.Tables.Tablename
	,COUNT(*) AS 'Regeln'
FROM dbo.Suppliers s
INNER JOIN dbo.VariantFingerprints vf ON s.Id = vf.SupplierId
INNER JOIN Fingerprints f ON f.Id = vf.FingerprintId
LEFT JOIN dbo.TrainedLineItemData ON dbo.TrainedLineItemData.FingerprintId = f.Id
INNER JOIN dbo.Tables ON dbo.Tables.Id = dbo.TrainedLineItemData.TableId
WHERE s.IsSenderGroup = 1
GROUP BY s.Name
	,dbo.Tables.Tablename
ORDER BY Mandant
	,Absender
	,COUNT(*) DESC
";
                sSql = Database.AdjustSqlCommandForOracle(sSql, DBConnection.Connection);
                using (var cmd = Statics.GetCommand(sSql, this.DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        var retVal = new DataTable();
                        retVal.Load(reader);
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (sSql != null)
                {
                    _log.ErrorFormat(sSql);
                }
                throw;
            }
        }

        public void DeleteIgnoredFieldsForSupplier(int supplierId)
        {
            // Removes every rule of the supplier, for any field and doctype.
            string sSql = "DELETE FROM IgnoredFieldsForStatistic WHERE SupplierId=@supplierIdx;";
            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("supplierIdx", supplierId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        public void RemoveIgnoringField(int fieldId)
        {
            // Removes every rule for the field, whatever its supplier or doctype.
            string sSql = "DELETE FROM IgnoredFieldsForStatistic WHERE FieldId= @fieldIdx;";
            using (IDbCommand cmd = Statics.GetCommand(sSql, this.DBConnection.Connection))
            {
                DbParameter para = Database.GetDbParameter("fieldIdx", fieldId, this.DBConnection.Connection);
                cmd.Parameters.Add(para);

                cmd.ExecuteNonQueryWithRetry();
            }
        }

        #endregion
    }
}
