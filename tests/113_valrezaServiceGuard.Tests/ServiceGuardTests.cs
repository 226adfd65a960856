/*
 * Service guard tests. A subclass replaces the service-manager calls with in-memory collections,
 * so Check can be driven with chosen clock times. Run(config) comes before the Check calls, each
 * of which receives the time to judge against. A second test starts the built program under mono
 * as a console and waits until its error reaches both the console output and a log file beside the
 * program.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using valreza.ServiceGuard;
using Xunit;

public class ServiceGuardTests
{
    // Answers for the Windows service manager, which Mono lacks.
    private class RecordingGuard : ServiceGuard
    {
        public readonly HashSet<string> Running = new HashSet<string>();
        public readonly Dictionary<string, string> StartModes = new Dictionary<string, string>();
        public readonly List<string> Started = new List<string>();
        protected override bool IsRunning(string serviceName) => Running.Contains(serviceName);
        protected override string GetStartMode(string serviceName, bool ignoreCache) => StartModes[serviceName];
        protected override void StartService(string serviceName) => Started.Add(serviceName);
    }

    [Fact]
    public void Check_StartsAutomaticServiceNotRunningLongerThanMaxNotStartedTime()
    {
        var config = ServiceGuardConfig.Default;
        // Both ";" and "," with spaces are expected to separate the names into A, B and C.
        config.ServicesToCheck = "A; B,C";
        config.CheckIntervallInSeconds = 3600;
        config.MaxNotStartedTimeInSeconds = 90000; // milliseconds -> 90 s
        using (var guard = new RecordingGuard())
        {
            guard.StartModes["A"] = "Auto";
            guard.StartModes["B"] = "Manual";
            guard.StartModes["C"] = "Auto";
            guard.Running.Add("C");
            guard.Run(config);
            var now = DateTime.Now;

            // Setup: A is Auto and stopped, B is Manual, C runs. At +0 s and +60 s, A has been
            // down for less than 90 s, so nothing is started.
            guard.Check(now);
            guard.Check(now.AddSeconds(60));
            Assert.Empty(guard.Started);

            // At +91 s, A exceeds the limit and is the only service started. B is skipped for its
            // start mode and C because it is running.
            guard.Check(now.AddSeconds(91));
            Assert.Equal(new[] { "A" }, guard.Started);

            guard.Running.Add("A");
            // Once A runs, a later check starts nothing more, so Started still holds one entry.
            guard.Check(now.AddSeconds(200));
            Assert.Single(guard.Started);
        }
    }

    [Fact]
    public void TheConsoleStartLogsTheGuardsErrorsToTheConsoleAndTheLogFileBesideTheProgram()
    {
        // CodeBase is a file URI, and LocalPath turns it into the path of the guard's program
        // file.
        var exe = new Uri(typeof(ServiceGuard).Assembly.CodeBase).LocalPath;
        var serviceName = "Guarded" + Guid.NewGuid().ToString("N");
        // The random service name cannot exist, so the first check after one second must fail and
        // be logged.
        var info = new ProcessStartInfo("mono", "\"" + exe + "\" /debugconsole /ServicesToCheck=" + serviceName + " /Checkinterval=1")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        using (var guard = Process.Start(info))
        {
            // Both streams are read asynchronously from the start, so a full pipe buffer cannot
            // block the child process.
            var error = guard.StandardError.ReadToEndAsync();
            var output = guard.StandardOutput.ReadToEndAsync();
            // The first check runs after one second; Mono has no service manager, so the guard logs an error.
            var expected = "Dienst '" + serviceName + "' konnte nicht geprüft oder gestartet werden.";
            var log = Path.Combine(Path.GetDirectoryName(exe), "log", "ServiceGuard.log");
            // Polls every 250 ms for up to 30 s until the log file holds the expected message.
            for (var waited = 0; waited < 30000 && !(File.Exists(log) && ReadShared(log).Contains(expected)); waited += 250)
                Thread.Sleep(250);
            // An empty line on standard input is what the test uses to end the console run; Kill
            // is the fallback after 30 s.
            guard.StandardInput.WriteLine();
            if (!guard.WaitForExit(30000))
                guard.Kill();

            Assert.Contains(expected, output.Result + error.Result);
            Assert.Contains(expected, ReadShared(log));
        }
    }

    private static string ReadShared(string path)
    {
        // FileShare.ReadWrite lets the log be read while the guard process may still hold it open
        // for writing.
        using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            return reader.ReadToEnd();
    }
}
