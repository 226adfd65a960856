/*
 * Strips a trailing .err suffix from files in a directory, optionally including subdirectories:
 * CheckFiles finds the matches and passes each one to RestoreFile to rename. Errors are printed to
 * the console, not thrown.
 */
using System;
using System.IO;

namespace valreza.FileRename.Console
{
    class RestoreFileExtention
    {
        public void CheckFiles(string path, bool searchSubDirectories = false)
        {
            try
            {
                string errExtension = ".err";

                if (Directory.Exists(path))
                {
                    SearchOption searchOption = SearchOption.TopDirectoryOnly;
                    if (searchSubDirectories) searchOption = SearchOption.AllDirectories;

                    // A wildcard with a three-letter extension can also match longer extensions
                    // such as .error, so RestoreFile checks the suffix again.
                    string[] files = Directory.GetFiles(path, "*" + errExtension, searchOption);
                    foreach (string fileName in files)
                    {
                        // RestoreFile catches its own errors, so one failed rename does not stop
                        // the remaining files.
                        this.RestoreFile(fileName, errExtension);
                    }
                }
                else
                {
                    System.Console.WriteLine("Der angegebene Pfad '{0}' existiert nicht.", path);
                }
            }
            catch (Exception exp)
            {
                // Reached when the file search itself fails, which ends the whole scan.
                System.Console.WriteLine("Fehlschlag: {0}", exp);
            }
        }

        private void RestoreFile(string fileName, string errExtension)
        {
            if (fileName.EndsWith(errExtension))
            {
                try
                {
                    // For example, "report.txt.err" becomes "report.txt".
                    string newFileName = fileName.Substring(0, fileName.Length - errExtension.Length);
                    System.Console.WriteLine(newFileName);
                    // If the target name already exists, File.Move throws and the .err file is
                    // left as it is.
                    File.Move(fileName, newFileName);
                }
                catch (Exception exp)
                {
                    System.Console.WriteLine("Fehlschlag: {0}", exp);
                }
            }
        }
    }
}
