/*
 * Imports batch data files and their scanned images from a configured folder into the given input
 * directory. Each call to Process checks the profile settings and a throttle. It then unpacks zip
 * archives and splits each ".inv" batch file into one ".splitted" file per INVKOP record, named by
 * a freshly created barcode. Next it renames each referenced image to that barcode and moves
 * complete pairs into the input directory, with the data file moved last as ".inv". Per-file
 * progress is recorded through the document import state service, and images still lying in the
 * folder are reported by mail once they have waited long enough.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.ImportExport;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using Ninject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Threading;

namespace valreza.Alexa
{
    [Programmability("BTE Batch Import", 999999)]
    public class BteBatchImport : ProgrammabilityBase, IPreInputBatchProcessing
    {
        private const string _processedExtension = "processed";
        /// <summary>
        /// A batch file whose split throws gets this extension, for example "a.inv" becomes
        /// "a.err", so it no longer matches the "*.inv" search and is not picked up again.
        /// </summary>
        private const string _errorExtension = "err";
        /// <summary>
        /// Per-record data files wait in the import folder under this extension until their image
        /// exists, and are renamed to ".inv" only when they are moved out.
        /// </summary>
        private const string _invPreparedExtension = ".splitted";
        private const string _fileExtensionToLoad = ".inv";
        /// <summary>
        /// Zero-based position, in the semicolon-separated INVKOP line, of the field holding the
        /// image file name; GetImageName reads it and SetImageNameInBteFile rewrites it.
        /// </summary>
        private const int _invkopIndexForImageFileName = 7;

        private static readonly ILog _log = LogManager.GetLogger(typeof(BteBatchImport));
        /// <summary>
        /// Set from the profile on every granted run and read by Unzip, the split loop and
        /// RenameImageFile, so those helpers depend on Process having assigned it first.
        /// </summary>
        private bool _createBackups = true;

        /// <summary>
        /// Static, so the throttle interval is shared by all instances in the process; MinValue
        /// lets the first check pass at once.
        /// </summary>
        private static DateTime _lastBteBatchImportRun = DateTime.MinValue;

        public void Process(string directoryName, Profile profile)
        {

            // The configuration checks come before the throttle, so a missing setting or folder
            // throws on every call rather than once per interval.
            if (!profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.BTEImportDir))
            {
                throw new OperationCanceledException($"Bitte definieren Sie das Scan Eingangs Verzeichnis in den erweiterten Profileinstellungen: {ProfileCustomSettingConstants.BTEImportDir}");
            }

            var bteImportPath = profile.CustomSettings[ProfileCustomSettingConstants.BTEImportDir];
            if (!Directory.Exists(bteImportPath))
            {
                throw new DirectoryNotFoundException($"Das Verzeichnis in den erweiterten Profileinstellungen '{bteImportPath}' unter {ProfileCustomSettingConstants.BTEImportDir} existiert nicht.");
            }

            if (!ShouldRunBatchImport(profile, bteImportPath))
                return;

            // Read only after the throttle passes, so a run that is skipped leaves the previous
            // value in place.
            _createBackups = profile.GetCustomSettingValue(ProfileCustomSettingConstants.BTEImportCreateBackups, true);

            var lastWriteTime4ImportFilesInSeconds = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.BTEImportLastWriteTime4FileCooldownInSeconds, 30);

            //1. ggf. bestehende Imports verarbeiten
            Unzip(bteImportPath, lastWriteTime4ImportFilesInSeconds, out var waitForUnzipWriteEnded);
            // One zip still inside its cooldown stops the whole run after a 5-second pause. The
            // last-run time has already been stored, so the next attempt waits the full interval
            // unless the force file is present.
            if (waitForUnzipWriteEnded)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
                _log.DebugFormat("Es werden gerade ZIP Dateien geschrieben!");
                return;
            }

            var cachedINVDatei = Directory.GetFiles(bteImportPath, $"*{_fileExtensionToLoad}", SearchOption.TopDirectoryOnly);
            if (cachedINVDatei?.Any() == true)
            {
                foreach (var bteFile in cachedINVDatei)
                {
                    var latestWrite = new FileInfo(bteFile).LastWriteTime;
                    // Only files unchanged for the cooldown are split. For example, with 30
                    // seconds a file last written at 10:00:00 is processed from 10:00:30 on, and
                    // younger files are left for a later call.
                    if (latestWrite.AddSeconds(lastWriteTime4ImportFilesInSeconds) < DateTime.Now)
                    {
                        try
                        {
                            // The split runs before the backup or delete, so the original stays in
                            // the folder when the split throws.
                            SplittIntoSingleFiles(bteFile, bteImportPath);
                            if (_createBackups)
                            {
                                var backupFileName = GetPathForSubdirectory("Backup", bteFile);
                                FileTools.Move(bteFile, backupFileName, true);


                            }
                            else
                            {
                                File.Delete(bteFile);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing file is renamed to ".err", reported by mail and logged,
                            // and the loop goes on with the next file; any ".splitted" files
                            // already written for it stay in the folder.
                            FileTools.Move(bteFile, Path.ChangeExtension(bteFile, _errorExtension), true);
                            SendMail(ex.Message);
                            _log.Fatal(ex);
                        }

                    }
                }
            }

            // Works on every ".splitted" file in the folder, including those left from earlier
            // runs whose image had not yet arrived.
            PrepareImages4InvFiles(bteImportPath);

            MoveToFileInputDirectory(bteImportPath, directoryName);

            // Default of 24 hours before images left behind are reported.
            var maxWaitTimeInHours = profile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.BTEImportMaxWaitTimeInHours, 24);
            Check4NotImportedImages(bteImportPath, maxWaitTimeInHours);

        }

        /// <summary>
        /// Returns true either when the force file exists or when the interval has passed. Only the
        /// interval path stores the run time, so a forced run does not shift the regular schedule.
        /// </summary>
        private static bool ShouldRunBatchImport(Profile profile, string batchFileDirectory)
        {
            //Testfile für das direkte Ausführen
            var forceBatchImportFileName = Path.Combine(batchFileDirectory, "forceBatchImport");
            if (File.Exists(forceBatchImportFileName))
            {
                _log.InfoFormat($"run BteBatchImport by ForceFile");
                try
                {
                    // A failed delete is ignored, in which case the file stays and forces every
                    // later call as well.
                    File.Delete(forceBatchImportFileName);
                }
                catch (Exception)
                {
                }

                return true;
            }

            // Example: last run at 10:00:00 with 300 seconds gives a next run at 10:05:00, and
            // every call before then returns false.
            var secondsWaitingForBte = profile.GetCustomSettingValue(ProfileCustomSettingConstants.BTEImportCheckInSeconds4Batches, 300);//=) Einmalig alle 5min starten

            var nextRun = _lastBteBatchImportRun.AddSeconds(secondsWaitingForBte);
            if (nextRun > DateTime.Now)
            {
                var msg = $"Check Timer: {secondsWaitingForBte} Seconds. Next run: {nextRun.ToShortTimeString()} Timeleft: {(nextRun - DateTime.Now).TotalSeconds.ConvertToHumanReadableTimeDuration()}";
                // The message is printed to the console only in an interactive session; otherwise
                // it goes to the debug log alone.
                if (Environment.UserInteractive)
                {
                    Console.WriteLine();
                    Console.WriteLine(msg);
                }

                if (_log.IsDebugEnabled) _log.DebugFormat(msg);
                return false;
            }

            _lastBteBatchImportRun = DateTime.Now;

            return true;
        }

        /// <summary>
        /// Marks every image still in the top folder after the move step as ImportFailed, and then
        /// mails whatever CreateMailMessage4Errors selects.
        /// </summary>
        private void Check4NotImportedImages(string bteImportPath, int maxWaitTimeInHours)
        {
            var dateiAWeGotFromBte =
                Directory.GetFiles(bteImportPath, "*.tif?", SearchOption.TopDirectoryOnly);
            if (dateiAWeGotFromBte?.Any() == true)
            {
                var dis = IoC_Kernel.Kernel.Instance.Get<IDocumentImportStateService>();
                foreach (var tifFile in dateiAWeGotFromBte)
                {
                    var importState = dis.GetOrCreate(tifFile, GetType().FullName);
                    // Entries already marked ImportFailed are left untouched. An entry marked
                    // ImportError by an earlier report is set back to ImportFailed here, and its
                    // ReportedErrorOn value then keeps it from being mailed again too soon.
                    if (importState.State == ImportState.ImportFailed)
                    {
                        continue;
                    }

                    importState.Message = $"Datei {tifFile} steht nach dem Import noch im Ordner!";
                    importState.State = ImportState.ImportFailed;
                    dis.InsertOrUpdate(importState);
                }
            }

            var message = CreateMailMessage4Errors(bteImportPath, maxWaitTimeInHours);
            if (!string.IsNullOrWhiteSpace(message))
                SendMail(message);
        }

        /// <summary>
        /// Collects this type's ImportFailed and ImportError states and passes them to the helper
        /// before filtering. A failed entry qualifies once it is older than the wait time, and an
        /// error entry qualifies at once; both qualify only if they were never reported or were
        /// last reported more than the wait time ago.
        /// </summary>
        private string CreateMailMessage4Errors(string bteImportPath, int maxWaitTimeInHours)
        {
            var dis = IoC_Kernel.Kernel.Instance.Get<IDocumentImportStateService>();
            var typeName = GetType().FullName;
            var problematicStatusLines = dis.GetStates(typeName, ImportState.ImportFailed);
            problematicStatusLines.AddRange(dis.GetStates(typeName, ImportState.ImportError));

            DocumentImportStateServiceHelper.RemoveNonExistingFiles(problematicStatusLines);

            var message = "";
            if (problematicStatusLines.Count != 0)
            {
                // Example with 24 hours: a failure last changed at 08:00 qualifies after 08:00 the
                // next day, and once reported at 09:00 it is not listed again before 09:00 the day
                // after.
                var missingInvps =
                    problematicStatusLines.Where(x => ((x.State == ImportState.ImportFailed && x.LastChangeOn.AddHours(maxWaitTimeInHours) < DateTime.Now) ||
                                                       x.State == ImportState.ImportError) && (!x.ReportedErrorOn.HasValue || x.ReportedErrorOn.Value.AddHours(maxWaitTimeInHours) < DateTime.Now))
                        .ToList();
                if (missingInvps.Count != 0)
                {

                    var sb = new StringBuilder();
                    sb.AppendFormat("Warnung: Es sind im Ordner '{0}'> {1} Tiff-Dateien ohne passende INV-Datei vorhanden. Wenn dieser Zustand länger besteht sind Daten nicht übertragen worden.", bteImportPath, missingInvps.Count);
                    sb.AppendLine();
                    sb.AppendLine();
                    sb.AppendLine("Zeitpunkt | Betreff");
                    foreach (var fileState in missingInvps)
                    {
                        sb.AppendFormat("{0} | {1}", fileState.LastChangeOn, fileState.Message);
                        sb.AppendLine();

                        // Each listed entry is stamped as reported and stored, which is what keeps
                        // the same entry out of the following mails until the wait time passes
                        // again.
                        fileState.State = ImportState.ImportError;
                        fileState.ReportedErrorOn = DateTime.Now;
                        dis.InsertOrUpdate(fileState);
                    }

                    sb.AppendLine();
                    message = sb.ToString();
                }
            }

            return message;
        }


        /// <summary>
        /// Extracts and then backs up or deletes the zips in order, but returns at the first one
        /// still inside its cooldown. Zips already handled in that call stay extracted, and later
        /// ones wait for another run.
        /// </summary>
        private void Unzip(string bteImportPath, int lastWriteTime4ImportFilesInSeconds, out bool waitForWrite)
        {
            var cachedZipCollections = Directory.GetFiles(bteImportPath, "*.zip", SearchOption.TopDirectoryOnly);
            if (cachedZipCollections?.Any() == true)
            {
                foreach (var zipFileName in cachedZipCollections)
                {
                    var latestWrite = new FileInfo(zipFileName).LastWriteTime;
                    if (latestWrite.AddSeconds(lastWriteTime4ImportFilesInSeconds) > DateTime.Now)
                    {
                        waitForWrite = true;
                        return;
                    }

                    // Extracting into the import folder itself places the contained ".inv" files
                    // and images where the following steps search for them.
                    ZipTools.Decompress(zipFileName, bteImportPath);

                    if (_createBackups)
                    {
                        var backupFileName = GetPathForSubdirectory("Backup", zipFileName);
                        FileTools.Move(zipFileName, backupFileName, true);
                    }
                    else
                    {
                        File.Delete(zipFileName);
                    }
                }
            }

            waitForWrite = false;
        }

        /// <summary>
        /// Builds the same file name inside a subfolder next to the file, creating the folder if
        /// needed; for example "Import\a.inv" with "Backup" gives "Import\Backup\a.inv".
        /// </summary>
        private static string GetPathForSubdirectory(string subDirectory, string fullFileName)
        {
            var path = Path.GetDirectoryName(fullFileName);
            var fileName = Path.GetFileName(fullFileName);
            var pathFormSubdirectory = Path.Combine(path, subDirectory);
            if (!Directory.Exists(pathFormSubdirectory))
                Directory.CreateDirectory(pathFormSubdirectory);
            var backupFileName = Path.Combine(pathFormSubdirectory, fileName);
            return backupFileName;
        }

        private static void SendMail(string message)
        {
            // Resolves the mail service on each call and always uses the same subject, category
            // and priority.
            var ms = IoC_Kernel.Kernel.Instance.Get<IMailService>();
            ms.SendMail("Fehler im BTE Batch Import", MailCategory.Enduser, message, true, MailPriority.Normal);
        }


        /// <summary>
        /// For each ".splitted" file whose same-named ".tif" exists, moves all files sharing its
        /// prefix into the target, then moves the data file renamed to ".inv". Without the image,
        /// the state is set to ImportFailed and the file stays for a later run.
        /// </summary>
        private void MoveToFileInputDirectory(string bteSourcePath, string targetInputPath)
        {
            var cachedFiles = Directory.GetFiles(bteSourcePath, $"*{_invPreparedExtension}", SearchOption.TopDirectoryOnly);
            if (!cachedFiles.Any()) return;

            var dis = IoC_Kernel.Kernel.Instance.Get<IDocumentImportStateService>();

            foreach (var bteBatchFileName in cachedFiles)
            {
                var importState = dis.GetOrCreate(bteBatchFileName, GetType().FullName);
                importState.TypeName = GetType().FullName;

                // Path.ChangeExtension turns "4711.splitted" into "4711.tif", the name that
                // RenameImageFile gives the image.
                if (File.Exists(Path.ChangeExtension(bteBatchFileName, "tif")))
                {
                    var filePrefix = Path.GetFileNameWithoutExtension(bteBatchFileName);
                    // Matches every extension for the prefix, so for example "4711.tif" and any
                    // other "4711.*" file travel together.
                    var files2move = Directory.GetFiles(bteSourcePath, filePrefix + ".*", SearchOption.TopDirectoryOnly);
                    foreach (var fileToMove in files2move)
                    {
                        // The data file is skipped here so that it can be moved last under the
                        // ".inv" name.
                        if (fileToMove.EndsWith(_invPreparedExtension))
                        {
                            continue;
                        }

                        var destinationFile = Path.Combine(targetInputPath, Path.GetFileName(fileToMove));
                        FileTools.Move(fileToMove, destinationFile, true);
                    }

                    //zum Schluss die INV verschieben, damit für den ausführenden Prozess alle Dateien vorhanden sind
                    var invFile = Path.Combine(targetInputPath, filePrefix + _fileExtensionToLoad);
                    FileTools.Move(bteBatchFileName, invFile, true);

                    importState.State = ImportState.Imported;
                    importState.Message = $"Datei {bteBatchFileName} wurde in dem File Import verschoben!";
                }
                else
                {
                    //Das Bild gehört wohl nicht zu der Datei, das könnte im Falle des Header Clippings oder im Falle eines TIFF only Modus der Fall sein
                    importState.State = ImportState.ImportFailed;
                    importState.Message = $"Bild für die Datei {bteBatchFileName} existiert noch nicht!";
                }

                dis.InsertOrUpdate(importState);
            }
        }

        /// <summary>
        /// For each ".splitted" file, reads the image name from its INVKOP line, renames that image
        /// to the barcode, and writes the new name back into the file. Errors are caught per file
        /// and stored as ImportError, so one bad record does not stop the others.
        /// </summary>
        private void PrepareImages4InvFiles(string bteImportPath)
        {
            var cachedINVDatei = Directory.GetFiles(bteImportPath, $"*{_invPreparedExtension}", SearchOption.TopDirectoryOnly);
            if (!cachedINVDatei.Any()) return;
            var dis = IoC_Kernel.Kernel.Instance.Get<IDocumentImportStateService>();

            foreach (var bteFile in cachedINVDatei)
            {
                var importState = dis.GetOrCreate(bteFile, GetType().FullName);
                importState.TypeName = GetType().FullName;
                try
                {
                    // The file name without extension is the barcode that the split step created
                    // for this record.
                    var barcode = Path.GetFileNameWithoutExtension(bteFile);
                    var imageName = GetImageName(bteFile);
                    if (string.IsNullOrWhiteSpace(imageName))
                    {
                        try
                        {
                            MoveFileWithoutImageReference(bteImportPath, bteFile);
                        }
                        catch (Exception ex)
                        {
                            _log.Warn(ex);
                        }

                        // Skips the state update, so a file without an image reference gets no
                        // Imported or error state from this method.
                        continue;
                    }

                    var nameOfImageFile = RenameImageFile(bteImportPath, barcode, imageName);
                    // The image is renamed first, so the data file only refers to the new name
                    // once that name exists.
                    SetImageNameInBteFile(bteFile, nameOfImageFile);

                    importState.Message = $"Datei {imageName} für den Import vorbereitet";
                    importState.State = ImportState.Imported;

                }
                catch (FileNotFoundException fe)
                {
                    // RenameImageFile raises this when the image exists under neither ".tif" nor
                    // ".tiff".
                    _log.Debug(fe);
                    var message = $"Für die Datei {bteFile} konnte das Bild nicht ausgelesen oder gefunden werden: {fe.Message}";
                    importState.Message = message;
                    importState.State = ImportState.ImportError;
                    _log.WarnFormat(message);
                }
                catch (OperationCanceledException canceledException)
                {
                    // RenameImageFile raises this for an empty image name or for a name that
                    // resolves outside the import folder.
                    _log.Debug(canceledException);
                    var message = $"Für die Datei {bteFile} konnte das Bild nicht ausgelesen oder gefunden werden: {canceledException.Message}";
                    importState.Message = message;
                    importState.State = ImportState.ImportError;
                    _log.WarnFormat(message);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    importState.Message = ex.ToString();
                    importState.State = ImportState.ImportError;
                }

                dis.Update(importState);
            }
        }


        /// <summary>
        /// The two-argument File.Move throws when the target name already exists; the caller only
        /// logs that case, and the file remains and is tried again on the next run.
        /// </summary>
        private static void MoveFileWithoutImageReference(string bteImportPath, string bteFile)
        {
            var fileWithoutImageReference = "FilesWithoutImage";
            var directory = Path.Combine(bteImportPath, fileWithoutImageReference);
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            var target = Path.Combine(directory, Path.GetFileName(bteFile));
            File.Move(bteFile, target);
        }

        private string RenameImageFile(string bteImportPath, string barcode, string imageName)
        {
            if (string.IsNullOrWhiteSpace(imageName))
            {
                throw new OperationCanceledException("Bilddatei wurde nicht angegeben");
            }


            const string zipTifExtension = ".tif";
            // Replace acts on every occurrence, so for example "scan0?.p06" becomes "scan00.tif".
            imageName = imageName
                .Replace("?", "0") //Manche BTE Batches haben ein Fragezeichen am Ende des Dateinamens.
                .Replace(".p06", zipTifExtension);
            var nameOfImageFile = Path.Combine(bteImportPath, imageName);
            // Rejects names such as "..\x.tif" or rooted paths; Path.Combine returns a rooted
            // second argument unchanged, so those could point anywhere.
            if (!IsInsideDirectory(bteImportPath, nameOfImageFile))
            {
                throw new OperationCanceledException($"Bilddatei '{imageName}' liegt nicht im Importverzeichnis");
            }

            if (!File.Exists(nameOfImageFile))
            {
                // Falls back to the four-letter spelling, for example "scan01.tif" becomes
                // "scan01.tiff".
                nameOfImageFile += "f";
                if (!File.Exists(nameOfImageFile))
                    throw new FileNotFoundException("Bilddatei wurde nicht gefunden!", nameOfImageFile);
            }

            // The image is named after the barcode with ".tif" in the import folder, whatever its
            // own spelling. For example "Import\scan01.tiff" with barcode 4711 becomes
            // "Import\4711.tif", so the image and the ".splitted" data file share one prefix.
            var newFileName = Path.Combine(bteImportPath, barcode + zipTifExtension);
            if (_createBackups)
            {
                var backupFileName = GetPathForSubdirectory("Backup", nameOfImageFile);
                // The backup is copied before the move, so it keeps the image's incoming name.
                File.Copy(nameOfImageFile, backupFileName, true);
            }

            FileTools.Move(nameOfImageFile, newFileName, true);
            return newFileName;
        }

        private static bool IsInsideDirectory(string directory, string path)
        {
            // One trailing separator is forced onto the base, so "C:\Import2\a.tif" does not count
            // as inside "C:\Import". The comparison ignores case.
            var basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns field 7 of the first INVKOP line, or null when the file has no such line. An
        /// INVKOP line with fewer than eight fields throws IndexOutOfRangeException, which the
        /// caller's general catch records.
        /// </summary>
        private static string GetImageName(string bteFile)
        {
            string imageName = null;
            using (StreamReader reader = new StreamReader(bteFile))
            {
                var currentLine = reader.ReadLine();
                while (currentLine != null)
                {
                    if (currentLine.StartsWith("INVKOP"))
                    {
                        var splittedArray = currentLine.Split(';');
                        imageName = splittedArray[_invkopIndexForImageFileName];
                        break;
                    }

                    currentLine = reader.ReadLine();
                }
            }

            return imageName;
        }

        /// <summary>
        /// Copies the file line by line into a ".writing" file and replaces field 7 of every INVKOP
        /// line with the bare file name. Both streams are closed before the original is deleted and
        /// the copy takes its name.
        /// </summary>
        private static void SetImageNameInBteFile(string bteFile, string imageName)
        {
            using (var writer = new StreamWriter(bteFile + ".writing"))
            {
                using (var reader = new StreamReader(bteFile))
                {
                    string currentLine;
                    do
                    {
                        currentLine = reader.ReadLine();
                        if (currentLine != null)
                        {
                            if (currentLine.StartsWith("INVKOP"))
                            {
                                var splittedArray = currentLine.Split(';');
                                // Path.GetFileName strips the folder, so the record holds
                                // "4711.tif" rather than a full path.
                                splittedArray[_invkopIndexForImageFileName] = Path.GetFileName(imageName);
                                currentLine = string.Join(";", splittedArray);
                            }

                            writer.WriteLine(currentLine);
                        }

                    } while (currentLine != null);
                }
            }

            // The two-argument File.Move cannot overwrite, so the original has to be deleted
            // first.
            File.Delete(bteFile);
            File.Move(bteFile + ".writing", bteFile);
        }


        /// <summary>
        /// The first line is a header copied to every output file. Each INVKOP line starts a new
        /// output named by a fresh barcode. Example: header, INVKOP A, POS, INVKOP B, POS yields
        /// two files, each holding the header, one INVKOP line and its POS line. An empty file
        /// produces no output.
        /// </summary>
        private static void SplittIntoSingleFiles(string bteFile, string outDirectory)
        {
            var barcodeService = IoC_Kernel.Kernel.Instance.Get<IBarcodeService>();

            using (StreamReader reader = new StreamReader(bteFile))
            {
                var bteInvHeadline = reader.ReadLine();
                var currentLine = reader.ReadLine();
                StreamWriter writer = null;
                while (currentLine != null)
                {
                    // Reset on every line; only a line that opens a new file receives a barcode,
                    // and every INVKOP line opens one, so each is stamped with its own file's
                    // barcode.
                    var barcode = string.Empty;
                    // A writer is also opened when data lines come before the first INVKOP line;
                    // that file gets a barcode name, but no line in it is stamped.
                    if (writer == null || currentLine.StartsWith("INVKOP"))
                    {
                        writer?.Close();
                        writer?.Dispose();
                        barcode = barcodeService.CreateBarcode("Global", "Global", null);
                        writer = CreateNewFileWithHeader(outDirectory, bteInvHeadline, barcode);
                    }

                    if (currentLine.StartsWith("INVKOP"))
                    {
                        currentLine = SetBarcodeReference(barcode, currentLine);
                    }

                    writer.WriteLine(currentLine);
                    currentLine = reader.ReadLine();
                }

                // Closes the writer of the last record, which the loop leaves open.
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// The caller owns the returned writer and closes it when the next record starts or the
        /// input ends.
        /// </summary>
        private static StreamWriter CreateNewFileWithHeader(string outDirectory, string bteInvHeadline, string barcode)
        {
            //Neue Datei schreiben und eine bereits vorhandene Datei gleichen Namens löschen
            StreamWriter writer;
            var createFileName = Path.Combine(outDirectory, barcode + _invPreparedExtension);
            if (File.Exists(createFileName))
            {
                File.Delete(createFileName);
            }

            writer = new StreamWriter(createFileName);
            writer.WriteLine(bteInvHeadline);
            return writer;
        }


        /// <summary>
        /// Pads the fields so that index 46 exists. For example, a 10-field line gets 38 empty
        /// fields, field 46 is set to the barcode, and the result has 48 fields; longer lines keep
        /// their extra fields.
        /// </summary>
        private static string SetBarcodeReference(string barcode, string currentLine)
        {
            const int barcodeFieldIndex = 46;
            var splittedArray = currentLine.Split(';').ToList();
            while (splittedArray.Count < 48)
                splittedArray.Add("");
            splittedArray[barcodeFieldIndex] = barcode;
            currentLine = string.Join(";", splittedArray);
            return currentLine;
        }
    }


}
