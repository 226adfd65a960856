using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using valreza.Workflow.Stations;
using valreza.Workflow.TransportLayer.Host;
using Xunit;

namespace valreza.Workflow.Core.Stations.Tests
{
    /// <summary>
    /// An automatic station as the station services build one on the framework.
    /// </summary>
    public class TestStation : SharedAutoStationAsAService
    {
    }

    /// <summary>
    /// An interactive station as the completion screen builds one on the framework.
    /// </summary>
    public class TestInteractiveStation : InteractiveWorkstationBase
    {
    }

    /// <summary>
    /// A station against the supervisor's host program on 127.0.0.1, whose learning database is on a
    /// closed port.
    /// </summary>
    public class StationLoopTests
    {
        [Fact]
        public void AStationWhoseSupervisorCannotServeGivesUpAfterItsRetries()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();

            var exe = new Uri(typeof(WorkflowSupervisorHostService).Assembly.CodeBase).LocalPath;
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" /debugconsole /Workflow=127.0.0.1 /Port=" + port +
                " \"/LearningDB=Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=;Connect Timeout=2\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var available = new ManualResetEvent(false);
            using (var host = new Process { StartInfo = info })
            {
                host.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("service is available")) available.Set(); };
                host.Start();
                host.BeginOutputReadLine();
                try
                {
                    Assert.True(available.WaitOne(60000));
                    var station = new TestStation { DocumentManager = new SupervisorProxyImpl("127.0.0.1", port, false) };
                    Assert.Throws<ArgumentOutOfRangeException>(() => station.InitializeWithRetry(0));

                    // The connection check runs out of time (30 s), the station waits 1 s and
                    // gives up without initialising.
                    var watch = Stopwatch.StartNew();
                    Assert.False(station.InitializeWithRetry(1));
                    Assert.InRange(watch.Elapsed.TotalSeconds, 31, 60);
                    Assert.Null(station.Identity);
                }
                finally
                {
                    host.StandardInput.WriteLine();
                    if (!host.WaitForExit(20000)) host.Kill();
                }
            }
        }

        [Fact]
        public void AReopenWithNoDocumentLoadedIsSentAsAReopenRequest()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();

            var station = new TestInteractiveStation { DocumentManager = new SupervisorProxyImpl("127.0.0.1", port, false) };
            station.InitializeCommands();

            // No supervisor listens on the port, so the request fails after it was built.
            Assert.False(station.DocumentReopen(RelevantDocumentData.DocHeader));
            Assert.Equal(DocumentControlAction.ReopenDocument, station.CurrentDocument.Header.CurrentAction);
        }
    }
}
