/*
 * Stores duplicate-check records in the DuplicateRecords table and the check rules in
 * DuplicateActions, and runs duplicate checks by querying records against the active rules. Each
 * public method builds its SQL and creates a command over the shared DBConnection inherited from
 * RepositoryBase. It opens that connection itself, executes, and closes it again in a finally
 * block, so callers never open it first. Record writes run in a read-committed transaction that is
 * rolled back on SqlException; record reads use read-uncommitted plus NOLOCK. The check loads the
 * active rules and tries them from the highest Action down. It skips rules whose required inputs
 * are missing or whose supplier is excepted, and stops at the first rule that returns rows.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// Every method works on the same DBConnection from the unit of work, and every method closes
    /// it before returning, including on failure.
    /// </summary>
    public class DuplicateRecordRepository : RepositoryBase, IDuplicateRecordRepository
    {
        /// <summary>
        /// One logger is shared by all instances; most public methods log an exception here before
        /// rethrowing it or returning false.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DuplicateRecordRepository));

        public DuplicateRecordRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Inserts the record and writes the generated identity into record.Id. The id comes from
        /// an Oracle output parameter when Database.GetOracleOutputParameter supplies one,
        /// otherwise from the SELECT scope_Identity() in the same batch. A null record throws
        /// before any database work, outside the logging try block.
        /// </summary>
        public void Insert(DuplicateRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            try
            {
                // The placeholder names must match the names AddParameters adds: archiveId,
                // datumx, umsatz, belegdatum, belegfeld1, supplier, barcode, clientNumber.
                string query =
                    "INSERT INTO DuplicateRecords " +
                    "([ArchiveId],[Datum],[Umsatz],[Belegdatum],[Rechnungsnummer],[Kreditor],[Barcode],[ClientNumber]) " +
                    "VALUES (@archiveId,@datumx,@umsatz,@belegdatum,@belegfeld1,@supplier,@barcode,@clientNumber);" +
                   "SELECT scope_Identity();";

                // The sender's first letter is only checked for logging: a sender such as "X123"
                // produces an error log entry, but the insert still goes ahead with it.
                if (!String.IsNullOrWhiteSpace(record.Sender))
                {
                    char first = record.Sender.FirstOrDefault();
                    switch (first)
                    {
                        case 'K':
                        case 'D':
                        case 'M':
                        case 'F':
                            // correct usage
                            break;

                        default:
                            _log.ErrorFormat("Falsche Nummer für Absender?! ({0})", record.Sender);
                            break;
                    }
                }

                // The SQL is adapted for Oracle before the command is created, because the command
                // takes the final text.
                query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    // The transaction is begun on the connection just opened and attached to the
                    // command; SqlClient rejects a command on a connection with a pending local
                    // transaction unless the command is enlisted in it.
                    IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                    cmd.Transaction = transaction;
                    try
                    {
                        DbParameter parameter;
                        // Adds all eight value parameters, with sender, barcode, date and document
                        // number already normalized.
                        parameter = AddParameters(record, cmd);

                        parameter = Database.GetOracleOutputParameter(this.DBConnection.Connection);

                        int id;
                        // A non-null output parameter means the Oracle path, where the id is read
                        // from the parameter after execution. Otherwise the SQL Server path reads
                        // scope_Identity(), which returns a decimal that Convert.ToInt32 turns
                        // into the int id.
                        if (parameter != null)
                        {
                            cmd.Parameters.Add(parameter);
                            cmd.ExecuteNonQueryWithRetry();
                            id = Convert.ToInt32(parameter.Value);
                        }
                        else
                        {
                            id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                        }

                        transaction?.Commit();

                        // The id is set only after the commit succeeds, so a failed insert leaves
                        // record.Id unchanged.
                        record.Id = id;
                    }
                    catch (SqlException sql)
                    {
                        // SQL errors are logged together with the command, the transaction is
                        // rolled back, and the exception is rethrown to the outer catch, which
                        // logs it a second time.
                        sql.LogSqlExDetails(cmd, _log);
                        transaction?.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Runs after commit or rollback alike, so the shared connection is closed
                        // on every path out of the command.
                        CloseDbConnection();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception type is logged and rethrown without rollback.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Picks the row key in priority order. When Id &gt; 0, one row is updated by Id and
        /// ArchiveId is overwritten too. Otherwise, when ArchiveId is non-blank, every row with
        /// that ArchiveId is updated. For example, Id 0 with ArchiveId "A1" updates all "A1" rows.
        /// When neither key is set, an OperationCanceledException is thrown.
        /// </summary>
        public void Update(DuplicateRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            try
            {
                if (record.Id > 0)
                {
                    string query =
                        "UPDATE DuplicateRecords SET " +
                        "ArchiveId= @archiveId, Datum = @datumx, Umsatz = @umsatz," +
                        "Belegdatum = @belegdatum,Rechnungsnummer = @belegfeld1," +
                        "Kreditor = @supplier,ClientNumber = @clientNumber,Barcode = @barcode " +
                        "WHERE Id = @id;";
                    query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
                    using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                    {
                        OpenDbConnection(cmd.Connection);
                        IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                        cmd.Transaction = transaction;
                        try
                        {
                            // The id parameter is added on top of the shared set so the WHERE
                            // clause can bind @id.
                            DbParameter parameter = AddParameters(record, cmd);
                            parameter = Database.GetDbParameter("id", record.Id, this.DBConnection.Connection);
                            cmd.Parameters.Add(parameter);
                            cmd.ExecuteNonQueryWithRetry();
                            transaction?.Commit();
                        }
                        catch (SqlException sql)
                        {
                            sql.LogSqlExDetails(cmd, _log);
                            transaction?.Rollback();
                            throw;
                        }
                        finally
                        {
                            CloseDbConnection();
                        }
                    }
                }
                else if (!string.IsNullOrWhiteSpace(record.ArchiveId))
                {
                    // ArchiveId is the key in this branch, so it appears only in the WHERE clause
                    // and not in the SET list.
                    string query =
                        "UPDATE DuplicateRecords SET Datum = @datumx, Umsatz = @umsatz," +
                        "Belegdatum = @belegdatum,Rechnungsnummer = @belegfeld1," +
                        "Kreditor = @supplier,ClientNumber = @clientNumber,Barcode = @barcode " +
                        "WHERE ArchiveId = @archiveId;";
                    query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
                    using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                    {
                        OpenDbConnection(cmd.Connection);
                        IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                        cmd.Transaction = transaction;
                        try
                        {
                            DbParameter parameter;
                            parameter = AddParameters(record, cmd);
                            parameter = Database.GetDbParameter("archiveId", record.ArchiveId, this.DBConnection.Connection);
                            cmd.Parameters.Add(parameter);
                            cmd.ExecuteNonQueryWithRetry();
                            transaction?.Commit();
                        }
                        catch (SqlException sql)
                        {
                            sql.LogSqlExDetails(cmd, _log);
                            transaction?.Rollback();
                            throw;
                        }
                        finally
                        {
                            CloseDbConnection();
                        }
                    }
                }
                else
                {
                    // Thrown inside the try block, so it is logged by the outer catch before it
                    // reaches the caller.
                    throw new OperationCanceledException("Id and ArchiveId not set!");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Deletes every row whose ArchiveId equals the given value. Null throws before any
        /// database work. An empty string is accepted and removes rows whose ArchiveId is empty. No
        /// matching rows is not an error.
        /// </summary>
        public void Delete(string archiveId)
        {
            if (archiveId == null)
            {
                throw new ArgumentNullException(nameof(archiveId));
            }

            try
            {
                string query =
                    "DELETE FROM DuplicateRecords " +
                    "WHERE ArchiveId=@archiveidx;";

                query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                    cmd.Transaction = transaction;
                    try
                    {
                        // The parameter is named archiveidx to match the placeholder in this
                        // query.
                        var parameter = Database.GetDbParameter("archiveidx", archiveId, this.DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                        cmd.ExecuteNonQueryWithRetry();
                        transaction?.Commit();
                    }
                    catch (SqlException sql)
                    {
                        sql.LogSqlExDetails(cmd, _log);
                        transaction?.Rollback();
                        throw;
                    }
                    finally
                    {
                        CloseDbConnection();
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
        /// Builds the parameter set shared by Insert and both Update branches, normalizing values
        /// on the way. The returned value is the last parameter added, belegfeld1.
        /// </summary>
        private DbParameter AddParameters(DuplicateRecord record, IDbCommand cmd)
        {
            DbParameter parameter = Database.GetDbParameter("archiveId", record.ArchiveId, this.DBConnection.Connection);
            cmd.Parameters.Add(parameter);

            parameter = Database.GetDbParameter("datumx", record.EntryCreationDate, this.DBConnection.Connection);
            cmd.Parameters.Add(parameter);

            parameter = Database.GetDbParameter("umsatz", record.TotalAmount, this.DBConnection.Connection);
            cmd.Parameters.Add(parameter);

            // A document date outside the valid range is replaced with the minimum from
            // DateTimeMinMaxHelper.GetSmalldatetime(), so out-of-range dates are stored at that
            // minimum instead of failing. GetDuplicateRecords clamps its input the same way, so
            // stored and searched dates agree.
            var documentDate = record.DocumentDate;
            if (!documentDate.IsDateTimeInValidRange())
            {
                var min = DateTimeMinMaxHelper.GetSmalldatetime();
                documentDate = min;
            }

            parameter = Database.GetDbParameter("belegdatum", documentDate, this.DBConnection.Connection);
            cmd.Parameters.Add(parameter);

            // Only the part of Sender before the first pipe is stored. For example, "K1234|Name"
            // becomes "K1234", and a null sender becomes an empty string.
            var supplier = (record.Sender ?? "").Split('|')[0];
            parameter = Database.GetDbParameter("supplier", supplier, this.DBConnection.Connection);
            cmd.Parameters.Add(parameter);

            // Barcode is read for its Length without a null check, so it must be set. A barcode
            // longer than 50 characters is shortened with Truncate(50), and the warning logs both
            // values.
            var barcode = record.Barcode;
            if (barcode.Length > 50)
            {
                barcode = barcode.Truncate(50);
                _log.WarnFormat("Barcode wurde abgeschnitten: {0} -> {1}", record.Barcode, barcode);
            }
            parameter = Database.GetDbParameter("barcode", barcode, this.DBConnection.Connection);
            cmd.Parameters.Add(parameter);

            parameter = Database.GetDbParameter("clientNumber", record.ClientNumber, this.DBConnection.Connection);
            cmd.Parameters.Add(parameter);

            // Spaces are removed before RemoveSpecialChars(true) runs, so "RE 12 345" enters that
            // call as "RE12345". A null document number is stored as DBNull.
            if (record.DocumentNumber != null)
            {
                parameter = Database.GetDbParameter(
                    "belegfeld1",
                    record.DocumentNumber.Replace(" ", "").RemoveSpecialChars(true),
                    this.DBConnection.Connection);
                cmd.Parameters.Add(parameter);
            }
            else
            {
                parameter = Database.GetDbParameter("belegfeld1", DBNull.Value, this.DBConnection.Connection);
                cmd.Parameters.Add(parameter);
            }

            return parameter;
        }

        /// <summary>
        /// Maps the reader's current row to a DuplicateRecord. Business columns are read by the
        /// names in the mapping, which falls back to DuplicateSelectMapping.Default. ArchiveId, Id
        /// and Datum are always read by fixed names. The receiver is always an empty string.
        /// </summary>
        private DuplicateRecord CreateFromReader(IDataReader readerIn, DuplicateSelectMapping duplicateSelectMapping = null)
        {
            if (duplicateSelectMapping == null)
                duplicateSelectMapping = DuplicateSelectMapping.Default;

            // acquire values from reader
            var wrapper = new IDataReaderExtender(readerIn);

            string archiveId = wrapper.GetFromReader<string>("ArchiveId");
            var barcode = wrapper.GetFromReader<string>(duplicateSelectMapping.BarcodeColumn);
            var clientNo = wrapper.GetFromReader<string>(duplicateSelectMapping.ClientNoColumn);
            var supplier = wrapper.GetFromReader<string>(duplicateSelectMapping.SenderColumn);
            var documentNumber = wrapper.GetFromReader<string>(duplicateSelectMapping.DocumentNoColumn);
            DateTime? documentDate = wrapper.GetFromReader<DateTime>(duplicateSelectMapping.DocumentDateColumn);
            decimal? amount = wrapper.GetFromReader<decimal>(duplicateSelectMapping.GrossAmountColumn);
            string receiver = "";

            DuplicateRecord record = new DuplicateRecord(barcode, archiveId, clientNo, supplier, receiver, documentNumber,
                documentDate, amount);
            record.Id = wrapper.GetFromReader<int>("Id");
            record.EntryCreationDate = wrapper.GetFromReader<DateTime>("Datum");
            return record;
        }

        /// <summary>
        /// Returns the record for the first row, or null when the reader has no rows; the loop body
        /// returns on its first pass.
        /// </summary>
        private DuplicateRecord GetRecord(IDataReader reader, DuplicateSelectMapping duplicateSelectMapping = null)
        {
            while (reader.Read())
            {
                return CreateFromReader(reader, duplicateSelectMapping);
            }
            return null;
        }

        /// <summary>
        /// Reads every remaining row; a reader with no rows gives an empty list, never null.
        /// </summary>
        private List<DuplicateRecord> GetRecords(IDataReader reader, DuplicateSelectMapping duplicateSelectMapping = null)
        {
            var list = new List<DuplicateRecord>();
            while (reader.Read())
            {
                var record = CreateFromReader(reader, duplicateSelectMapping);
                list.Add(record);
            }
            return list;
        }

        /// <summary>
        /// The term is wrapped in % on both sides and matched with LIKE against every column. For
        /// example, "123" becomes "%123%" and matches Ids, amounts or numbers containing 123. A
        /// null term becomes "%%", which matches every non-null value. Wildcard characters inside
        /// the term keep their LIKE meaning. NOLOCK and read-uncommitted mean rows from uncommitted
        /// writes can appear.
        /// </summary>
        public List<DuplicateRecord> GetDuplicateRecordsForSearchTerm(string term)
        {
            string query = "SELECT * FROM DuplicateRecords WITH (NOLOCK) " +
                    "WHERE (Id LIKE @term " +
                    "OR ArchiveId LIKE @term " +
                    "OR Datum LIKE @term " +
                    "OR Umsatz LIKE @term " +
                    "OR Belegdatum LIKE @term " +
                    "OR Rechnungsnummer LIKE @term " +
                    "OR Kreditor LIKE @term " +
                    "OR Barcode LIKE @term " +
                    "OR ClientNumber LIKE @term);";
            List<DuplicateRecord> output = new List<DuplicateRecord>();

            try
            {
                query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                    cmd.Transaction = transaction;

                    try
                    {
                        DbParameter parameter = Database.GetDbParameter("term", "%" + term + "%", this.DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            output = GetRecords(reader);
                        }
                    }
                    finally
                    {
                        // The transaction only reads, so it is committed in finally even when
                        // reading fails, just to end it before the connection is closed.
                        transaction?.Commit();
                        CloseDbConnection();
                    }
                }
                return output;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns all rows for the given ArchiveId, or an empty list when there are none.
        /// </summary>
        public List<DuplicateRecord> GetDuplicateRecords(string archiveId)
        {
            string query = "SELECT * FROM DuplicateRecords WITH (NOLOCK) WHERE ArchiveId = @archiveId;";
            try
            {
                query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
                List<DuplicateRecord> output;
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                    cmd.Transaction = transaction;
                    try
                    {
                        DbParameter parameter =
                            Database.GetDbParameter("archiveId", archiveId, this.DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            output = GetRecords(reader);
                        }
                    }
                    finally
                    {
                        transaction?.Commit();
                        CloseDbConnection();
                    }
                }
                return output;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the row with the given Id, or null when no row matches.
        /// </summary>
        public DuplicateRecord GetDuplicateRecord(int id)
        {
            string query = "SELECT * FROM DuplicateRecords WITH (NOLOCK)WHERE Id = @id;";
            try
            {
                query = Database.AdjustSqlCommandForOracle(query, this.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                    cmd.Transaction = transaction;
                    try
                    {
                        DbParameter parameter = Database.GetDbParameter("id", id, this.DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            // The reader is disposed when the using block ends, and the finally
                            // block then commits and closes, before the value reaches the caller.
                            return GetRecord(reader);
                        }
                    }
                    finally
                    {
                        transaction?.Commit();
                        CloseDbConnection();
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
        /// Returns the hits of the highest-ranked active rule that finds any rows. The result is an
        /// empty DuplicateRecordCheckResult when no rules are active, all are skipped, or none
        /// match. For example, with two applicable rules where the higher Action finds two rows,
        /// the lower rule is never queried, and the result carries the higher Action with those two
        /// records.
        /// </summary>
        public DuplicateRecordCheckResult GetDuplicateRecords(List<string> invoiceNumbers,
            string senderNumber, decimal amount, DateTime documentDate,
            string clientNumber, string barcode, 
            DuplicateSelectMapping duplicateSelectMapping = null)
        {
            // No active rules means no queries are run and nothing is timed or logged.
            var selectStyles = GetDuplicateSelectStyles();
            if (!selectStyles.Any())
            {
                return new DuplicateRecordCheckResult();
            }

            // This clamp runs before SkipCheck, so SkipCheck's DateTime.MinValue test only sees
            // MinValue when IsDateTimeInValidRange accepts it.
            if (!documentDate.IsDateTimeInValidRange())
            {
                var min = DateTimeMinMaxHelper.GetSmalldatetime();
                documentDate = min;
            }

            var watch = new Stopwatch();
            watch.Start();

            // Lists are grouped by Action, and rules with the same Action add to one list. Because
            // the loop stops at the first rule with rows, at most one list is non-empty at the
            // end.
            var foundDuplicates = new Dictionary<DuplicateRecordAction, List<DuplicateRecord>>();
            // Descending Action order makes higher-valued actions run first, and they win by
            // stopping the loop.
            foreach (var duplicateSelectStyle in selectStyles.OrderByDescending(c => c.Action))
            {
                if (SkipCheck(invoiceNumbers, senderNumber, amount, documentDate, clientNumber, barcode,
                    duplicateSelectStyle))
                    continue;

                // A new helper is built for each rule from the caller's mapping, which may be
                // null. Its DuplicateSelectMapping is later handed to GetRecords, so the SELECT
                // and the reader use the same column names.
                DuplicateSelectStyleHelper duplicateStyleHelper = new DuplicateSelectStyleHelper(duplicateSelectMapping);

                // The WHERE clause depends on the rule's flags and on the invoice numbers, and
                // this query is not passed through AdjustSqlCommandForOracle.
                string query = $"{duplicateStyleHelper.GetSelectQuery()} WHERE {duplicateStyleHelper.GetQueryWhere(duplicateSelectStyle, invoiceNumbers)}";

                if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
                {
                    DebugCTTools.WriteLine4Debug("GetDuplicateRecords: " + query);
                }

                using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
                {
                    // Parameters are built from the same style and invoice numbers as the WHERE
                    // clause, so the placeholders and parameters match.
                    duplicateStyleHelper.AddParameters(duplicateSelectStyle, cmd, this.DBConnection.Connection, amount, documentDate, invoiceNumbers, senderNumber, clientNumber, barcode);
                    OpenDbConnection(cmd.Connection);
                    IDbTransaction transaction = cmd.Connection.BeginTransaction(IsolationLevel.ReadUncommitted);
                    cmd.Transaction = transaction;

                    try
                    {
                        using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                        {
                            var records = GetRecords(reader, duplicateStyleHelper.DuplicateSelectMapping);
                            DuplicateRecordAction action = duplicateSelectStyle.Action;
                            if (!foundDuplicates.ContainsKey(action))
                            {
                                foundDuplicates.Add(action, new List<DuplicateRecord>());
                            }
                            var actionRecords = foundDuplicates[action];
                            actionRecords.AddRange(records);

                            // Breaking here still runs the finally block, which commits and closes
                            // before the loop is left.
                            if (actionRecords.Count > 0)
                            {
                                _log.WarnFormat("Found Duplicate: {0} for {1}", String.Join(",", invoiceNumbers), senderNumber, barcode);
                                break;
                            }
                        }
                    }
                    finally
                    {
                        transaction?.Commit();
                        CloseDbConnection();
                    }
                }
            }

            watch.Stop();
            var t = $"Check Duplicate for {barcode} in {watch.Elapsed.TotalMilliseconds}ms";
            if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
            {
                DebugCTTools.WriteLine4Debug("GetDuplicateRecords: " + t);
            }
            watch.WriteToLogger(_log, t,  30000);

            // Only rules that found rows count; ordering by key picks the highest Action if more
            // than one were present.
            var resultValues = foundDuplicates.Where(c => c.Value.Count > 0);
            if (resultValues.Any())
            {
                var myheckedes = resultValues.OrderByDescending(c => c.Key).First();
                return new DuplicateRecordCheckResult()
                {
                    DuplicateRecordAction = myheckedes.Key,
                    DuplicateRecords = myheckedes.Value
                };
            }
            else
                return new DuplicateRecordCheckResult();

        }


        /// <summary>
        /// Sends a SqlConnection to its own overload and any other IDbConnection to the generic
        /// one. Null or any other object does nothing.
        /// </summary>
        private void OpenDbConnection(object connection)
        {
            SqlConnection sqlConnection = connection as SqlConnection;
            if (sqlConnection != null)
            {
                OpenDbConnection(sqlConnection);
                return;
            }

            if (connection is IDbConnection iDbConnection)
                OpenDbConnection(iDbConnection);
        }

        /// <summary>
        /// Opens only when the state is not Open, so calling this on an already open connection
        /// does nothing.
        /// </summary>
        private void OpenDbConnection(IDbConnection iDbConnection)
        {
            if (iDbConnection != null && iDbConnection.State != ConnectionState.Open)
                iDbConnection.Open();
        }

        /// <summary>
        /// Same rule as the IDbConnection overload, for a SqlConnection reference.
        /// </summary>
        private void OpenDbConnection(SqlConnection sqlConnection)
        {
            if (sqlConnection != null && sqlConnection.State != ConnectionState.Open)
                sqlConnection.Open();
        }

        /// <summary>
        /// Closes through the DBConnection wrapper only when it is open and not closed, disposed or
        /// being disposed, so repeated calls in finally blocks are no-ops.
        /// </summary>
        private void CloseDbConnection()
        {
            if (DBConnection != null && DBConnection.IsOpen && !DBConnection.IsDisposed &&
                !DBConnection.IsDisposing && !DBConnection.IsClosed)
                DBConnection.Close();
        }

        /// <summary>
        /// Closes a raw SqlConnection only when it is open; null or an already closed connection is
        /// left alone.
        /// </summary>
        private void CloseDbConnection(SqlConnection sqlConnection)
        {
            if (sqlConnection != null && sqlConnection.State == ConnectionState.Open)
                sqlConnection.Close();
        }

        /// <summary>
        /// Returns true when a rule cannot be applied: its Action is None, a flag it sets lacks the
        /// matching input, or the supplier is excepted for it. For example, with
        /// DocumentNumberEqual, the list [""] is skipped because no entry differs from "", while
        /// [null] is not skipped because null != "". The database lookup comes last, so it runs
        /// only when all in-memory checks pass.
        /// </summary>
        private bool SkipCheck(List<string> invoiceNumbers, string supplier, decimal amount, DateTime invoiceDate,
            string clientNumber, string barcode, DuplicateSelectStyle duplicateSelectStyle)
        {
            if (duplicateSelectStyle.Action == DuplicateRecordAction.None)
            {
                _log.Debug("Skip DuplicateCheck Action = None");
                return true;
            }

            if (duplicateSelectStyle.DocumentNumberEqual && 
                (invoiceNumbers == null ||
                 invoiceNumbers.Count == 0 ||
                 !invoiceNumbers.Any(c => c != "")))
            {
                _log.Debug("Skip DuplicateCheck on DocumentNumberEqual: No InvoiceNMumbers");
                return true;
            }

            if (duplicateSelectStyle.SupplierEqual && String.IsNullOrWhiteSpace(supplier))
            {
                _log.Debug("Skip DuplicateCheck on SupplierEqual: Supplier IsNullOrWhiteSpace");
                return true;
            }

            if (duplicateSelectStyle.DocumentDateEqual && invoiceDate == DateTime.MinValue)
            {
                _log.Debug("Skip DuplicateCheck on DocumentDateEqual: invoiceDate Is DateTime.MinValue");
                return true;
            }

            if (duplicateSelectStyle.BarcodeEqual && String.IsNullOrWhiteSpace(barcode))
            {
                _log.Debug("Skip DuplicateCheck on BarcodeEqual: barcode IsNullOrWhiteSpace");
                return true;
            }

            if (duplicateSelectStyle.ClientEqual && String.IsNullOrWhiteSpace(clientNumber))
            {
                _log.Debug("Skip DuplicateCheck on ClientEqual: clientNumber IsNullOrWhiteSpace");
                return true;
            }

            // Only exactly zero counts as missing; negative amounts still take part in the check.
            if (duplicateSelectStyle.AmountEqual && amount == 0.0m)
            {
                _log.Debug("Skip DuplicateCheck on AmountEqual: amount == 0");
                return true;
            }

            // Queries DuplicateActionModifications for this rule's Id; a failed lookup returns
            // false, so the rule is then applied.
            if (IsExceptionalSupplier(supplier, duplicateSelectStyle.Id))
            {
                _log.Debug($"Skip DuplicateCheck on IsExceptionalSupplier: supplier '{supplier}'");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads every rule row with Active = 'True' into DuplicateSelectStyle objects. The
        /// Invoice* columns fill the Document* flags. Exceptions are not caught here; they
        /// propagate after the connection is closed in finally.
        /// </summary>
        public List<DuplicateSelectStyle> GetDuplicateSelectStyles()
        {
            List<DuplicateSelectStyle> styles = new List<DuplicateSelectStyle>();

            string query = "SELECT * FROM DuplicateActions WITH (noLock) WHERE Active = 'True'";
            using (IDbCommand cmd = Statics.GetCommand(query, this.DBConnection))
            {
                try
                {
                    OpenDbConnection(cmd.Connection);
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            DuplicateSelectStyle duplicateSelectStyle = new DuplicateSelectStyle();
                            duplicateSelectStyle.AmountEqual = reader.GetFromReader<bool>("AmountEqual");
                            duplicateSelectStyle.DocumentDateEqual = reader.GetFromReader<bool>("InvoiceDateEqual");
                            duplicateSelectStyle.DocumentNumberEqual = reader.GetFromReader<bool>("InvoiceNumberEqual");
                            duplicateSelectStyle.SupplierEqual = reader.GetFromReader<bool>("SupplierEqual");
                            duplicateSelectStyle.BarcodeEqual = reader.GetFromReader<bool>("BarcodeEqual");
                            duplicateSelectStyle.ClientEqual = reader.GetFromReader<bool>("ClientEqual");
                            duplicateSelectStyle.Id = reader.GetFromReader<int>("Id");
                            // Enum.Parse takes the column's text as either an enum name or a
                            // numeric string. Unknown text throws ArgumentException and aborts
                            // loading all rules.
                            duplicateSelectStyle.Action = (DuplicateRecordAction)Enum.Parse(typeof(DuplicateRecordAction), reader["Action"].ToString());
                            styles.Add(duplicateSelectStyle);
                        }
                    }
                }
                finally
                {
                    CloseDbConnection();
                }
            }
            return styles;
        }

        /// <summary>
        /// Inserts the rule as active and writes the new identity into duplicateSelectStyle.Id,
        /// getting it the same way Insert does. Returns false after logging on any exception, true
        /// otherwise. No transaction is used here.
        /// </summary>
        public bool InsertDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            int id = -1;
            string sql = "INSERT INTO DuplicateActions (Active,Action,AmountEqual,BarcodeEqual,ClientEqual,InvoiceDateEqual,InvoiceNumberEqual,SupplierEqual)" +
                " VALUES (@active,@action,@amountEqual,@barcodeEqual,@clientEqual,@invoiceDateEqual,@invoiceNumberEqual,@supplierEqual); SELECT scope_Identity();";
            sql = Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);
            try
            {
                DbParameter parameter = null;
                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    parameter = Database.GetDbParameter("active", true, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("action", duplicateSelectStyle.Action, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("amountEqual", duplicateSelectStyle.AmountEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("barcodeEqual", duplicateSelectStyle.BarcodeEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("clientEqual", duplicateSelectStyle.ClientEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("invoiceDateEqual", duplicateSelectStyle.DocumentDateEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("invoiceNumberEqual", duplicateSelectStyle.DocumentNumberEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("supplierEqual", duplicateSelectStyle.SupplierEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetOracleOutputParameter(this.DBConnection.Connection);
                    if (parameter != null)
                    {
                        cmd.Parameters.Add(parameter);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(parameter.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    duplicateSelectStyle.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
            finally
            {
                CloseDbConnection();
            }

            return true;
        }

        /// <summary>
        /// Overwrites every flag and Action of the rule with the given Id, and always sets Active
        /// to true. Null or Id &lt;= 0 throw before the try block, so those are not logged and do
        /// not return false. The return is true even when no row has that Id.
        /// </summary>
        public bool UpdateDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            if (duplicateSelectStyle == null) throw new ArgumentNullException(nameof(duplicateSelectStyle));
            if (duplicateSelectStyle.Id <= 0) throw new ArgumentNullException("id");
            string sql = "UPDATE DuplicateActions SET " +
                "Active=@active, Action=@action, AmountEqual=@amountEqual, " +
                "BarcodeEqual=@barcodeEqual, ClientEqual=@clientEqual, InvoiceDateEqual=@invoiceDateEqual, " +
                "InvoiceNumberEqual=@invoiceNumberEqual,SupplierEqual=@supplierEqual " +
                "WHERE Id=@idx;";
            sql = Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);
            try
            {
                DbParameter parameter = null;
                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    // The idx parameter is added first; the placeholders are bound by name, so the
                    // order differs from the SQL text.
                    parameter = Database.GetDbParameter("idx", duplicateSelectStyle.Id, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("active", true, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("action", duplicateSelectStyle.Action, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("amountEqual", duplicateSelectStyle.AmountEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("barcodeEqual", duplicateSelectStyle.BarcodeEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("clientEqual", duplicateSelectStyle.ClientEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("invoiceDateEqual", duplicateSelectStyle.DocumentDateEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("invoiceNumberEqual", duplicateSelectStyle.DocumentNumberEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = Database.GetDbParameter("supplierEqual", duplicateSelectStyle.SupplierEqual, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
            finally
            {
                CloseDbConnection();
            }

            return true;
        }

        /// <summary>
        /// Deletes the rule with the given Id. Id &lt;= 0 throws before the try block. A missing Id
        /// still returns true, because affected rows are not checked. Database errors are logged
        /// and give false.
        /// </summary>
        public bool DeleteDuplicateSelectStyles(DuplicateSelectStyle duplicateSelectStyle)
        {
            if (duplicateSelectStyle.Id <= 0) throw new ArgumentNullException("id");
            string sql = "DELETE FROM DuplicateActions WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    DbParameter parameter = Database.GetDbParameter("id", duplicateSelectStyle.Id, this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
            finally
            {
                CloseDbConnection();
            }

            return true;
        }


        /// <summary>
        /// Empties the whole DuplicateRecords table with TRUNCATE, which in SQL Server also resets
        /// the identity seed. Exceptions propagate to the caller; the connection is still closed in
        /// finally.
        /// </summary>
        public void RemoveAllDuplicates()
        {
            try
            {
                string sql = "TRUNCATE TABLE [dbo].[DuplicateRecords];";
                sql = Database.AdjustSqlCommandForOracle(sql, this.DBConnection.Connection);
                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    OpenDbConnection(cmd.Connection);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            finally
            {
                CloseDbConnection();
            }
        }

        /// <summary>
        /// Counts exception rows of ActionType 'Supplier' for this rule and supplier, and returns
        /// true when there is at least one. The rule id is placed in the SQL as integer text, while
        /// the supplier is bound as a parameter; a null supplier is searched as an empty string.
        /// Any exception is logged and gives false.
        /// </summary>
        private bool IsExceptionalSupplier(string supplier, int duplicateActionId)
        {
            try
            {
                string sql = "SELECT Count(*) FROM DuplicateActionModifications with (noLock) " +
                             "where DuplicateActionId = " +
                             duplicateActionId.ToString() +
                             " and ActionType = 'Supplier' and ActionValue = @supplier";

                using (IDbCommand cmd = Statics.GetCommand(sql, this.DBConnection))
                {
                    DbParameter parameter = Database.GetDbParameter("supplier", supplier ?? "", this.DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    OpenDbConnection(cmd.Connection);

                    var i = cmd.ExecuteScalarWithRetry();
                    return (int)i > 0;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
            finally
            {
                CloseDbConnection();
            }
        }

    }
}
