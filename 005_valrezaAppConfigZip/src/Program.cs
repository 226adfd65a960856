/*
 * Validates two command-line arguments (archive path, then source file path) and adds the source
 * file to the archive through ZipHelper.Zip. Each failed check prints a message and ends the
 * process with its own exit code: 1 for an empty archive path, 2 for an empty source path, 3 for a
 * missing source file and 4 for a missing target directory. On success the code is 0. If ZipHelper
 * throws, the code is 5.
 */
using System;

namespace valreza.AppConfigZip
{
    /// <summary>
    /// Einstiegsklasse für die Konsolenanwendung (Executable). Wertet die Befehlszeilenargumente aus und delegiert an Fach-Base-Klassen.
    /// </summary>
    internal class Program
    {
        /// <summary>Haupt-Einstiegspunkt der Anwendung.</summary>
        public static void Main(string[] args)
        {
            Console.WriteLine("=== Valreza.AppConfigZip Tool ===");

            // Standard-Exit-Code: 0 = Erfolg (Success)
            int exitCode = 0;

            // Prüfen, ob 2 Argumente übergeben wurden
            if (args.Length < 2)
            {
                // With fewer than two arguments only the usage is printed; exitCode stays 0, so
                // Main returns normally with exit code 0.
                PrintUsage();
            }
            else
            {
                string zipPath = args[0];
                string filePath = args[1];

                // 1. Prüfen, ob der erste Parameter nicht leer ist
                if (string.IsNullOrWhiteSpace(zipPath))
                {
                    exitCode = 1;
                    Console.WriteLine("Fehler: Der Pfad zur ZIP-Datei wurde nicht angegeben.");
                    PrintUsage();
                    Environment.Exit(exitCode);
                    return;
                }

                // 2. Prüfen, ob der zweite Parameter nicht leer ist
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    exitCode = 2;
                    Console.WriteLine("Fehler: Der Pfad zur Quelldatei wurde nicht angegeben.");
                    PrintUsage();
                    Environment.Exit(exitCode);
                    return;
                }

                // 3. Prüfen, ob der Dateipfad gültig/existent ist
                if (!System.IO.File.Exists(filePath))
                {
                    // Unlike codes 1 and 2, codes 3 and 4 exit without printing the usage text.
                    exitCode = 3;
                    Console.WriteLine($"Fehler: Die Datei \"{filePath}\" wurde nicht gefunden.");
                    Environment.Exit(exitCode);
                    return;
                }

                // 4. Prüfen, ob das Verzeichnis der ZIP-Datei existiert
                string zipDir = System.IO.Path.GetDirectoryName(zipPath);
                // GetDirectoryName returns an empty string for a bare name such as "Archiv.zip",
                // so an archive path without a folder fails here with code 4, even though the
                // current directory exists.
                if (string.IsNullOrWhiteSpace(zipDir) || !System.IO.Directory.Exists(zipDir))
                {
                    exitCode = 4;
                    Console.WriteLine($"Fehler: Das Zielverzeichnis \"{zipDir}\" existiert nicht.");
                    Environment.Exit(exitCode);
                    return;
                }

                // exitCode is set to 5 before the call, so any exception leaves 5 for the finally
                // block; it is reset to 0 only after Zip returns.
                try
                {
                    // 5. Aufruf der Fach-Base-Klasse
                    exitCode = 5;
                    Console.WriteLine($"-> Füge \"{filePath}\" zu \"{zipPath}\" hinzu...");
                    // Zip creates the archive if it is missing, otherwise replaces any entry with
                    // the same bare file name, so equally named sources from different folders
                    // overwrite each other.
                    ZipHelper.Zip(zipPath, filePath);
                    
                    Console.WriteLine("Vorgang erfolgreich abgeschlossen.");
                    exitCode = 0;
                }
                catch (Exception ex)
                {
                    // Only the exception message is shown; exitCode keeps the value 5.
                    Console.WriteLine($" Ein Fehler ist aufgetreten: {ex.Message}");
                }
                finally
                {
                    // exitcode setzen
                    Environment.Exit(exitCode);
                }
            }
        }

        /// <summary>Bildschirmausgabe für falsche Nutzung.</summary>
        private static void PrintUsage()
        {
            Console.WriteLine();
            Console.WriteLine("Verwendung:");
            Console.WriteLine("  valreza.AppConfigZip.exe <VollständigerPfadZurZipDatei> <VollständigerPfadZurDatei>");
            Console.WriteLine();
            Console.WriteLine("Beispiel:");
            Console.WriteLine("  valreza.AppConfigZip.exe \"C:\\Temp\\Archiv.zip\" \"C:\\Temp\\test.txt\"");
            Console.WriteLine();
        }
    }
}
