/*
 * File-system helpers for listing, creating and pruning directories. CheckAndCreateIfNotExists
 * redirects unusable paths on developer PCs to the debugging path. The delete routines catch and
 * log failures per file so one bad entry does not stop a sweep, except when
 * DeleteAllFilesAndSubFolders is called with silent false. The search helpers either climb from
 * the current directory or filter one folder by pattern or extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Tools
{
    public static class DirectoryToolsCT
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DirectoryToolsCT));

        /// <summary>
        /// liefert die Dateien in einem Verzeichnis die zu einem der angegebene Filtern passen
        /// </summary>
        /// <param name="filters">Filter in der .Net-Schreibweise getrennt mit '|'</param>
        public static string[] GetFiles(string sourceFolder, string filters, SearchOption searchOption)
        {
            // Runs one search per filter, in filter order. For example, "*.pdf|*.tif" makes two
            // searches whose results are concatenated, so a file matching both filters appears
            // twice.
            return filters.Split('|')
                      .SelectMany(filter => Directory.GetFiles(sourceFolder, filter, searchOption))
                      .ToArray();
        }

        /// <summary>
        /// Returns the directory actually created, which on developer PCs may differ from the
        /// argument, so callers must use the return value. On developer PCs a UNC path is first
        /// swapped for the debugging path, and any path not on a ready fixed drive is swapped too.
        /// Other machines create the path as given.
        /// </summary>
        public static string CheckAndCreateIfNotExists(string directory)
        {
            if (!Directory.Exists(directory))
            {
                if (DebugTools.IsDeveloperPC())
                {
                    if (directory.StartsWith(@"\\"))
                    {
                        //Es wurde ein Netzlaufwerk eingegeben, wir benutzen lieber das Debugging-Verzeichnis
                        //Var för File CompareForms wrg UNC Pfad angegeben wurde
                        directory = DebugTools.GetDebuggingPath();
                    }

                    var drivesList = System.IO.DriveInfo.GetDrives();
                    if (!drivesList.Any(x => directory.StartsWith(x.Name) && x.IsReady && x.DriveType == System.IO.DriveType.Fixed))
                    {
                        //Das Laufwerk existiert nicht oder ist nicht verfübar, wissen vermutlich nicht um welches Verzeichnis es sich handelt.
                        directory = DebugTools.GetDebuggingPath();
                    }
                }

                Directory.CreateDirectory(directory);
            }
            return directory;
        }

        /// <summary>
        /// Löscht alle Dateien die älter als maxAgeInDays sind
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="maxAgeInDays"></param>
        public static void DeleteToOldFiles(string directory, int maxAgeInDays = 31)
        {
            var searchOption = SearchOption.AllDirectories;
            DeleteToOldFiles(directory, maxAgeInDays, searchOption);
        }

        /// <summary>
        /// Löscht alle Dateien die älter als maxAgeInDays sind
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="maxAgeInDays"></param>
        /// <param name="searchOption"></param>
        public static void DeleteToOldFiles(string directory, int maxAgeInDays, SearchOption searchOption)
        {
            try
            {
                if (maxAgeInDays > 0)
                {
                    var MinDate = DateTime.Now.AddDays(maxAgeInDays * -1);
                    var oldfiles = Directory.GetFiles(directory, "*", searchOption);
                    foreach (var oldFile in oldfiles)
                    {
                        try
                        {
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(oldFile);
                            if (fileInfo.LastWriteTime < MinDate && fileInfo.LastAccessTime < MinDate)
                            {
                                fileInfo.Delete();
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.ErrorFormat("Error while deleting {0}: {1}", oldFile, ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Works depth-first: children are cleaned first, so a parent emptied by that pass is
        /// removed too. The starting directory itself is deleted when it ends up empty. Errors are
        /// logged, not thrown.
        /// </summary>
        public static void DeleteEmptyDirectories(string directory)
        {
            try
            {
                var directories = System.IO.Directory.GetDirectories(directory);
                foreach (var dir in directories)
                {
                    DeleteEmptyDirectories(dir);
                }
                if (!Directory.EnumerateFiles(directory).Any())
                {
                    if (!Directory.EnumerateDirectories(directory).Any())
                    {
                        Directory.Delete(directory);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Empties rootDirectory but keeps it: top-level files first, then each subfolder with its
        /// contents. A missing root is ignored. With silent false the first failure is logged,
        /// rethrown, and logged again by the outer catch. With silent true every failure is only
        /// logged and the sweep goes on.
        /// </summary>
        public static void DeleteAllFilesAndSubFolders(string rootDirectory, bool silent = false)
        {
            try
            {
                DebugCTTools.WriteLine4Debug("DeleteAllFilesAndSubFolders: " + rootDirectory);
                if (Directory.Exists(rootDirectory))
                {
                    string[] files = Directory.GetFiles(rootDirectory);
                    foreach (string s in files)
                    {
                        try
                        {
                            File.Delete(s);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            if (!silent) throw;
                        }
                    }
                    string[] directories = Directory.GetDirectories(rootDirectory);
                    foreach (string s in directories)
                    {
                        try
                        {
                            Directory.Delete(s, true);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            if (!silent) throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if (!silent) throw;
            }
        }

        /// <summary>
        /// Processes the roots in list order. Unless silent, the first failing root stops the
        /// remaining ones.
        /// </summary>
        public static void DeleteAllFilesAndSubFolders(List<string> list, bool silent = false)
        {
            foreach (var p in list)
            {
                try
                {
                    DeleteAllFilesAndSubFolders(p, silent);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    if (!silent) throw;
                }
            }
        }

        /// <summary>
        /// Climbs recursively from the start directory (the current directory by default). It
        /// returns the first directory holding any file that matches fileNameToFind, whether one or
        /// several match. A directory without a parent, such as a drive root, is never searched, so
        /// a file found only there yields null.
        /// </summary>
        public static string GetParentPathWithFileName(string fileNameToFind, DirectoryInfo directoryToStart = null)
        {
            if (directoryToStart == null)
            {
                directoryToStart = new DirectoryInfo(Directory.GetCurrentDirectory());
            }

            if (directoryToStart.Parent != null)
            {
                FileInfo[] fi = directoryToStart.GetFiles(fileNameToFind, SearchOption.TopDirectoryOnly);
                if (fi.Length == 0)
                {
                    directoryToStart = directoryToStart.Parent;
                    return GetParentPathWithFileName(fileNameToFind, directoryToStart);
                }
                else if (fi.Length == 1)
                {
                    return directoryToStart.FullName;
                }
                else if (fi.Length > 1)
                {
                    return directoryToStart.FullName;
                }
            }
            return null;
        }

        /// <summary>
        /// Each extension without a leading '*' gets one, e.g. ".pdf" becomes "*.pdf". Only the top
        /// directory is searched, and the combined paths are sorted.
        /// </summary>
        public static string[] GetFilesByExtension(string currentDirectory, params string[] extensions)
        {
            DebugCTTools.WriteLine4Debug("Check: " + currentDirectory);
            List<string> resultFiles = new List<string>();
            foreach (var extension in extensions)
            {
                var workItem = extension;
                if (!workItem.StartsWith("*")) workItem = "*" + workItem;
                var files = Directory.GetFiles(currentDirectory, workItem);
                if (files.Any())
                {
                    resultFiles.AddRange(files);
                }
            }
            var files2 = resultFiles.OrderBy(x => x).ToArray();
            return files2;
        }
    }
}
