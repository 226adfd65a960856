using System;
using System.IO;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Dateiendungen werden mit oder ohne Punkt angegeben ("pdf" oder ".pdf").
    /// </summary>
    public static class FileTools
    {
        /// <summary>
        /// Vergleicht ohne Groß-/Kleinschreibung, z. B. "a.PDF" hat die Endung "pdf".
        /// </summary>
        public static bool IsExtension(string file, string extension)
        {
            if (string.IsNullOrEmpty(file) || string.IsNullOrEmpty(extension)) return false;
            return string.Equals(Path.GetExtension(file).TrimStart('.'), extension.TrimStart('.'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ersetzt die letzte Endung oder hängt sie an, z. B. "a.tif" mit "pdf" ergibt "a.pdf".
        /// </summary>
        public static string SetExtensionTo(string file, string extension)
        {
            return Path.ChangeExtension(file, "." + extension.TrimStart('.'));
        }

        /// <summary>
        /// Mit overwrite wird eine vorhandene Zieldatei ersetzt, sonst wirft File.Move eine IOException.
        /// </summary>
        public static void Move(string source, string destination, bool overwrite)
        {
            if (overwrite && File.Exists(destination))
            {
                File.Delete(destination);
            }
            File.Move(source, destination);
        }
    }
}
