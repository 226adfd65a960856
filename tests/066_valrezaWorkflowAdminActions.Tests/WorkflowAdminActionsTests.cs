/*
 * Tests the workflow administration queries and commands against RecordingSource. That source
 * stores each DbCommand it receives and replays prepared rows and scalars, so SQL text, parameters
 * and result mapping can be checked without a database. The remaining tests go to real resources
 * instead: a SqlServer source aimed at a closed loopback port, the current process list, a file
 * storage in a temp folder, and the local event log under Mono.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Admin.Actions.SqlQueries;
using valreza.Workflow.Admin.Commands;
using valreza.Workflow.Admin.ObservationLayer;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using Xunit;

namespace valreza.Workflow.Admin.Actions.Tests
{
    /// <summary>Keeps the commands it is given and answers from prepared rows and scalars.</summary>
    internal class RecordingSource : IDataBaseSource
    {
        /// <summary>
        /// Every command passed to OpenReader, ExecuteCommand or ExecuteScalarCommand, kept in call
        /// order.
        /// </summary>
        public readonly List<DbCommand> Commands = new List<DbCommand>();
        /// <summary>
        /// Dequeued one per scalar query; if the queue runs empty, Dequeue throws
        /// InvalidOperationException.
        /// </summary>
        public readonly Queue<object> Scalars = new Queue<object>();
        public List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();
        /// <summary>
        /// Current row index: -1 before the first ReadNext, and reset on every OpenReader so the
        /// same rows can be read again.
        /// </summary>
        private int _row = -1;
        public string ComponentName => "Recording";
        public string ConnectString => "";
        public bool Initialize(string connStr) => true;
        public bool CheckConnection() => true;
        public void OpenReader(DbCommand command) { Commands.Add(command); _row = -1; }
        public void CloseReader() { }
        /// <summary>
        /// Pre-increment, so the first call moves to row 0 and an empty Rows list ends the read at
        /// once.
        /// </summary>
        public bool ReadNext() => ++_row < Rows.Count;
        public DbConnection OpenConnection() => null;
        public void CloseConnection(DbConnection connection) { }
        public DbTransaction BeginTransaction(DbConnection connection) => null;
        public void CommitTransaction(DbTransaction transaction) { }
        public void RollbackTransaction(DbTransaction transaction) { }
        /// <summary>
        /// Reports one affected row for every command.
        /// </summary>
        public int ExecuteCommand(DbCommand command) { Commands.Add(command); return 1; }
        public int ExecuteCommand(DbCommand command, DbConnection connection, DbTransaction transaction) => ExecuteCommand(command);
        public object ExecuteScalarCommand(DbCommand command) { Commands.Add(command); return Scalars.Dequeue(); }
        /// <summary>
        /// A column position is resolved through the order of the row dictionary's values.
        /// </summary>
        public object GetFieldValue(int numColumn) => Rows[_row].Values.ElementAt(numColumn);
        public object GetFieldValue(string strColumnName) => Rows[_row][strColumnName];
        public string GetFieldValueAsString(int numColumn) => Convert.ToString(GetFieldValue(numColumn));
        public string GetFieldValueAsString(string strColumnName) => Convert.ToString(GetFieldValue(strColumnName));
        public void GetOneRecord(DbCommand command, ref object[] fieldarray) { }
    }

    /// <summary>
    /// Returns the same configuration for any workflow id.
    /// </summary>
    internal class FixedStationConfig : IStationConfigService
    {
        public WorkflowFullConfigData Config;
        public WorkflowFullConfigData GetWorkflowStationConfigData(string wfid) => Config;
        public Dictionary<string, string> LoadConfigSettings() => new Dictionary<string, string>();
        /// <summary>
        /// Returns itself and keeps no unit of work.
        /// </summary>
        public valreza.AF.Core.Services.IService ReuseUnitOfWork(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork) => this;
    }

    public class WorkflowAdminActionsTests
    {
        /// <summary>
        /// Builds a document row with every column the document queries read; Prio and CreationTime
        /// are plain strings.
        /// </summary>
        private static Dictionary<string, object> DocRow(string id, int step) => new Dictionary<string, object>
        {
            { "Id", id }, { "Name", "Rechnung " + id }, { "NextStep", step }, { "Status", "1" }, { "Prio", "1/5" }, { "CreationTime", "01.02.2024" },
            { "DocType", "Invoice" }, { "DocCustomType", "Std" }, { "AssignedProfileName", "P" }, { "DocumentNumber", "" }, { "Supplier", "" }
        };

        [Fact]
        public void PagedDocumentsAskForTheWindowAsParameters()
        {
            var source = new RecordingSource { Rows = { DocRow("a", 20) } };
            // Asking for the window 50 to 100 sends the start as "51" and the end as "100". The
            // workflow id, quote included, goes as a parameter and not into the SQL text.
            var rows = new ObservationSqlQueries(source).GetDocuments2("WF'1", 50, 100);

            var cmd = (SqlCommand)source.Commands.Single();
            Assert.Contains("WHERE Rownum BETWEEN @startpos AND @endpos AND [Workflow] = @workflowid", cmd.CommandText);
            Assert.Equal(new object[] { "51", "100", "WF'1" }, cmd.Parameters.Cast<SqlParameter>().Select(p => p.Value));
            // DokumentType joins DocType and DocCustomType with a slash.
            Assert.Equal("Invoice/Std", rows.Single().DokumentType);
            Assert.Equal(20, rows.Single().ProcessingStep);
        }

        [Fact]
        public void ClientPagingKeepsOnlyTheRowsOfThePage()
        {
            var source = new RecordingSource { Rows = Enumerable.Range(0, 7).Select(i => DocRow(i.ToString(), 1)).ToList() };
            // Seven rows, 0 to 6, come back from one query, and paging happens in memory. Page 1
            // with size 3 keeps "3", "4" and "5", which matches skipping 1*3 rows and taking 3.
            var rows = new ObservationSqlQueries(source).GetDocuments("WF", 1, 3);
            Assert.Equal(new[] { "3", "4", "5" }, rows.Select(r => r.DocumentId));
            Assert.Equal("SELECT  Id , Name , NextStep , Status ,", ((SqlCommand)source.Commands.Single()).CommandText.Substring(0, 39));
            // Unlike GetDocuments2, this query writes the workflow id into the SQL text as a
            // literal.
            Assert.EndsWith("WHERE  ( Workflow = 'WF' ) ", source.Commands.Single().CommandText);
        }

        [Fact]
        public void StatisticsCountTheStatusesOfEachStep()
        {
            // The steps are given as 30 and then 10, but the statistics keys come back sorted as
            // 10 and 30.
            var config = new WorkflowFullConfigData { Id = "WF", ProcessingConfigDataByStep = new Dictionary<int, List<WorkstationConfigData>> { { 30, new List<WorkstationConfigData>() }, { 10, new List<WorkstationConfigData>() } } };
            // The queries resolve the station configuration from the shared kernel, so this
            // binding must exist before the call.
            valreza.AF.Common.IoC_Kernel.Kernel.Instance.Rebind<IStationConfigService>().ToConstant(new FixedStationConfig { Config = config });
            var source = new RecordingSource();
            // Ten scalars, five per step. For step 10 the count 6 is 3+1+2, the error count is the
            // fourth value 4 and the halted count is the fifth value 5. For step 30 the count is
            // 7, and the null scalars come out as "0".
            foreach (var n in new object[] { 3, 1, 2, 4, 5, 7, null, null, null, null })
                source.Scalars.Enqueue(n);

            var stats = new ObservationSqlQueries(source).GetWorkflowRuntimeData("WF");

            Assert.Equal(new[] { 10, 30 }, stats.Keys);
            Assert.Equal(new[] { "6", "4", "5" }, new[] { stats[10].DocumentCount, stats[10].ErrorDocumentCount, stats[10].HaltedDocumentCount });
            Assert.Equal(new[] { "7", "0", "0" }, new[] { stats[30].DocumentCount, stats[30].ErrorDocumentCount, stats[30].HaltedDocumentCount });
            // Command index 3 is the fourth scalar query, step 10's error count.
            Assert.EndsWith("( NextStep = 10 ) AND ( STATUS = " + (int)DocumentStatus.Error + " ) ", source.Commands[3].CommandText);
        }

        [Fact]
        public void DocumentActionsSendTheirValuesAsParameters()
        {
            var source = new RecordingSource();
            var queries = new ObservationSqlQueries(source);
            // Ids are written inline, with the quote in "b'c" doubled; the lock value and the
            // reset counter go as parameters @p0 and @p1.
            queries.DocumentActionChangeLock(new[] { "a", "b'c" }, "0");
            queries.DocumentActionChangeProcessingStep(new[] { "a" }, 40);
            // An empty id list sends no command, which is why five calls leave only four commands.
            queries.DocumentActionDelete(new string[0]);
            queries.DocumentActionRecoverAllBadDocument("WF");
            queries.DocumentActionDeleteAllDeletedDocumentPermanent();

            var lockCmd = (SqlCommand)source.Commands[0];
            Assert.Equal("UPDATE Documents SET Lock = @p0, ResetCounter = @p1 WHERE  Id IN ('a','b''c') ", lockCmd.CommandText);
            Assert.Equal(new object[] { "0", "0" }, lockCmd.Parameters.Cast<SqlParameter>().Select(p => p.Value));
            var stepCmd = (SqlCommand)source.Commands[1];
            Assert.StartsWith("UPDATE Documents SET NextStep = @p0, Lock = @p1, Status = @p2,", stepCmd.CommandText);
            // The new step is passed as the int 40, not as a string.
            Assert.Equal(40, stepCmd.Parameters["@p0"].Value);
            Assert.Equal(4, source.Commands.Count);
            // The recover command sets the Ready status, passed as a string parameter.
            Assert.Equal(((int)DocumentStatus.Ready).ToString(), ((SqlCommand)source.Commands[2]).Parameters["@p0"].Value);
            Assert.Equal("UPDATE Documents SET Status = @p0, Lock = @p1 WHERE  Status = " + (int)DocumentStatus.Error + "  AND ( Workflow = 'WF' ) ", source.Commands[2].CommandText);
            Assert.Equal("DELETE FROM Documents WHERE  Status = " + (int)DocumentStatus.Deleted + " ", source.Commands[3].CommandText);
        }

        [Fact]
        public void SqlServerPathEndsAtTheClosedPort()
        {
            // Binding port 0 and stopping the listener yields a free port that nothing listens on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new SqlServer();
            // Initialize returns true without making a connection.
            Assert.True(server.Initialize($"Data Source=127.0.0.1,{port};Initial Catalog=Workflow;User ID=u;Password=p;Connect Timeout=3"));
            var queries = new ObservationSqlQueries(server);

            // The read query returns an empty list when it cannot connect, whereas the action
            // below throws SqlException.
            Assert.Empty(queries.GetWorkflows());
            Assert.False(server.CheckConnection());
            Assert.Throws<SqlException>(() => queries.DocumentActionChangeStatus(new[] { "a" }, "1"));
        }

        [Fact]
        public void ProcessesAreFoundByName()
        {
            var own = Process.GetCurrentProcess().ProcessName;
            // The test process finds itself by name, and StartStationProcess returns false for
            // that name.
            Assert.True(AdminSystemCommands.QueryStationProcessRunning(own));
            Assert.False(AdminSystemCommands.StartStationProcess(own));
            Assert.False(AdminSystemCommands.QueryStationProcessRunning("no-such-station-" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void DeleteDocumentFromStorageRemovesTheStoredDocument()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var config = new WorkflowFullConfigData();
            var storage = new ServerFileSystemStorage(config);
            storage.Initialize(new Dictionary<string, string> { { WorkflowKeyConstants.InternalStorageRootLocation, root } }, config);
            var doc = new DocumentContainer();
            doc.Header.DocumentId = Guid.NewGuid();
            Assert.True(storage.SaveDocument(doc, 1));

            // Each entry is the storage location and the document id joined by ';'.
            AdminSystemCommands.DeleteDocumentFromStorage(root, new[] { doc.Header.StorageLocation + ";" + doc.Header.DocumentId }, config);

            Assert.False(storage.LoadDocument(ref doc, 1, null));
            // An entry without the ';' separator throws IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => AdminSystemCommands.DeleteDocumentFromStorage(root, new[] { "no-separator" }, config));
        }

        [Fact]
        public void StationMessagesAreReadFromTheEventLog()
        {
            // Mono keeps a "local" event log in files under the given folder.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Must be set before the first EventLog call, so that the log goes to this new folder.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
            // The source is created only if the log folder does not know it yet.
            if (!EventLog.SourceExists("ProcessingWorkflow"))
                EventLog.CreateEventSource("ProcessingWorkflow", "Valreza");
            EventLog.WriteEntry("ProcessingWorkflow", "<Msg><Info>exportiert</Info><Station>Export</Station><StationId>7</StationId><Docid>d1</Docid><Step>50</Step></Msg>", EventLogEntryType.Information);
            EventLog.WriteEntry("ProcessingWorkflow", "kein XML", EventLogEntryType.Warning);
            EventLog.WriteEntry("ProcessingWorkflow", "<Msg><Info>andere</Info><StationId>8</StationId></Msg>", EventLogEntryType.Error);

            // Filtering by "Export" leaves only the first entry, and an empty filter returns two
            // of the three entries.
            var messages = new ObservationSystemQueries().GetStationMessages("Export");

            var m = Assert.Single(messages);
            // Info maps to Message, Docid to DocumentId, and the entry type's name to MessageType.
            Assert.Equal(new[] { "exportiert", "7", "d1", "50", "Information" }, new[] { m.Message, m.StationId, m.DocumentId, m.Step, m.MessageType });
            Assert.Equal(2, new ObservationSystemQueries().GetStationMessages("").Count);
        }
    }
}
