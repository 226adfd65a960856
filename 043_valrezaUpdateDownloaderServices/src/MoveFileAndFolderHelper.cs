/*
 * Moves a directory tree into another directory file by file, creating target folders as needed
 * and replacing existing files. Each file gets up to ten attempts, with either a keypress or a
 * five-second pause between them. Results are combined with &&, so after the first failed file no
 * further files or subfolders are moved. The result is true only if every move succeeded.
 */
using valreza.AF.Common.Logging;
using System;
using System.IO;
using System.Threading;

namespace valreza.Update.Downloader.Services
{
    public static class MoveFileAndFolderHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MoveFileAndFolderHelper));

        public static bool MoveFilesAndFolders(string sourceDirectory, string targetDirectory, bool askUserOnError)
        {
            bool result = true;
            _log.Info("Move from: " + sourceDirectory + " to " + targetDirectory);

            // Created Folder     
            if (!Directory.Exists(targetDirectory))
            {
                _log.Info("CreateDirectory: " + targetDirectory);
                Directory.CreateDirectory(targetDirectory);
            }

            // Move All Files     
            var files = Directory.GetFiles(sourceDirectory);
            foreach (var file in files)
            {
                result = result && MoveFileWithRetry(targetDirectory, file, askUserOnError);
            }

            // Move SubFolders
            var directories = Directory.GetDirectories(sourceDirectory);
            foreach(var directory in directories)
            {
                // Strips the source path to get the relative folder name. For example, "C:\a\b"
                // under "C:\a" gives "b", which is then combined with the target.
                var subFolderName = directory.Replace(sourceDirectory, "").Trim('\\', '/');
                string subFolder = Path.Combine(targetDirectory, subFolderName);
                result = result && MoveFilesAndFolders(directory, subFolder, askUserOnError);
            };
            return result;
        }

        /// <summary>
        /// Returns true on the first successful move, and false once ten attempts have failed.
        /// </summary>
        private static bool MoveFileWithRetry(string targetDirectory, string sourceFile, bool askUserOnError)
        {
            var tryMax = 10;
            for (int tryCount = 1; tryCount <= tryMax; tryCount++)
            {
                try
                {
                    string targetFilename = Path.Combine(targetDirectory, Path.GetFileName(sourceFile));
                    _log.Info("Move from: " + sourceFile + " to " + targetFilename);

                    if (File.Exists(targetFilename))
                    {
                        // An existing target is deleted first because File.Move does not
                        // overwrite.
                        File.Delete(targetFilename);
                    }
                    File.Move(sourceFile, targetFilename);
                    return true;
                }
                catch (Exception exc)
                {
                    var msg = $"Error at File-Move: {sourceFile}: {exc.Message} (try #{tryCount}/{tryMax})";
                    _log.Error(msg);
                    Console.WriteLine(msg);
                    if (askUserOnError)
                    {
                        try
                        {
                            Console.WriteLine("Press any key to Retry");
                            Console.ReadKey(true);
                            // With askUserOnError, the keypress replaces the timed pause. If
                            // ReadKey throws, for example when no console input is available,
                            // control falls through to the five-second wait.
                            continue;
                        }
                        catch (Exception)
                        {
                            ;
                        }
                    }

                    // After the tenth failure there is no pause: the loop exits and false is
                    // returned.
                    if (tryCount < tryMax)
                    {
                        var sec = 5;
                        Console.WriteLine($"Retry in {sec} Seconds...");
                        Thread.Sleep(TimeSpan.FromSeconds(sec));
                    }
                    else
                    {
                        break;
                    }
                }
            };
            var msg2 = "Failed to move " + sourceFile;
            _log.Error(msg2);
            Console.WriteLine(msg2);
            return false;
        }
    }
}
