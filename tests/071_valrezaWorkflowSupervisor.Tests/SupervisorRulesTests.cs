/*
 * Checks rules that the supervisor keeps in its SQL builders and in its config state. The document
 * pick filters by step, lock, statuses, clients and profile, and it orders by priority. Numeric
 * ids are parsed before they reach SQL text, and string values such as a document id go in as
 * parameters. Stations are flagged for a reload only after a settings change that is newer than
 * their recorded load. Each test builds the query objects directly and compares the command text.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.TimeLog;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Supervisor;
using valreza.Workflow.Supervisor.SqlQueries;
using Xunit;

namespace valreza.Workflow.Supervisor.Tests
{
    /// <summary>
    /// The rules of the document queue that the supervisor applies before its SQL reaches the
    /// workflow database; the calls through its service are tested in 147's tests.
    /// </summary>
    public class SupervisorRulesTests
    {
        [Fact]
        public void TheExportPicksItsStatusesOfTheStationsClientsInPriorityOrder()
        {
            // Besides the queue name, the profile name and step 5, the call passes three statuses
            // and client ids 1 and 2. The remaining arguments are left empty or at their defaults.
            var pick = new PickNextDoc("Rechnungen", "O'Brien", 5,
                new List<DocumentStatus> { DocumentStatus.Ready, DocumentStatus.Pending, DocumentStatus.CompleteAndValid },
                0, new List<int> { 1, 2 }, null, Guid.Empty, false, DateTime.MinValue);
            string sql = pick.BuildSqlCommand().CommandText;

            Assert.StartsWith("SELECT  [Id], Lock  FROM Documents WHERE", sql);
            Assert.Contains("(NextStep = 5) AND (Lock <= 0)", sql);
            // The statuses appear as their numeric values, in the order of the list that was
            // passed.
            Assert.Contains("Status IN (1,14,8)", sql);
            // Documents without a client are picked as well as those of clients 1 and 2.
            Assert.Contains("AND (ClientId in (1,2) OR ClientId IS NULL)", sql);
            // The apostrophe in the profile name is doubled inside the SQL literal.
            Assert.Contains("(AssignedProfileName = 'O''Brien')", sql);
            Assert.EndsWith("ORDER BY  Prio1, Prio2, CreationTime ", sql);

            // The highest priority of a step is the first row in descending order.
            Assert.Equal("SELECT TOP 1  Prio2  FROM Documents WHERE  NextStep = '3'  ORDER BY  Prio2 DESC ",
                new GetMaxPrio2("3").BuildSqlCommand().CommandText);
        }

        [Fact]
        public void OpeningChecksTakeOnlyNumbersIntoTheirSql()
        {
            // The id argument holds SQL text, and construction fails with FormatException, so only
            // numbers reach the command.
            Assert.Throws<FormatException>(() => new CheckCanOpen("A", "1) OR (1=1", "1", "1"));

            var tracking = new TrackingRepository.CreateTrackingEntrySQL("T", "D'1", "3", "user", DateTime.Now).BuildSqlCommand();
            Assert.Equal("INSERT INTO Tracking (Id, DocId, StationId, CurrentUser, StartTime) VALUES (@p0, @p1, @p2, @p3, @p4)", tracking.CommandText);
            // The document id is passed as parameter @p1, so its apostrophe arrives unchanged
            // instead of being quoted into the text.
            Assert.Equal("D'1", tracking.Parameters[1].Value);
        }

        [Fact]
        public void StationsAreToldToReloadOnlyAfterAChangeOfTheSettings()
        {
            var loads = new LastClientConfigSettingsLoad();
            var station = new WorkstationConfigData { Id = "3", Name = "Erkennung", Type = StationType2.Recognition };
            // This records the current time as the station's last load, so no change shows until
            // LastConfigSettingsChange moves past it.
            loads.SetConfigSettingsLoad(station);
            Assert.False(loads.HasConfigSettingsChanged(station));

            loads.LastConfigSettingsChange = DateTime.Now.AddMinutes(1);
            Assert.True(loads.HasConfigSettingsChanged(station));
            // A station whose load was never recorded reports no change.
            Assert.False(loads.HasConfigSettingsChanged(new WorkstationConfigData { Id = "9", Type = StationType2.Monitor }));

            var config = new WorkflowFullConfigData
            {
                ProcessingConfigDataByStep = new Dictionary<int, List<WorkstationConfigData>> { { 3, new List<WorkstationConfigData> { station } } }
            };
            // Step 3 holds a recognition station, so the converter maps step 3 to
            // Station_Recognition.
            Assert.Equal(TimeLogActionType.Station_Recognition, new TimeLogActionTypeConverter().Create(3, config));
        }
    }
}
