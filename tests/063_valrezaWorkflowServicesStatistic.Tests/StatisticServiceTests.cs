using System;
using Moq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Tests.Shared;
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
        /// The console start as a user runs it, with its learning database on a closed port: the
        /// set-up ends at the connection, so the service does not report itself available and the
        /// program ends with the error.
        /// </summary>
        [Fact]
        public void TheConsoleStartWithoutItsDatabaseReportsTheErrorAndEnds()
        {
            var (_, output) = ProgramRunner.Run(typeof(WorkflowStatisticService), null, "/debugconsole", "/Workflow=127.0.0.1", "/Port=1",
                "/LearningDB=Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=;Connect Timeout=2");

            Assert.Contains("SqlException", output);
            Assert.DoesNotContain("The Statistic service is available.", output);
        }
    }
}
