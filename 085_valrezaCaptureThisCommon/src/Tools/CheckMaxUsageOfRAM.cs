/*
 * Keeps the current process's private memory in check. It reads private bytes in megabytes and,
 * above the limit, forces a collection through GarbageCollectorHelper. If shutdown is allowed, it
 * measures again. When the process is still over the limit and the machine has under 1024 MB
 * available, it logs a fatal message and ends the process with exit code 0. Available memory comes
 * from the Windows "Memory\Available MBytes" performance counter.
 */
using System;
using System.Diagnostics;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    public static class CheckMaxUsageOfRAM
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CheckMaxUsageOfRAM));
         
        public static void CheckForMemoryUsage(bool shutDownOnMaximum = true, int maxSizeInMB = 0)
        {
            Process p = Process.GetCurrentProcess();
            // Both divisions truncate, so 5,000,000,000 bytes gives 4768 MB. Because the test is a
            // strict greater-than on that truncated value, 4096.9 MB still counts as within a 4096
            // limit.
            long pid = p.PrivateMemorySize64 / 1024 / 1024;

            if (maxSizeInMB <= 0)
            {
                maxSizeInMB = 4096; // Max 4GB
            }

            if (pid > maxSizeInMB )
            {
                // The forced collection runs whenever the limit is passed, even with
                // shutDownOnMaximum false, but it is skipped while another collection through the
                // helper is running.
                GarbageCollectorHelper.Collect(true);
                if (shutDownOnMaximum)// We restart when CaptureService uses more than 4GB of RAM to avoid crashes because of OutOfMemory!
                {
                    // Process caches its memory values until Refresh, so without this the second
                    // reading would repeat the figure from before the collection.
                    p.Refresh();
                    pid = p.PrivateMemorySize64 / 1024 / 1024;

                    if (pid > maxSizeInMB)
                    {
                        try
                        {
                            float availableSize = GetAvailableMemoryInMB();

                            if (availableSize < (1024)) // <1GB
                            {
                                _log.Fatal(String.Format("Exit Process by Memory Usage: {0} MB and Available Memory {1} MB - Wait for Restart by ServiceGuard",pid,availableSize));
                                Environment.Exit(0);
                            }
            
                        }
                        catch (Exception e)
                        {
                            // A failing counter read is only logged, and the process keeps
                            // running.
                            _log.Error(e);
                        }
                    }
                }
            } 
        }

        public static float GetAvailableMemoryInMB()
        {
            using (var ramCounter = new PerformanceCounter("Memory", "Available MBytes"))
            {
                var availableRAM = ramCounter.NextValue();
                return availableRAM;
            }
        }

    }
}
