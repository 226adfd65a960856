using System;
using System.Threading;
using valreza.AF.Common.Tools;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Helpers class to be used in order to enforce an application to only open one time.
    /// </summary>
    public static class StationLocalSingleInstance
    {
        public static string title;
        public static int WM_SHOWFIRSTINSTANCE;
        private static Mutex mutex;

        /// <summary>
        /// Starts this instance.
        /// </summary>
        /// <param name="title">The title.</param>
        public static bool Start(string title)
        {
            bool createdNew = false;

            // An empty title returns false without creating a mutex, which callers read as
            // "another instance exists"; Stop must not be called afterwards, since the mutex is
            // still null.
            if (String.IsNullOrEmpty(title))
                return createdNew;

            // The message is registered under a name built from the title and the assembly GUID,
            // so only instances of the same program and title agree on its number.
            WM_SHOWFIRSTINSTANCE = WinApi.RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|{0}.{1}", new object[] { title, ProgramInfo.AssemblyGuid });

	        // "Local\\" scopes the mutex to the current session, so one instance may run per
	        // logged-on session rather than per machine.
	        string mutexName = $"Local\\{title}.{ ProgramInfo.AssemblyGuid }";

            // if you want your app to be limited to a single instance
            mutex = new Mutex(/*initiallyOwned:*/true, mutexName, out createdNew);
            
            return createdNew;
        }

        /// <summary>
        /// Shows the first instance.
        /// </summary>
        public static void ShowFirstInstance()
        {
            // Broadcast reaches every top-level window, so only a window that listens for
            // WM_SHOWFIRSTINSTANCE reacts.
            WinApi.PostMessage((IntPtr)WinApi.HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public static void Stop()
        {
            // ReleaseMutex throws unless the calling thread owns the mutex, so Stop must run on
            // the thread that called Start and only when Start returned true.
            mutex.ReleaseMutex();
        }
    }
}
