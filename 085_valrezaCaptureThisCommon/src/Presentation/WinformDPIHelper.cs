/*
 * Sets the process DPI awareness through Win32, trying SetProcessDpiAwarenessContext with
 * UNAWARE_GDISCALED, then UNAWARE, and, only if that path throws, the older shcore
 * SetProcessDpiAwareness with UNAWARE. Results are reported through debug output; only an
 * exception from the last attempt is also logged.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using System;
using System.Runtime.InteropServices;

namespace valreza.CaptureThis.Common.Presentation
{
    public static class WinformDPIHelper
    {
        /// <summary>
        /// Values of the DPI_AWARENESS_CONTEXT pseudo-handles, passed as pointer-sized handles.
        /// </summary>
        private enum DPI_AWARENESS_CONTEXT : int
        {
            UNAWARE = -1,
            SYSTEM_AWARE = -2,
            PER_MONITOR_AWARE = -3,
            PER_MONITOR_AWARE_V2 = -4,
            UNAWARE_GDISCALED = -5
        }

        private enum DPI_AWARENESS : int
        {
            UNAWARE = 0,
            SYSTEM_AWARE = 1,
            PER_MONITOR_AWARE = 2
        }

        [DllImport("user32.dll", SetLastError = false, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool SetProcessDpiAwarenessContext(IntPtr value);

        [DllImport("shcore.dll", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.U4)]
        static extern int SetProcessDpiAwareness(DPI_AWARENESS value);

        public static void SetDpiAwareness()
        {
            try
            {
                // The negative enum value goes through int into IntPtr, which sign-extends it, so
                // -5 becomes the matching pointer-sized pseudo-handle in 32- and 64-bit processes
                // alike.
                var successful = SetProcessDpiAwarenessContext(new IntPtr((int)DPI_AWARENESS_CONTEXT.UNAWARE_GDISCALED));

                if (successful)
                {
                    DebugCTTools.WriteLine4Debug("Set process DPI awareness-context to '" + DPI_AWARENESS_CONTEXT.UNAWARE_GDISCALED.ToString() + "'.");
                    return;
                }

                // A false result from the first call falls back to plain UNAWARE; only exceptions,
                // not false results, reach the shcore fallback.
                successful = SetProcessDpiAwarenessContext(new IntPtr((int)DPI_AWARENESS_CONTEXT.UNAWARE));

                if (successful)
                {
                    DebugCTTools.WriteLine4Debug("Set process DPI awareness-context to '" + DPI_AWARENESS_CONTEXT.UNAWARE.ToString() + "'.");
                    return;
                }

                DebugCTTools.WriteLine4Debug("Set process DPI awareness-context failed for any reason.");
            }
            catch
            {
                try
                {
                    // Reached when the block above throws, for example EntryPointNotFoundException
                    // where user32 lacks the context function.
                    int ret = SetProcessDpiAwareness(DPI_AWARENESS.UNAWARE);

                    // The function returns an HRESULT, and 0 means success.
                    if (ret == 0)
                    {
                        DebugCTTools.WriteLine4Debug("Set process DPI awareness to '" + DPI_AWARENESS.UNAWARE.ToString() + "'.");
                        return;
                    }

                    DebugCTTools.WriteLine4Debug("Set process DPI awareness failed for any reason.");
                }
                catch (Exception ex)
                {
                    DebugCTTools.WriteLine4Debug("Set process DPI awareness failed: " + ex.Message);
                    LogManager.GetLogger(typeof(WinformDPIHelper)).Error(ex);
                }
            }
        }
    }
}
