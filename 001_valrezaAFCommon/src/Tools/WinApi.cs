using System;
using System.Runtime.InteropServices;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Aufrufe der Windows-API für Konsole und Fensternachrichten. Außerhalb von Windows (Mono unter Linux)
    /// hat der Prozess sein Terminal schon und es gibt keine Fensternachrichten: die Aufrufe tun dort nichts
    /// und geben false bzw. 0.
    /// </summary>
    public static class WinApi
    {
        public const int HWND_BROADCAST = 0xffff;
        private const int ATTACH_PARENT_PROCESS = -1;

        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// True, nachdem <see cref="CreateConsole"/> oder <see cref="AllocConsole"/> eine Konsole geöffnet hat.
        /// </summary>
        public static bool ConsoleCreated { get; private set; }

        /// <summary>
        /// Öffnet eine Konsole; ohne alwaysCreateNewConsole wird zuerst die Konsole des aufrufenden Prozesses genutzt.
        /// </summary>
        public static void CreateConsole(bool alwaysCreateNewConsole = true)
        {
            if (!IsWindows) return;
            if (!alwaysCreateNewConsole && NativeAttachConsole(ATTACH_PARENT_PROCESS))
            {
                ConsoleCreated = true;
                return;
            }
            AllocConsole();
        }

        public static bool AllocConsole()
        {
            if (!IsWindows) return false;
            ConsoleCreated = NativeAllocConsole() || ConsoleCreated;
            return ConsoleCreated;
        }

        public static bool FreeConsole()
        {
            if (!IsWindows) return false;
            ConsoleCreated = false;
            return NativeFreeConsole();
        }

        public static int RegisterWindowMessage(string format, params object[] args)
        {
            return IsWindows ? NativeRegisterWindowMessage(string.Format(format, args)) : 0;
        }

        public static bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            return IsWindows && NativePostMessage(hwnd, msg, wparam, lparam);
        }

        [DllImport("user32", EntryPoint = "PostMessage")]
        private static extern bool NativePostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode)]
        private static extern int NativeRegisterWindowMessage(string message);

        [DllImport("kernel32", EntryPoint = "AllocConsole")]
        private static extern bool NativeAllocConsole();

        [DllImport("kernel32", EntryPoint = "FreeConsole")]
        private static extern bool NativeFreeConsole();

        [DllImport("kernel32", EntryPoint = "AttachConsole")]
        private static extern bool NativeAttachConsole(int processId);
    }
}
