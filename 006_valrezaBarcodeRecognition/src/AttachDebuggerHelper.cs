using System.Diagnostics;
using System;
using System.Threading;
using System.Linq;

namespace valreza.BarcodeRecognition
{
    /// <summary>
    /// Helper that waits for a debugger to attach on development machines
    /// </summary>
    public static class AttachDebuggerHelper
    {
        /// <summary>
        /// Set once a debugger has been seen. Later calls then return at once, even if the debugger
        /// has detached since.
        /// </summary>
        static bool _hasBeenAttached = false;

        /// <summary>
        /// Tries to attach a debugger to a running process
        /// </summary>
        public static void AttachDebugger()
        {
            if (!Debugger.IsAttached)
            {
                // Has already been attached before, so no need to attach again
                if (_hasBeenAttached)
                    return;

                var machineName = Environment.MachineName.ToLower();
                // Only machines whose lower-cased name contains one of these fragments wait. On
                // any other machine the call returns immediately.
                var bStart = new[] { "wksdev1", "wksdev2", "wksdev3" }.Any(x => machineName.Contains(x));

                if (bStart)
                {
                    // wait for debugger to attach
                    for (var i = 0; i < 60; ++i)
                    {
                        // Debugger attached
                        if (Debugger.IsAttached)
                        {
                            _hasBeenAttached = true;
                            Debugger.Break();
                            break;
                        }

                        // Debugger not attached
                        else
                        {
                            // The calling thread blocks for up to 60 one-second polls, about one
                            // minute. The process id is printed so the right process can be picked
                            // to attach to.
                            var message = $"Wait for Debugger [{Process.GetCurrentProcess().Id}]";

                            Console.WriteLine(message);
                            Debug.WriteLine(message);

                            Thread.Sleep(1000);
                        }
                    }
                }
            }
        }
    }
}
