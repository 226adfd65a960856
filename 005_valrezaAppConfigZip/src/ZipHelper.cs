using System;
using System.IO.Compression;

namespace valreza.AppConfigZip
{
    /// <summary>
    /// Fach-Logik zum Hinzufügen von Dateien in bestehende/neue ZIP-Archive.
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// Fügt eine Datei in eine bestehende ZIP-Datei hinzu.
        /// </summary>
        /// <param name="zipPath">Der absolute Pfad zur ZIP-Datei.</param>
        /// <param name="fileToAdd">Der absolute Pfad zur Datei, die in das ZIP-Archiv hinzugefügt werden soll.</param>
        public static void Zip(string zipPath, string fileToAdd)
        {
            // Guards are repeated here so the helper rejects bad paths even when called from
            // somewhere other than Main; null, empty and whitespace-only paths all throw
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(zipPath))
                throw new ArgumentException("Pfad zur ZIP-Datei darf nicht leer sein.", nameof(zipPath));

            if (string.IsNullOrWhiteSpace(fileToAdd))
                throw new ArgumentException("Pfad zur Quelldatei darf nicht leer sein.", nameof(fileToAdd));

            if (!System.IO.File.Exists(fileToAdd))
                throw new System.IO.FileNotFoundException("Die anzuheftende Datei wurde nicht gefunden.", fileToAdd);

            // The entry name is the bare file name, so every entry lands at the archive root and
            // source directories are not kept.
            string fileName = System.IO.Path.GetFileName(fileToAdd);

            // Wenn die ZIP-Datei noch nicht existiert, legen wir sie neu an
            if (!System.IO.File.Exists(zipPath))
            {
                // Create mode is used only when no archive file exists at the path yet.
                using (var zip = System.IO.Compression.ZipFile.Open(zipPath, System.IO.Compression.ZipArchiveMode.Create))
                {
                    zip.CreateEntryFromFile(fileToAdd, fileName);
                }
            }
            else
            {
                // Andernfalls öffnen wir die bestehende ZIP-Datei im Update-Modus
                using (var zip = System.IO.Compression.ZipFile.Open(zipPath, System.IO.Compression.ZipArchiveMode.Update))
                {
                    // Falls die Datei bereits im Archivinnern existiert, entfernen wir sie vorher
                    var existingEntry = zip.GetEntry(fileName);
                    // Deleting first keeps a single entry per name; without it, Update mode would
                    // add a second entry with the same name.
                    existingEntry?.Delete();

                    zip.CreateEntryFromFile(fileToAdd, fileName);
                }
            }
        }
    }
}
