/*
 * Launches a debugger for the current process at most once, only when the lowercased machine name
 * contains one of three markers and a ".DEBUG.txt" file exists in the current directory. It logs
 * the process name and id through ConsoleEx before launching, and reports any exception there
 * instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace valreza.SplitThis.DocumentProcessing.Utilities
{
    public static class AttachDebuggerHelper
    {
        /// <summary>
        /// Set only after a call completes without throwing, whether or not a debugger was
        /// launched, so a failed call lets the next one try again.
        /// </summary>
        private static bool _hasBeenAttached;

        public static void AttachDebugger()
        {
            try
            {
                if (_hasBeenAttached)
                {
                    return;
                }

                var machineName = System.Environment.MachineName.ToLower();
                // Lowercasing first makes the match case-insensitive, e.g. "APP-QA1" becomes
                // "app-qa1" and matches "qa".
                if (new[] {"-na-", "qa", "-st-"}.Any(x => machineName.Contains(x)))
                {
                    var cwd = System.Environment.CurrentDirectory;
                    var fname = Path.Combine(cwd, ".DEBUG.txt");
                    if (new FileInfo(fname).Exists)
                    {
                        var myProc = Process.GetCurrentProcess();
                        var procName = myProc.ProcessName;
                        var pid = myProc.Id;
                        var activeDebugger = Debugger.IsAttached ? "with" : "without";
                        var debugger = Debugger.IsAttached ? "the attached" : "VsJitDebugger";
                        var txt =
                            $"{procName} process id is {pid} and we are running {activeDebugger} debugger (Attaching {debugger})";
                        ConsoleEx.WriteLine(txt);

                        Debugger.Launch();
                    }
                }

                _hasBeenAttached = true;
            }
            catch (Exception exc)
            {
                ConsoleEx.WriteLine($"Error starting debugger: {exc.Message}");
            }
        }
    }
}
