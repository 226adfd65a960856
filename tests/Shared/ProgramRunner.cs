using System;
using System.Diagnostics;
using System.Linq;

namespace valreza.Tests.Shared
{
    /// <summary>Starts a program of the build under Mono, as its users start it, and returns its exit code and output.</summary>
    public static class ProgramRunner
    {
        public static (int ExitCode, string Output) Run(Type typeOfProgram, string workingDirectory, params string[] args)
        {
            // The code base is where the program was built, beside its libraries (Location may be a shadow copy).
            var exe = new Uri(typeOfProgram.Assembly.CodeBase).LocalPath;
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                WorkingDirectory = workingDirectory ?? Environment.CurrentDirectory
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                    process.Kill();
                return (process.ExitCode, output + error.Result);
            }
        }
    }
}
