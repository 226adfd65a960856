/*
 * Polls a watch folder taken from the profile setting, at most once a minute per process, and
 * turns finished scan batches into PDFs in the target directory. Each subfolder's barcode comes
 * from its Folder.idx. The subfolder's PDFs are merged in page order, or copied when there is only
 * one, and a done marker holding the current time is then written. The same folder list is then
 * swept, and folders whose marker is older than seven days are removed. Failures are logged rather
 * than thrown, per folder where possible, so one bad batch never stops the others.
 */
using System;
using System.Linq;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Imaging.ImageConverter;
using valreza.Imaging.ImageMerger;
using valreza.Learning.Core.Services;

namespace syvevio
{
    /// <summary>
    /// Pre-input hook: each batch folder under SYVEVIO_IMPORT_PATH with a Folder.idx is turned into
    /// one "&lt;barcode&gt;.pdf" in the target directory, then marked done and deleted a week
    /// later.
    /// </summary>
    [Programmability("Projekt spezifischer Import für SyveVio", 999999)]
    public class SyveVioBatchImport : IPreInputBatchProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SyveVioBatchImport));
        /// <summary>
        /// Static, so the one-minute throttle is shared by every instance in the process; MinValue
        /// lets the very first call run.
        /// </summary>
        private static DateTime _lastRun = DateTime.MinValue;

        public void Process(string targetDirectoryName, Profile profile)
        {
            try
            {
                // A missing or blank setting, or a folder that does not exist, returns before the
                // timestamp is touched, so the next call checks again at once.
                var inputPath = profile.GetCustomSettingValue("SYVEVIO_IMPORT_PATH", "");
                if (!string.IsNullOrWhiteSpace(inputPath))
                {
                    if (Directory.Exists(inputPath))
                    {
                        // Example: last run at 10:00:00, a call at 10:00:30 returns, one at
                        // 10:01:01 proceeds; the timestamp is set before the work, so it counts
                        // from the start of a run.
                        if (_lastRun.AddSeconds(60) > DateTime.Now)
                        {
                            // nur jede Minute prüfen
                            return;
                        }
                        _lastRun = DateTime.Now;
                        if (!Directory.Exists(targetDirectoryName))
                        {
                            Directory.CreateDirectory(targetDirectoryName);
                        }
                        _log.Info("SyveVioBatchImport.Process: " + inputPath);
                        // The list is taken once and reused for cleanup, so subfolders appearing
                        // during the run are handled on a later run.
                        var directories = Directory.GetDirectories(inputPath);
                        foreach (var dir in directories)
                        {
                            _log.Info("SyveVioBatchImport.Process: " + dir);
                            try
                            {
                                // The marker keeps a batch from being imported twice while its
                                // folder waits for cleanup.
                                var doneFile = Path.Combine(dir, "importedToCaptureThis.done");
                                if (File.Exists(doneFile))
                                {
                                    continue;
                                }

                                var folderIdx = Path.Combine(dir, "Folder.idx");
                                if (!File.Exists(folderIdx))
                                {
                                    continue;
                                }

                                var barcode = GetBarcode(folderIdx);
                                // Files named by plain page number sort numerically, e.g. "2.pdf"
                                // comes before "10.pdf"; other names follow, sorted by path.
                                var fileNames = Directory.GetFiles(dir, "*.pdf").OrderBy((x) => { long n; return long.TryParse(Path.GetFileNameWithoutExtension(x), out n) ? n : long.MaxValue; }).ThenBy((x) => x).ToArray();
                                var resultFileName = Path.Combine(targetDirectoryName, barcode + ".pdf");
                                // The barcode comes from the index file, so it is checked to name
                                // a file directly inside the target directory before anything is
                                // written.
                                if (!IsInsideDirectory(targetDirectoryName, resultFileName))
                                {
                                    throw new OperationCanceledException("Ungültiger Barcode in der Datei " + folderIdx + ": " + barcode);
                                }

                                if (fileNames.Length > 1)
                                {
                                    var fileMerger = new PdfFileMerger();
                                    if (!fileMerger.MergeFile(fileNames, resultFileName, 300))
                                    {
                                        throw new OperationCanceledException("PDF-Merge failed!");
                                    }
                                }
                                else if (fileNames.Length == 1)
                                {
                                    // File.Copy does not overwrite, so an existing result file
                                    // makes this folder fail, leaving it unmarked, and it is
                                    // retried on every later run.
                                    File.Copy(fileNames[0], resultFileName);
                                }
                                else
                                {
                                    // A batch without PDFs gets no marker either and is logged
                                    // again on each run.
                                    throw new OperationCanceledException("Keine PDFs gefunden!");
                                }

                                // Written only after the output exists; the text uses the current
                                // culture's format, which DateTime.Parse in CleanupDirectories
                                // reads back the same way.
                                File.WriteAllText(doneFile, DateTime.Now.ToString());
                            }
                            catch (Exception e)
                            {
                                _log.Error(e);
                            }
                        }

                        CleanupDirectories(directories);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each folder is handled on its own: an unreadable or unparseable marker is logged and
        /// that folder is kept.
        /// </summary>
        private static void CleanupDirectories(string[] directories)
        {
            foreach (var dir in directories)
            {
                try
                {
                    // Remove the directory if the erledigt file is 7 days old
                    var doneFile = Path.Combine(dir, "importedToCaptureThis.done");

                    if (File.Exists(doneFile))
                    {
                        var dateText = File.ReadAllText(doneFile);
                        var doneDate = DateTime.Parse(dateText);

                        // Example: a marker written on the 1st at 09:00 lets the folder go on the
                        // first run after the 8th at 09:00.
                        if (doneDate < DateTime.Now.AddDays(-7))
                        {
                            FileSystem.DeleteDirectory(dir);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }
        }

        /// <summary>
        /// A "Separation_Barcodes=KEY" line sets the key, and the first later line starting with
        /// KEY returns its text after the first "=", e.g. "BC1=4711" gives "4711". The key line
        /// itself is never matched, a later key line replaces the key, and no match throws, which
        /// the caller logs per folder.
        /// </summary>
        private string GetBarcode(string folderIdx)
        {
            var textLines = File.ReadAllLines(folderIdx);
            var search = "";
            for (int i = 0; i < textLines.Length; ++i)
            {
                var textLine = textLines[i];
                if (!string.IsNullOrWhiteSpace(search))
                {
                    if (textLine.StartsWith(search))
                    {
                        string barcode = textLine.Split('=')[1];
                        _log.Info("Barcode " + search + " in der Datei " + folderIdx + " gefunden");
                        return barcode;
                    }
                }

                if (textLine.StartsWith("Separation_Barcodes"))
                {
                    search = textLine.Split('=')[1];
                }
            }

            throw new OperationCanceledException("Barcode nicht in der Datei " + folderIdx + " gefunden!");
        }
    }
}
