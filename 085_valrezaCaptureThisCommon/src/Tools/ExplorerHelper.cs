using System.Diagnostics;
using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// Öffnet einen Ordner im Explorer des Systems.
    /// </summary>
    public static class ExplorerHelper
    {
        /// <summary>
        /// Mit createIfMissing wird der Ordner vorher angelegt; ohne Ordner gibt es keinen Prozess.
        /// </summary>
        public static Process OpenWindowsExplorer(string path, bool createIfMissing = false)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;
            if (createIfMissing && !Directory.Exists(path)) Directory.CreateDirectory(path);
            if (!Directory.Exists(path)) return null;
            return Process.Start(new ProcessStartInfo("explorer.exe", "\"" + path + "\"") { UseShellExecute = true });
        }
    }
}
