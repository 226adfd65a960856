/*
 * Hosts the workflow observation service over WCF on local ports and talks to it through
 * ObservationProxyImpl, with the station configuration supplied by a fixed stub in the kernel.
 * Observe replaces the static WorkflowAdminObservervation used by the service implementation and
 * initializes it against a database that cannot be reached. Reads therefore come back empty and
 * actions fail with a message. The second test writes a shell script as the station's service name
 * and counts its runs in a marker file. That count shows whether a Start command ran locally, was
 * forwarded to another host, or failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Admin.ObservationLayer;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using Xunit;

namespace valreza.Workflow.Admin.ObservationLayer.Tests
{
    /// <summary>
    /// Returns the same Config for any workflow id and an empty settings dictionary.
    /// </summary>
    internal class FixedStationConfig : IStationConfigService
    {
        public WorkflowFullConfigData Config;
        public WorkflowFullConfigData GetWorkflowStationConfigData(string wfid) => Config;
        public Dictionary<string, string> LoadConfigSettings() => new Dictionary<string, string>();
        public valreza.AF.Core.Services.IService ReuseUnitOfWork(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork) => this;
    }

    public class ObservationServiceTests
    {
        /// <summary>Hosts the service as 145 does: its type at "WorkflowObservationService" of the given port.</summary>
        private static ServiceHost Host(string port)
        {
            // The host listens only on the loopback address.
            var uri = ServicePortHelper.CreateUri("WorkflowObservationService", "127.0.0.1", port, false);
            var host = ServicePortHelper.CreateHost(typeof(WorkflowObservationServiceImpl), uri);
            host.AddServiceEndpoint(typeof(IWorkflowObservationService), ServicePortHelper.CreateDefaultBinding(uri), "");
            host.Open();
            // A forwarded command addresses ".../WorkflowObservationService" without the base address's trailing slash, which Mono's address filter tells apart.
            foreach (System.ServiceModel.Dispatcher.ChannelDispatcher dispatcher in host.ChannelDispatchers)
                foreach (var endpoint in dispatcher.Endpoints) endpoint.AddressFilter = new System.ServiceModel.Dispatcher.MatchAllMessageFilter();
            return host;
        }

        /// <summary>
        /// Must run before the host serves calls, because the service implementation reads this
        /// static field.
        /// </summary>
        private static void Observe()
        {
            // SQL Server is not here: a closed port on this machine.
            WorkflowObservationServiceImpl.WorkflowAdminObservervation = new WorkflowAdminObservervation();
            // Connect Timeout=2 keeps each failing query to about two seconds.
            WorkflowObservationServiceImpl.WorkflowAdminObservervation.Initialize("Data Source=127.0.0.1,1;Initial Catalog=Workflow;User ID=sa;Password=x;Connect Timeout=2");
        }

        [Fact]
        public void AdminClientReadsWorkflowsAndRunsActionsUpToTheDatabase()
        {
            Observe();
            var station = new WorkstationConfigData { Id = "7", Name = "Erkennung", ProcessingStep = 10, ServiceName = "ValrezaWorkflowStationRecognitionService", StationType = "A" };
            // The hosted service resolves station configuration through the kernel, so this stub
            // answers the request for workflow WF.
            IoC_Kernel.Kernel.Instance.Rebind<IStationConfigService>().ToConstant(new FixedStationConfig
            {
                Config = new WorkflowFullConfigData { Id = "WF", ProcessingConfigDataByStep = new Dictionary<int, List<WorkstationConfigData>> { { 10, new List<WorkstationConfigData> { station } } } }
            });
            var host = Host("18781");
            var client = new ObservationProxyImpl("127.0.0.1", "18781", false);
            try
            {
                Assert.True(client.IsConnected());
                // Step 10 maps to the one station, so its service name comes back through the
                // proxy.
                Assert.Equal("ValrezaWorkflowStationRecognitionService", client.GetWorkflowConfigData("WF").GetConfigData(10).ServiceName);

                // The queries go to the database: a failed read gives no workflows, a failed action its error.
                Assert.Empty(client.GetWorkflows());
                // The status is sent as its numeric text through the D format.
                var changed = client.DocumentActionChangeStatus(new List<string> { "D1" }, DocumentStatus.Ready.ToString("D"));
                Assert.False(changed.BoolValue);
                Assert.False(string.IsNullOrEmpty(changed.StringValue));
            }
            finally
            {
                client.Close();
                host.Close();
            }
        }

        [Fact]
        public void SendCommandStartsALocalStationOrForwardsItToTheStationsUrl()
        {
            Observe();
            var dir = Path.Combine(Path.GetTempPath(), "obs134-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var marker = Path.Combine(dir, "started");
            var script = Path.Combine(dir, "station.sh");
            // The script appends one line per run, so the line count tells how many starts
            // happened.
            File.WriteAllText(script, "#!/bin/sh\necho started >> '" + marker + "'\n");
            // Without the execute bit, the script could not be started as a process.
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();

            var host = Host("18782");
            var client = new ObservationProxyImpl("127.0.0.1", "18782", false);
            ServiceHost remote = null;
            try
            {
                // An interactive station without a URL is started here.
                var station = new WorkstationConfigData { Id = "3", ServiceName = script, StationType = "I" };
                Assert.True(client.StationSendCommand(station, "Start").BoolValue);
                // Start can return before the script has run, so the marker is polled.
                Assert.True(WaitFor(marker, 1));

                // With a URL the command goes to the observation service there; none listening is a failed command.
                station.Url = "127.0.0.1:18783";
                Assert.False(client.StationSendCommand(station, "Start").BoolValue);
                // The failed forward must not have started the script locally either, so the
                // marker still has one line.
                Assert.Single(File.ReadAllLines(marker));

                // A second host on 18783 makes the station's URL reachable.
                remote = Host("18783");
                // The service there runs it itself rather than forwarding it again.
                Assert.True(client.StationSendCommand(station, "Start").BoolValue);
                Assert.True(WaitFor(marker, 2));
            }
            finally
            {
                client.Close();
                host.Close();
                remote?.Close();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart (about ten seconds), until the marker holds at least
        /// the given number of lines. Returns false on timeout.
        /// </summary>
        private static bool WaitFor(string marker, int lines)
        {
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(marker) && File.ReadAllLines(marker).Length >= lines) return true;
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
