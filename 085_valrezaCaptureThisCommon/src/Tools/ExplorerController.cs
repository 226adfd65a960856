/*
 * Opens Explorer windows and remembers each Process per folder in a static dictionary, so a
 * repeated request for the same folder returns the stored Process instead of opening another
 * window. Both open methods return null without doing anything in non-interactive sessions. Clear
 * forgets every remembered entry.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace valreza.CaptureThis.Common.Tools
{
    public static class ExplorerController
    {
        private static readonly Dictionary<string, Process> _openedList = new Dictionary<string, Process>();

        public static Process OpenAndRememberExplorer(string path)
        {
            if (!System.Environment.UserInteractive)
            {
                return null;
            }

            // The key is the folder itself, or a file's containing directory, so C:\a\b.txt is
            // keyed under C:\a. When GetDirectoryName yields null, the raw path is used as the
            // key.
            string pathKey = Directory.Exists(path) ? path : Path.GetDirectoryName(path) ?? path;

            if (_openedList.ContainsKey(pathKey))
            {
                var process = _openedList[pathKey];
                return process;
            }

            var proc = OpenExplorer(path);
            _openedList[pathKey] = proc;

            return _openedList[pathKey];
        }

        public static Process OpenExplorer(string path)
        {
            if (!System.Environment.UserInteractive)
            {
                return null;
            }

            return ExplorerHelper.OpenWindowsExplorer(path, true);
        }

        public static void Clear()
        {
            _openedList.Clear();
        }
    }
}
