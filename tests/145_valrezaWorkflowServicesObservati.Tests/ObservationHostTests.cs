using System;
using System.Net;
using System.Net.Sockets;
using Moq;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Workflow;
using Xunit;

namespace valreza.Workflow.Services.Observation.Host.Tests
{
    public class ObservationHostTests
    {
        /// <summary>
        /// The host's five-minute job: the health check with the default profile's settings
        /// (skipped when they disable it), then the stored lookup conflicts either way.
        /// </summary>
        [Fact]
        public void ThePeriodicTaskChecksHealthUnlessDisabledAndProcessesTheStoredConflicts()
        {
            var profile = new Profile();
            var profiles = new Mock<IProfileService>();
            profiles.Setup(p => p.GetDefaultProfile()).Returns(profile);
            var settings = new HealthMonitorSettings();
            var health = new Mock<IHealthMonitorService>();
            health.Setup(h => h.GetHealthMonitorSettingsFromProfile(profile)).Returns(settings);
            var conflicts = new Mock<ILookupConflictService>();
            IoC_Kernel.Kernel.Instance.Rebind<IProfileService>().ToConstant(profiles.Object);
            IoC_Kernel.Kernel.Instance.Rebind<IHealthMonitorService>().ToConstant(health.Object);
            IoC_Kernel.Kernel.Instance.Rebind<ILookupConflictService>().ToConstant(conflicts.Object);

            WorkflowObservationHostService.PeriodicObservationTask();
            settings.IsHealthCheckDisabled = true;
            WorkflowObservationHostService.PeriodicObservationTask();

            health.Verify(h => h.CheckHealth(settings), Times.Once);
            conflicts.Verify(c => c.ProcessStoredConflicts(), Times.Exactly(2));
        }

        /// <summary>
        /// The start tests the SQL Server connection (30 seconds) before it opens the observation
        /// service: with no database it does not start, and nothing answers on its port.
        /// </summary>
        [Fact]
        public void TheStartEndsAtTheDatabaseConnectionBeforeTheServiceOpens()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (var service = new WorkflowObservationHostService())
            {
                Assert.ThrowsAny<Exception>(() => service.StartAsConsole(new[] { "/debugconsole", "/Workflow=127.0.0.1", "/Port=" + port }));
            }
            using (var client = new TcpClient())
                Assert.ThrowsAny<SocketException>(() => client.Connect(IPAddress.Loopback, port));
        }
    }
}
