using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Moq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Statistic;
using Xunit;

namespace valreza.Workflow.Services.Statistic.Tests
{
    public class StatisticServiceTests
    {
        /// <summary>
        /// What the service's 750 ms timer runs: the training and statistic queues while the
        /// learning database asks for a run, the housekeeping when it does not. (The service's own
        /// start ends at the SQL Server connection here, before the timer is enabled: the
        /// statistic service stands for the learning database's tables.)
        /// </summary>
        [Fact]
        public void ARunWorksThroughTheQueuesWhileNeededAndHousekeepsWhenIdle()
        {
            var statistic = new Mock<IStatisticService>();
            statistic.SetupSequence(s => s.NeedsStatisticRun()).Returns(true).Returns(false).Returns(false);
            IoC_Kernel.Kernel.Instance.Rebind<IStatisticService>().ToConstant(statistic.Object);

            StatisticServiceImpl.Run();
            foreach (var queue in new[] { ActionType.ProcessedDocuments, ActionType.UnprocessedDocuments, ActionType.FaultProcessedDocuments, ActionType.FaultUnprocessedDocuments })
                statistic.Verify(s => s.RunTrainingRecognition(It.IsAny<Recognize>(), It.IsAny<IArchiveConnection>(), queue), Times.Once);
            statistic.Verify(s => s.RunSupplierStatistic(ActionType.ProcessedDocumentSuppliers), Times.Once);
            statistic.Verify(s => s.RunSupplierStatistic(ActionType.UnprocessedDocumentSuppliers), Times.Once);
            statistic.Verify(s => s.RefreshInvalidStatisticResults(), Times.Never);

            // Idle: entries older than an hour go, at most every 15 minutes; invalid results are refreshed each time.
            StatisticServiceImpl.Run();
            StatisticServiceImpl.Run();
            statistic.Verify(s => s.DeleteQueueAndDocumentEntriesOlderThenDate(It.Is<DateTime>(d => d < DateTime.Now.AddMinutes(-59))), Times.Once);
            statistic.Verify(s => s.RefreshInvalidStatisticResults(), Times.Exactly(2));
            statistic.Verify(s => s.RunTrainingRecognition(It.IsAny<Recognize>(), It.IsAny<IArchiveConnection>(), It.IsAny<ActionType>()), Times.Exactly(4));
        }

        /// <summary>
        /// The console start as a user runs it: the service starts (its learning database is on a
        /// closed port, so its set-up ends at the connection and the timer stays off), waits for the
        /// user and stops.
        /// </summary>
        [Fact]
        public void TheConsoleStartRunsUntilTheUserEndsIt()
        {
            var exe = new Uri(typeof(WorkflowStatisticService).Assembly.CodeBase).LocalPath;
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" /debugconsole /Workflow=127.0.0.1 /Port=1 \"/LearningDB=Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=;Connect Timeout=2\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var output = new StringBuilder();
            var waiting = new ManualResetEvent(false);
            using (var service = new Process { StartInfo = info })
            {
                service.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); if (e.Data != null && e.Data.StartsWith("Press")) waiting.Set(); };
                service.Start();
                service.BeginOutputReadLine();
                Assert.True(waiting.WaitOne(60000), output.ToString());
                Assert.False(service.HasExited);
                service.StandardInput.WriteLine();
                Assert.True(service.WaitForExit(30000));
                Assert.Contains("The Statistic service is available.", output.ToString());
            }
        }
    }
}
