/*
 * Finds every directory three levels below a storage root, packs each with an external 7-Zip
 * executable into a sibling .7z archive, and then deletes the directory. Main checks the arguments
 * and collects the whole list before packing anything. It then calls Pack once per directory. Pack
 * throws InvalidOperationException on a non-zero exit code, and Main catches it to skip deleting
 * that directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace valreza.StoragePackTool
{
    class Program
    {
        // Erstellt je ein 7z-Archiv pro Dokumentenverzeichnis (Verzeichnisse 3. Ebene; Dirs der 1. und 2. Ebene werden nicht gepackt) und löscht danach das Verzeichnis
        static void Main(string[] args)
        {
            // The switch stays in args, so the two paths must still be the first two arguments.
            if (args.Any(x => x == "/debug"))
                Debugger.Launch();

            if (args.Length < 2)
            {
                Console.Write("Usage: [Path to 7z.exe] [Path to Storage Folder]");
                Wait("Close in", 3);
                return;
            }

            var sz = args[0];
            var storageDir = args[1];

            if (!File.Exists(sz))
            {
                Console.WriteLine("");
                Wait("Close in", 3);
                return;
            }

            var storage = new DirectoryInfo(storageDir);

            if (!storage.Exists)
            {
                Console.WriteLine("Der Storage Pfad existiert nicht: " + storageDir);
                Wait("Close in", 3);
                return;
            }

            Console.WriteLine("Ermittle Dokumentenverzeichnisse...");

            var documentDirs = new List<DirectoryInfo>();
            foreach (var branchPathDir in storage.GetDirectories())
            {
                foreach (var clientPathDir in branchPathDir.GetDirectories())
                {
                    documentDirs.AddRange(clientPathDir.GetDirectories());
                }
            }

            Console.WriteLine($"Packe {documentDirs.Count} Dokumentenverzeichnisse...");

            // The index is 1-based so progress prints after every tenth directory; 100% appears
            // only when the count is a multiple of ten.
            for (int i = 1; i <= documentDirs.Count; i++)
            {
                var docDir = documentDirs[i-1];

                try
                {
                    Pack(sz, docDir);
                }
                catch (InvalidOperationException ex)
                {
                    Console.WriteLine(ex.Message);
                    continue;
                }
                // This line is reached only when 7-Zip exited with 0. Exceptions other than
                // InvalidOperationException are not caught and end the run.
                docDir.Delete(true);

                if (i  % 10 == 0)
                {
                    // For example, i=10 of 30 gives 33.33, truncated to 33.
                    var percentage = (int)((i * 100) / (double)documentDirs.Count);
                    Console.WriteLine(percentage + "%");
                }
            }

            Console.WriteLine("Fertig.");
            Wait("Close in", 3);
        }

        private static void Pack(string szipFilePath, DirectoryInfo documentDir)
        {
            var startInfo = new ProcessStartInfo();
            startInfo.FileName = szipFilePath;
            // The "a" command writes the archive beside the directory, so Client/Doc1 becomes
            // Client/Doc1.7z. Quotes keep paths with spaces intact.
            startInfo.Arguments = $"a \"{Path.Combine(documentDir.Parent.FullName, documentDir.Name + ".7z")}\" \"{documentDir.FullName}\"";
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            var proc = Process.Start(startInfo);
            proc.WaitForExit();
            if (proc.ExitCode != 0)
                throw new InvalidOperationException($"7-Zip Fehler (Exitcode {proc.ExitCode}), Verzeichnis bleibt erhalten: {documentDir.FullName}");
        }

        private static void Wait(string message, int seconds)
        {
            Console.Write(message);
            // Counts down one second per step, so 3 prints " 3 2 1".
            for (int i = seconds; i > 0; i--)
            {
                Console.Write(" " + i.ToString());
                System.Threading.Thread.Sleep(1000);
            }
        }
    }
}
