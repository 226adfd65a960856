/*
 * Moves scanned files announced by XML trigger files from a scan input directory into a target
 * input directory. It also fills imported document containers with a barcode and client number,
 * and issues consecutive barcodes. The batch processor reads the input directory from the
 * profile's custom settings and searches it recursively for trigger files matching a configurable
 * extension. For each trigger it parses the document entries, writes a container file per document
 * and moves the referenced scan file next to it. The trigger is then renamed as processed, or as
 * failed with a details file; the details file also limits failure mails to one per trigger name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Xml.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Files;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Workflow.Core;
using valreza.ImportExport.DocumentContainerExport;

namespace valreza.Jalretor.WebServiceClients.ScanMonitor
{
    /// <summary>
    /// Pre-input batch step. Process(string, Profile) resolves the configuration and hands off to
    /// the directory overload, which calls ProcessBatchFile for each trigger. _profile is set only
    /// by the profile overload and is read when container files are saved, so calling the string
    /// overload directly uses whatever an earlier call stored, or null on a fresh instance.
    /// </summary>
    [Programmability("Dateien über Trigger (.Batch) Datei in Input kopieren - Kodak Capture Pro / Alaris Capture Pro", 999999)]
    public class FileCopyByTriggerFileFromKodakCapturePro : IPreInputBatchProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileCopyByTriggerFileFromKodakCapturePro));

        private Profile _profile;

        public void Process(string targetDirectoryName, Profile profile)
        {
            _profile = profile;

            string kodakDir;
            // A missing setting is silently ignored on the machines matched by DebugTools;
            // elsewhere it cancels the step with a message naming the required setting key.
            if (!profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.KodakImportDir))
            {
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.ValrezaNb) || DebugTools.IsValrezaPC())
                    return;

                var msg = String.Format("Bitte definieren Sie das Scan Eingangs Verzeichnis in den erweiterten Projekteinstellungen: {0}", ProfileCustomSettingConstants.KodakImportDir);
                throw new OperationCanceledException(msg);
            }

            kodakDir = profile.CustomSettings[ProfileCustomSettingConstants.KodakImportDir];

            // A configured but absent directory only logs a warning when a debugger is attached or
            // on the DebugTools-matched PC; otherwise the operation is cancelled.
            if (!Directory.Exists(kodakDir))
            {
                var msg = String.Format("Das Verzeichnis in den erweiterten Projekteinstellungen '{0}' unter {1} existiert nicht.", kodakDir, ProfileCustomSettingConstants.KodakImportDir);
                if (Debugger.IsAttached || DebugTools.IsValrezaPC())
                {
                    _log.WarnFormat(msg);
                    return;
                }

                throw new OperationCanceledException(msg);
            }

            // Defaults to "batch"; the overload below turns bare or dotted extensions into a
            // search pattern.
            var batchExtension = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.KodakBatchExtension, "batch");

            Process(targetDirectoryName, kodakDir, batchExtension);
        }

        public void Process(string targetDirectoryName, string kodakDir, string batchExtension = "*.batch")
        {
            // Normalization examples: "batch" becomes "*.batch", ".batch" becomes "*.batch",
            // "*.xml" stays as it is; empty or whitespace falls back to "*.batch".
            if (string.IsNullOrWhiteSpace(batchExtension))
                batchExtension = "*.batch";

            if (!batchExtension.StartsWith("*."))
            {
                if (batchExtension.StartsWith("."))
                {
                    batchExtension = "*" + batchExtension;
                }
                else
                {
                    batchExtension = "*." + batchExtension;
                }
            }

            //Damit wird der Mandanten Ordner sichergestellt
            if (!Directory.Exists(targetDirectoryName))
            {
                Directory.CreateDirectory(targetDirectoryName);
            }

            // The search is recursive, so triggers in subfolders are processed too. With the
            // default pattern, triggers already renamed to .processedBatch or .err no longer match
            // and are not picked up again.
            var batchFileNames = Directory.GetFiles(kodakDir, batchExtension, SearchOption.AllDirectories);

            foreach (var batchFile in batchFileNames)
            {
                ProcessBatchFile(targetDirectoryName, kodakDir, batchFile);
            }
        }

        /// <summary>
        /// Handles one trigger file. Each document element that has field children yields a
        /// container file and a moved scan file in the target directory. Failed documents are
        /// counted, and one or more make the whole trigger fail.
        /// </summary>
        public void ProcessBatchFile(string targetDirectoryName, string kodakDir, string batchFile)
        {
            var subDir = SubDirectoryTools.GetSubPath(kodakDir, batchFile);

            // When GetSubPath yields a non-blank relative path, it is appended to the target so
            // the input folder layout is mirrored; otherwise files go straight into the target
            // directory.
            var targetDirectoryForFile = !string.IsNullOrWhiteSpace(subDir) ? Path.Combine(targetDirectoryName, subDir) : targetDirectoryName;

            var batchFileFailureFileName = FileTools.SetExtensionTo(batchFile, "err");
            var batchFileFailureDetailsExtension = "errDetails";
            var processedBatchExtension = "processedBatch";
            var batchFileFailureDetailsFileName = FileTools.SetExtensionTo(batchFile, batchFileFailureDetailsExtension);

            try
            {
                // A trigger written less than 15 seconds ago is treated as still being written.
                // The method waits 5 seconds and returns without touching it, which also skips the
                // cleanup at the end, so a later pass picks the trigger up.
                var lastAccessTime = new FileInfo(batchFile).LastWriteTime;
                if (lastAccessTime.AddSeconds(15) > DateTime.Now)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                    return;
                }

                // Scan files named in the trigger are resolved relative to the trigger's own
                // folder, not the input root.
                var currentDirectory = new FileInfo(batchFile).Directory.FullName;

                if (Environment.UserInteractive)
                    Console.WriteLine(currentDirectory);

                // Malformed XML throws here and lands in the outer catch, which turns the whole
                // trigger into a failure.
                var xDocument = XElement.Load(batchFile);

                var documents = xDocument.Descendants("document");

                // Counts failed documents; zero after the loop means the trigger succeeded.
                var index = 0;
                foreach (var element in documents)
                {
                    try
                    {
                        var fieldElements = element.Descendants("field").ToList();

                        // Document elements with no field descendants are skipped and do not count
                        // as failures.
                        if (fieldElements.Any())
                        {
                            string barcode, originalFileName, fileName, scanUser;
                            GetAttributeValues(fieldElements, out barcode, out originalFileName, out fileName, out scanUser);

                            // Each field is added only when non-blank. A blank file name aborts
                            // this document, although GetAttributeValues has already substituted
                            // the barcode for a missing file name.
                            var container = new DocumentContainer();
                            if (!String.IsNullOrWhiteSpace(barcode))
                            {
                                container.Barcode = barcode;
                                DocumentContainerWelvorioFileHelper.AddFieldByImport(container, "Barcode", barcode);
                            }

                            if (!String.IsNullOrWhiteSpace(fileName))
                            {
                                DocumentContainerWelvorioFileHelper.AddFieldByImport(container, "FileName", fileName);
                            }
                            else
                            {
                                throw new OperationCanceledException("Kein Filename vorhanden!");
                            }

                            if (!String.IsNullOrWhiteSpace(originalFileName))
                            {
                                DocumentContainerWelvorioFileHelper.AddFieldByImport(container, "OriginalFileName", originalFileName);
                            }

                            if (!String.IsNullOrWhiteSpace(scanUser))
                            {
                                DocumentContainerWelvorioFileHelper.AddFieldByImport(container, "AssignedUser", scanUser);
                            }

                            // Rejects names that resolve outside the trigger folder or the target
                            // folder, such as "..\x.pdf". The rejection counts as a document
                            // failure.
                            if (!IsInsideDirectory(currentDirectory, fileName) || !IsInsideDirectory(targetDirectoryForFile, fileName))
                            {
                                throw new OperationCanceledException(string.Format("Ungültiger Dateiname: '{0}'", fileName));
                            }

                            // The container file is written into the target first; MoveFile then
                            // places the scan file next to it.
                            DocumentContainerWelvorioFileHelper.SaveToWelvorioFile(container, targetDirectoryForFile, fileName, _profile, false);
                            MoveFile(currentDirectory, targetDirectoryForFile, fileName);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        index++;
                        _log.ErrorFormat("Fehler in Batch Datei: '{0}'", batchFile);
                        _log.ErrorFormat("Berechtigungen auf den Pfad: '{0}' [{1}]", targetDirectoryForFile, string.Join(Environment.NewLine, PermissionTools.GetRights(targetDirectoryForFile)));
                        _log.ErrorFormat("Berechtigungen auf den Pfad: '{0}' [{1}]", kodakDir, string.Join(Environment.NewLine, PermissionTools.GetRights(kodakDir)));
                        Thread.Sleep(1000);
                        break;
                    }
                    catch (Exception ex)
                    {
                        index++;
                        _log.ErrorFormat("Fehler in Batch Datei: '{0}'", batchFile);
                        if (!String.IsNullOrWhiteSpace(element.Value))
                        {
                            _log.ErrorFormat("Fehler bei Element: '{0}'", element.Value);
                        }

                        _log.Error(ex);
                    }
                }

                // The trigger is renamed to .processedBatch only when every document succeeded. If
                // any document failed, the whole batch is handled as failed below.
                if (index == 0)
                {
                    // Path.ChangeExtension turns scan\x.batch into scan\x.processedBatch.
                    File.Move(batchFile, Path.ChangeExtension(batchFile, processedBatchExtension));
                }
                else
                {
                    throw new OperationCanceledException(string.Format("Fehler bei {0} Dokument(en) im Stapel", index));
                }

                // This runs after a pass with no exception at the batch level, so markers from an
                // earlier failure are cleared. Passes where individual documents failed do not
                // reach this point.
                if (File.Exists(batchFileFailureDetailsFileName))
                    File.Delete(batchFileFailureDetailsFileName);
                if (File.Exists(batchFileFailureFileName))
                    File.Delete(batchFileFailureFileName);

            }
            catch (Exception ex)
            {
                // Handles every batch-level failure, including the one thrown above for failed
                // documents. It logs the error, mails at most once, renames the trigger to the
                // failure marker and records the exception text.
                var message = string.Format("Fehler bei Kodak Stapel Datei: '{0}' Details: {1}", batchFile, ex.Message);
                _log.Error(message);
                _log.Error(ex);

                // The details file works as a sent flag: while one from an earlier failure of the
                // same trigger name exists, no further mail is sent.
                if (!File.Exists(batchFileFailureDetailsFileName))
                {
                    //Mail senden.
                    SendMail(message);
                }

                // An older marker is removed first because File.Move does not overwrite an
                // existing destination.
                if (File.Exists(batchFileFailureFileName))
                    File.Delete(batchFileFailureFileName);

                File.Move(batchFile, batchFileFailureFileName);

                // Writing the details is best effort; an error here is only logged, and the
                // trigger stays renamed.
                try
                {
                    var errorText = ex.ToString();
                    File.WriteAllText(batchFileFailureDetailsFileName, errorText);
                }
                catch (Exception ex2)
                {
                    _log.Error(ex2);
                }

                Thread.Sleep(TimeSpan.FromSeconds(5));
            }

            // Runs after success and after failure, but not after the early return for freshly
            // written triggers. It passes the input root, 3 and the processed extension with a
            // recursive search.
            var deleteFileByDateHelper = new DeleteFileByDateHelper();
            deleteFileByDateHelper.DeleteFilesByDate(kodakDir, 3, processedBatchExtension, SearchOption.AllDirectories);
        }

        private void SendMail(string message)
        {
            SendMail(message, MailCategory.Enduser);
        }

        /// <summary>
        /// Resolves the mail service from the shared kernel on each call. Any exception from
        /// resolving or sending is logged and swallowed, so mail problems do not change the batch
        /// outcome.
        /// </summary>
        private void SendMail(string message, string mailCategory)
        {
            try
            {
                IMailService mailService = Kernel.Instance.Get<IMailService>();
                mailService.SendMail(new SendMailContainer("Kodak Import", mailCategory, "", message, true, MailPriority.Normal));
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Maps field elements by their upper-cased name attribute onto the four values. Fields
        /// missing either attribute, or with a blank name or value, are ignored, and unknown names
        /// are logged at debug level.
        /// </summary>
        private static void GetAttributeValues(List<XElement> fieldElements, out string barcode, out string originalFileName, out string fileName, out string scanUser)
        {
            fileName = string.Empty;
            barcode = string.Empty;
            originalFileName = string.Empty;
            scanUser = string.Empty;

            foreach (var field in fieldElements)
            {
                var contextAttribute = field.Attribute("name");
                if (contextAttribute != null)
                {
                    var valueAttribute = field.Attribute("value");
                    if (valueAttribute != null)
                    {
                        var name = contextAttribute.Value.ToUpper();
                        var value = valueAttribute.Value;

                        _log.DebugFormat("Process '{0}' with '{1}'", name, value);

                        if (!String.IsNullOrWhiteSpace(name) && !String.IsNullOrWhiteSpace(value))
                        {
                            switch (name)
                            {
                                case "DOCUMENT FILENAME":
                                case "FILENAME":
                                case "DOCNAME":
                                    // A later alias replaces the file name only if the current
                                    // value is blank or not an image or PDF name. Example:
                                    // FILENAME="a.pdf" then DOCNAME="a.xml" keeps "a.pdf"; the
                                    // reverse order also ends with "a.pdf".
                                    if (string.IsNullOrWhiteSpace(fileName) || !IsImageFileName(fileName))
                                    {
                                        fileName = value;
                                    }
                                    break;
                                case "BARCODEID":
                                case "BARCODE":
                                    // Barcode and user simply take the last matching field.
                                    barcode = value;
                                    break;
                                case "ORIGINALFILENAME":
                                case "ORIGINALDOCFILENAME":
                                case "INITIALDOCFILENAME":
                                    if (string.IsNullOrWhiteSpace(originalFileName) || !IsImageFileName(originalFileName))
                                    {
                                        originalFileName = value;
                                    }
                                    break;
                                case "USER":
                                case "SCANUSER":
                                    scanUser = value;
                                    break;
                                default:
                                    _log.DebugFormat("Unknown Attribute Context {0}", name);
                                    break;
                            }
                        }
                    }
                }
            }

            // Fallbacks run in this order: original name from file name, then file name from
            // barcode, then barcode from file name. Example: with only BARCODE="123", fileName
            // becomes "123" but originalFileName stays empty, because its fallback ran before
            // fileName was filled.
            if (string.IsNullOrWhiteSpace(originalFileName))
            {
                originalFileName = fileName;
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = barcode;
            }

            if (string.IsNullOrWhiteSpace(barcode))
            {
                barcode = fileName;
            }
        }

        /// <summary>
        /// Case-insensitive suffix check against .pdf, .tiff, .tif, .png and .jpg only; any other
        /// name, .jpeg included, returns false.
        /// </summary>
        private static bool IsImageFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return false;

            fileName = fileName.ToLower();

            if (fileName.EndsWith(".pdf"))
                return true;
            if (fileName.EndsWith(".tiff"))
                return true;
            if (fileName.EndsWith(".tif"))
                return true;
            if (fileName.EndsWith(".png"))
                return true;
            if (fileName.EndsWith(".jpg"))
                return true;

            return false;
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks that the combined path starts with the
        /// base plus a trailing separator. So C:\in\sub\a.pdf passes for base C:\in, while
        /// C:\input\a.pdf does not. An absolute fileName makes Path.Combine ignore the base, so it
        /// passes only if it lies under the base. A null or empty base means the current directory.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string fileName)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Moves one scan file out of the folder given as the first parameter, which
        /// ProcessBatchFile fills with the trigger's folder, and replaces a same-named file in the
        /// target. A missing source throws FileNotFoundException, which the caller counts as a
        /// document failure. A permission error logs the source file's rights and is rethrown, so
        /// the caller stops the batch.
        /// </summary>
        private static void MoveFile(string kodakDir, string targetDirectoryForFile, string fileName)
        {
            if (!IsInsideDirectory(kodakDir, fileName) || !IsInsideDirectory(targetDirectoryForFile, fileName))
            {
                throw new OperationCanceledException(string.Format("Ungültiger Dateiname: '{0}'", fileName));
            }

            var filePathInKodakDir = Path.Combine(kodakDir, fileName);
            try
            {
                if (File.Exists(filePathInKodakDir))
                {
                    var filePathInTarget = Path.Combine(targetDirectoryForFile, fileName);
                    if (File.Exists(filePathInTarget))
                    {
                        _log.WarnFormat("Existierende Datei '{0}' muss gelöscht werden!", filePathInTarget);
                        File.Delete(filePathInTarget);
                    }

                    _log.InfoFormat("Write '{0}' to '{1}'", filePathInKodakDir, filePathInTarget);

                    File.Move(filePathInKodakDir, filePathInTarget);
                }
                else
                {
                    _log.ErrorFormat("Datei {0} aus dem Stapel existiert nicht!", filePathInKodakDir);
                    throw new FileNotFoundException(filePathInKodakDir);
                }
            }
            catch (UnauthorizedAccessException)
            {
                _log.ErrorFormat("Fehler bei Datei: '{0}'", filePathInKodakDir);
                _log.ErrorFormat("Berechtigungen auf Datei : '{0}' [{1}]", filePathInKodakDir, string.Join(Environment.NewLine, PermissionTools.GetRights(filePathInKodakDir)));
                throw;
            }
        }
    }

    /// <summary>
    /// Per-file pre-input step that ignores attachments and requires a DocumentContainer. It
    /// records the document id, lets the barcode service derive the barcode from the file name and
    /// set it on the container, and lets the client service fill the client number from the first
    /// document file's name. Finally it writes a success entry; _barcode and _archiveId are the
    /// instance state WriteLog reads.
    /// </summary>
    [Programmability("Erweiterte Eigenschaften in Document Tabelle füllen (Mandant & Barcode) - Kodak Capture Pro", 999999)]
    public class FileImportFromKodakCapturePro : IPreInputFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileImportFromKodakCapturePro));

        /// <summary>
        /// Resolved from the shared kernel when the instance is constructed.
        /// </summary>
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();

        private string _barcode;
        private string _archiveId;

        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            if (isAttatchment)
                return;

            var container = documentContainer as DocumentContainer;
            if (container == null)
                throw new ArgumentException("DocumentId");

            _archiveId = container.Header.DocumentId.ToString();
            IBarcodeService barcodeService = Kernel.Instance.Get<IBarcodeService>();
            _barcode = barcodeService.LoadBarcodeFromFileNameAndSetToContainer(container);
            IClientService clientService = Kernel.Instance.Get<IClientService>();
            clientService.CreateClientNumberInContainer(container, container.GetFirstDocumentFile().FileName);
            WriteLog("Import successful", "Success");
        }

        /// <summary>
        /// Inserts into the log service only when a barcode was found; otherwise the message is
        /// dropped.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!String.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Import");
            }
        }
    }



    /// <summary>
    /// Issues consecutive barcodes from the first active range configured for a company in the
    /// manual settings file.
    /// </summary>
    public class BarcodeGenerator
    {

        /// <summary>
        /// Static, so the last issued number persists across all instances and all companies for
        /// the life of the process. Null means the next call starts at the range's lower bound.
        /// </summary>
        private static int? _lastnumber = null;

        private static readonly BarcodeGenerator _instance = null;

        public static BarcodeGenerator Instance
        {
            get
            {
                // _instance is not assigned anywhere in this class, so each access builds a new
                // object; continuity of numbers comes from the static _lastnumber alone.
                return _instance ?? new BarcodeGenerator();
            }
        }

        public string CreateBarcode(int companyNumber)
        {

            // The settings path is relative, so it resolves against the process's current working
            // directory.
            ScanMonitorXmlParser parser = ScanMonitorXmlParser.CreateForFile(@"ScanMonitor\manual.settings.xml");
            List<Barcode> barcodes = parser.GetActiveBarcodesForCompany(companyNumber);
            Barcode barcode = barcodes.FirstOrDefault(x => x.BarcodeIsActive);

            if (barcode == null)
            {
                string mymessage = string.Format("Kein Aktiver Barcode für {0}", companyNumber);
                throw new OperationCanceledException(mymessage);
            }


            // Example: range 100 to 105 with a six-character pattern gives prefix + "000100", then
            // "000101", and throws once 105 has been issued. Because the counter is shared, a call
            // for another company continues from the previous company's number plus one.
            var startValue = _lastnumber.HasValue ? _lastnumber.Value + 1 : barcode.BarcodeValueFrom;
            if (startValue > barcode.BarcodeValueTo)
            {
                string mymessage = string.Format("Keine Gültigen Zahlen mehr für Barcode {0}", barcode.BarcodeNumber);
                throw new OperationCanceledException(mymessage);
            }

            _lastnumber = startValue;

            // The padding width is the length of BarcodePattern; its characters are not used
            // otherwise here.
            var result = string.Format("{0}{1}", barcode.BarcodePrefix, startValue.ToString("D" + barcode.BarcodePattern.Length.ToString()));

            return result;
        }
    }
}
