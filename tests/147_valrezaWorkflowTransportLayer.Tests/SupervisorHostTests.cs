/*
 * Runs the supervisor host as a real mono process and calls it through the station proxy, to show
 * how a station sees a supervisor whose learning database is unreachable. FreePort lets the
 * operating system pick an unused loopback port. StartHost launches the host with that port and
 * the closed database, merges its standard output and error into one buffer, and returns only once
 * the host reports that its service is available. The test then expects a timeout from the
 * connection check, an error return from moving a document and the database failure in the host's
 * log, and it always stops the host afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Stations;
using valreza.Workflow.TransportLayer.Host;
using Xunit;

namespace valreza.Workflow.TransportLayer.Tests
{
    /// <summary>
    /// Starts the supervisor's host program on 127.0.0.1 for a learning database on a closed port, as a
    /// station finds it, and calls it through the stations' proxy.
    /// </summary>
    public class SupervisorHostTests
    {
        /// <summary>
        /// Port 1 on the loopback address has no database behind it, and the two-second connect
        /// timeout keeps each failed attempt short.
        /// </summary>
        private const string ClosedDatabase = "/LearningDB=Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=;Connect Timeout=2";

        [Fact]
        public void StationsReachTheSupervisorWhichStopsAtTheDatabaseConnection()
        {
            string port = FreePort();
            // The using only disposes the Process object; ending the host itself is left to the
            // finally block inside.
            using (var host = StartHost(port))
            {
                try
                {
                    var proxy = new SupervisorProxyImpl("127.0.0.1", port, false);
                    var station = new WorkstationConfigData { Name = "Erkennung", Id = "3", ProcessingStep = 3, Type = StationType2.Recognition };

                    // The supervisor initialises on each call and needs its database for that,
                    // so the station's connection check runs out of time.
                    Assert.Throws<TimeoutException>(() => proxy.CheckConnection(2));

                    var doc = new DocumentContainer();
                    doc.Header.DocumentId = Guid.NewGuid();
                    // Unlike the connection check, MoveToStation reports the failure through its
                    // return value instead of throwing.
                    var result = proxy.MoveToStation(doc, station, StationType2.Completion);
                    Assert.Equal(CallReturnValue.CommunicationUnexpectedError, result.ReturnValue);

                    // The supervisor's log beside the program tells where it stopped.
                    var log = string.Concat(Directory.GetFiles(Path.Combine(Path.GetDirectoryName(Exe), "log")).Where(f => f.Contains("[" + host.Id + "]")).Select(ReadShared));
                    // Only log files whose names carry this host's process id in brackets are
                    // read, so logs of other runs beside the same program are ignored; the
                    // expected text must match the host's message character for character.
                    Assert.Contains("Cann't open connection to:Data Source=127.0.0.1,1", log);
                }
                finally
                {
                    // An empty line on standard input stops the console host, and it is killed if
                    // it is still running after 20 s.
                    host.StandardInput.WriteLine();
                    if (!host.WaitForExit(20000)) host.Kill();
                }
            }
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the file be opened while the host still holds it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        private static string FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port.ToString();
        }

        /// <summary>
        /// Starts the host with "/debugconsole" and waits until it serves.
        /// </summary>
        private static string Exe => new Uri(typeof(WorkflowSupervisorHostService).Assembly.CodeBase).LocalPath;

        /// <summary>
        /// Standard error is redirected as well, so whatever the host prints while failing to start
        /// shows up in the assertion message.
        /// </summary>
        private static Process StartHost(string port)
        {
            var info = new ProcessStartInfo("mono", "\"" + Exe + "\" /debugconsole /Workflow=127.0.0.1 /Port=" + port + " \"" + ClosedDatabase + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true
            };
            var output = new StringBuilder();
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var available = new ManualResetEvent(false);
            var process = new Process { StartInfo = info };
            DataReceivedEventHandler read = (s, e) =>
            {
                if (e.Data == null) return;
                // Output and error events arrive on different threads, hence the lock around the
                // shared builder.
                lock (output) output.AppendLine(e.Data);
                if (e.Data.Contains("service is available")) available.Set();
            };
            process.OutputDataReceived += read;
            process.ErrorDataReceived += read;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            Assert.True(available.WaitOne(60000), output.ToString());
            // The caller owns the returned process and has to stop and dispose it.
            return process;
        }
    }
}
