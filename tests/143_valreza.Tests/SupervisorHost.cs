/*
 * Starts the supervisor host assembly under mono as a separate process for the length of one test.
 * A free port is found by letting a loopback listener pick one and closing it again; that port is
 * passed to both the host and the callback. The learning database in the arguments points at port
 * 1 with a two-second connect timeout, so it can never be reached. The callback runs only after
 * the host prints that its service is available, and afterwards the host is always stopped through
 * standard input, or killed if it has not ended within 20 s.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using valreza.Workflow.TransportLayer.Host;
using Xunit;

namespace valreza.Workflow.Services.Stations.Tests
{
    /// <summary>
    /// Runs the supervisor's host program on a free port of 127.0.0.1, its learning database on a
    /// closed port, for the time of a station's test.
    /// </summary>
    internal static class SupervisorHost
    {
        public static void Run(Action<string> withPort)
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
            // Lets mono resolve file paths regardless of case and separator style.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var available = new ManualResetEvent(false);
            using (var host = new Process { StartInfo = info })
            {
                // Data is null once the output stream ends, so it is checked before Contains.
                host.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("service is available")) available.Set(); };
                host.Start();
                host.BeginOutputReadLine();
                try
                {
                    // Fails the test if the host is not serving within 60 s; the finally block
                    // still stops the host.
                    Assert.True(available.WaitOne(60000));
                    withPort(port);
                }
                finally
                {
                    // An empty line on standard input ends the console host, and Kill is the
                    // fallback after 20 s.
                    host.StandardInput.WriteLine();
                    if (!host.WaitForExit(20000)) host.Kill();
                }
            }
        }
    }
}
