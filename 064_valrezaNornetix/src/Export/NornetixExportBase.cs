/*
 * Exports one document container as two files in a target directory: the document's bytes as an
 * image file, and a text "var" file that a subclass writes through CreateIniFile. It then runs an
 * external connector executable with arguments built from profile custom settings, resolved per
 * external client number. Process is the entry point. It sets _archiveId and _barcode, which
 * WriteLog needs before it records anything, then picks the file names, writes the image, collects
 * fields, and hands off to CreateIniFile and then ExportIniFile. On failure it renames the var
 * file to ".txt.err", writes the exception to a ".err" file, logs, and rethrows. The protected
 * helpers give subclasses field grouping, text cleaning, sender and GLN lookups, and the
 * column-wise WriteFile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.GLN;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;

namespace valreza.Nornetix.Export
{
    /// <summary>
    /// Abstract base for one export per Process call. The instance fields _barcode and _archiveId
    /// are overwritten on every call and are read by each later WriteLog.
    /// </summary>
    public abstract class NornetixExportBase : StandardExportBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExport));
        /// <summary>
        /// Resolved from the Ninject kernel when the instance is constructed, so the kernel must be
        /// configured before any subclass is created.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Taken from the container's barcode in Process. It is the first choice for the export
        /// file name and is passed with every log entry.
        /// </summary>
        private string _barcode;
        /// <summary>
        /// Receives the image and var file paths only after the connector exits with code 0.
        /// </summary>
        private readonly INornetixExportPostProcessing exportPostProcessing = new NornetixExportPostProcessing();
        /// <summary>
        /// The document id as text. WriteLog writes nothing while this is null or empty, so log
        /// calls made before Process sets it are dropped.
        /// </summary>
        private string _archiveId;

        protected NornetixExportBase()
        {
        }

        /// <summary>
        /// The var file is built by the StandardCSVExport of each version, which reads its own
        /// configuration files; this export itself has none.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>();
        }

        /// <summary>
        /// Subclasses must create the var file at fullVarFileName. ExportIniFile throws
        /// FileNotFoundException if it is missing. The fields passed in are the filtered list from
        /// GetFields.
        /// </summary>
        protected abstract void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer dc,
            DocumentContainerFile documentContainerFile, string fullImageFileName, List<Field> fields,
            string externalClientNumber);

        /// <summary>
        /// Validates arguments before anything else, so an invalid call changes no files.
        /// skipNormalExport is reported as true once the file names are known. Every failure after
        /// that point is rethrown to the caller, after error files, log entries and, for most
        /// failures, a mail.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (directoryName == null)
                throw new ArgumentNullException(nameof(directoryName));
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));
            if (documentContainer == null)
                throw new ArgumentNullException(nameof(documentContainer));
            // The container arrives typed as object. The "as" cast turns a wrong type into an
            // ArgumentException instead of an InvalidCastException.
            var dc = documentContainer as DocumentContainer;
            if (dc == null)
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            // Every custom setting below is looked up with this number. It is an empty string when
            // the header's client is not found.
            var externalClientNumber = GetExternalClientNumber(dc);

            // A non-blank setting replaces the passed directory completely rather than being
            // combined with it.
            var customOverridedFullPath = profile.GetCustomSettingValueForClientOrGlobal(
                ProfileCustomSettingConstants.NORNETIX_FULLEXPORTPATH, "", externalClientNumber);
            if (!string.IsNullOrWhiteSpace(customOverridedFullPath)) directoryName = customOverridedFullPath;

            // CreateDirectory also creates any missing parent directories.
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);

            // These two fields must be set before the first WriteLog call, or the error-file log
            // entries below would be lost.
            _archiveId = dc.Header.DocumentId.ToString();
            _barcode = dc.Barcode;
            // Runs before GetFields and CreateIniFile read the container.
            BookingPeriodHelper.AdjustBookingPeriod(dc, profile);

            // The base name is chosen in order: barcode, then the first document file's name
            // without extension, then a timestamp plus the first six characters of the document
            // id. The first document file is used without a null check, so the container must hold
            // one.
            var exportFilename = _barcode;
            var documentContainerFile = dc.GetFirstDocumentFile();
            if (string.IsNullOrWhiteSpace(exportFilename))
            {
                exportFilename = Path.GetFileNameWithoutExtension(documentContainerFile.FileName);
            }

            if (string.IsNullOrWhiteSpace(exportFilename))
                exportFilename = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" +
                                 dc.Header.DocumentId.ToString().Substring(0, 6);

            // Spaces and every character invalid in a file name become underscores. For example, a
            // fallback name "scan 01" becomes "scan_01".
            exportFilename = exportFilename.Replace(' ', '_');
            foreach (var invalidChar in Path.GetInvalidFileNameChars())
                exportFilename = exportFilename.Replace(invalidChar, '_');

            // Despite the variable name, the var file gets ".txt". For base "4711" and a document
            // file "x.pdf", the files are 4711.txt, 4711.pdf, 4711.err and, after MarkAsErrorFile,
            // 4711.txt.err.
            var xmlExtension = ".txt";
            var errorExtension = ".err";
            var fullVarFileName = Path.Combine(directoryName, exportFilename + xmlExtension);
            var fullImageFileName = Path.Combine(directoryName,
                exportFilename + Path.GetExtension(documentContainerFile.FileName));
            SetFileName(dc, fullImageFileName);

            var fullErrorFileName = Path.Combine(directoryName, exportFilename + errorExtension);

            skipNormalExport = true;

            // Removes an error file left by an earlier run with the same base name, so its
            // presence reflects only this run. A failed delete is logged as an issue but does not
            // stop the export.
            try
            {
                if (File.Exists(fullErrorFileName))
                {
                    _log.InfoFormat("Delete {0}", fullErrorFileName);
                    File.Delete(fullErrorFileName);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog("Die Nornetix Fehlerdatei '{0}' konnte nicht gelöscht werden.", "Error",
                    new[] { fullErrorFileName },
                    "FF", ResolveAction.FF_loeschen_Fehlerdatei);
            }

            // This is the name MarkAsErrorFile gives the var file when it renames it on failure.
            // It is cleared here for the same reason as the ".err" file above.
            var fullImageErrorFileName = Path.Combine(directoryName,
                exportFilename + xmlExtension + errorExtension);

            try
            {
                if (File.Exists(fullImageErrorFileName))
                {
                    _log.InfoFormat("Delete {0}", fullImageErrorFileName);
                    File.Delete(fullImageErrorFileName);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog("Die Nornetix Fehlerdatei '{0}' konnte nicht gelöscht werden.", "Error",
                    new[] { fullImageErrorFileName },
                    "FF", ResolveAction.FF_loeschen_Fehlerdatei);
            }

            try
            {
                // A container file without content is treated as a failure. The general catch
                // below turns it into an error file, log entries and a mail.
                if (documentContainerFile.FileContent == null)
                {
                    throw new OperationCanceledException("Bilddatei ist leer");
                }

                // The image is written before the var file, because the var file records the image
                // path and ExportIniFile requires both files to exist.
                WriteImageFile(fullImageFileName, documentContainerFile);

                var fields = GetFields(profile, dc);

                CreateIniFile(profile, fullVarFileName, dc, documentContainerFile, fullImageFileName, fields,
                    externalClientNumber);
                ExportIniFile(directoryName, profile, fullImageFileName, fullVarFileName, externalClientNumber);

                ExplorerController.OpenAndRememberExplorer(fullVarFileName);
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                _log.WarnFormat("Die Nornetix XtCon Schnittstelle ist in '{0}' nicht erreichbar und ggf nicht installiert",
                    directoryName);
                WriteLog("Die Nornetix XtCon Schnittstelle ist in '{0}' nicht erreichbar und ggf nicht installiert",
                    "Error", new[] { directoryName },
                    "FF", ResolveAction.FF_XtCon_nicht_erreichbar_installiert);
                MarkAsErrorFile(fullVarFileName);
                CreateErrorFile(win32Exception, fullErrorFileName);

                WriteLog(win32Exception.Message, "Error");
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog(TranslationKeys.Fehler_beim_Speichern_in_p0, "Error", new[] { directoryName }, "FF",
                    DocumentIssueConstants.X_ResolveAction);
                MarkAsErrorFile(fullVarFileName);
                CreateErrorFile(ex, fullErrorFileName);
                WriteLog(ex.Message, "Error");
                SendMail(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Maps the header's internal client id to the client's external number. A missing client
        /// yields an empty string instead of null.
        /// </summary>
        private static string GetExternalClientNumber(DocumentContainer dc)
        {
            var clientId = dc.Header.ClientId;
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var client = clientService.Get(clientId);
            var externalClientNumber = client?.ExternalNumber ?? string.Empty;
            return externalClientNumber;
        }

        /// <summary>
        /// Replaces any existing file of that name with the container file's bytes.
        /// </summary>
        private static void WriteImageFile(string fullImageFileName, DocumentContainerFile documentContainerFile)
        {
            if (File.Exists(fullImageFileName))
            {
                File.Delete(fullImageFileName);
            }

            File.WriteAllBytes(fullImageFileName, documentContainerFile.FileContent);
        }

        /// <summary>
        /// Chooses one of three paths. In manual mode it builds the command line, checks both files
        /// and only logs it. When a connector path is set and the machine is not the IsValrezaPC
        /// machine, it starts the connector and waits for it. Otherwise it does a validated dummy
        /// export on that machine and throws anywhere else. The current directory is always
        /// restored.
        /// </summary>
        public void ExportIniFile(string directoryName, Profile profile,
            string fullImageFileName, string fullVarFileName, string externalClientNumber)
        {
            // Saved because the connector start below changes the process-wide current directory.
            // The finally block restores it on every path, including exceptions and the
            // manual-mode return.
            var currentDir = Environment.CurrentDirectory;
            try
            {
                var job = GetJobName(profile, externalClientNumber);
                var varfiletype = GetVarfiletype(profile, externalClientNumber);

                var xtConPathFactory = new XtConPathFactory();
                var xtConPath = xtConPathFactory.GetXtConPath(profile, externalClientNumber);

                // When the setting is absent, manual mode defaults to true on the IsValrezaPC
                // machine or an automated test server.
                var isManualExport =
                    profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.NORNETIX_XTCON_MANUAL_EXPORT,
                        DebugTools.IsValrezaPC() || DebugCTTools.IsAutomatedTestServer(), externalClientNumber);
                // The launch branch is taken when manual mode is on, whatever the path. Without
                // manual mode it needs a non-blank connector path and a machine other than
                // IsValrezaPC. Anything else falls to the dummy or error branch.
                if (isManualExport || (!string.IsNullOrWhiteSpace(xtConPath) && !DebugTools.IsValrezaPC()))
                {
                    var process = new Process();
                    var user = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.NORNETIX_XTCON_USER, "", externalClientNumber);
                    var pass = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.NORNETIX_XTCON_PASSWORD, "", externalClientNumber);
                    // Credentials are applied only when both user and password are set.
                    // UseShellExecute must be false for .NET to start a process under another user
                    // name and password.
                    if (!string.IsNullOrWhiteSpace(pass) && !string.IsNullOrWhiteSpace(user))
                    {
                        if (process.StartInfo == null)
                        {
                            process.StartInfo = new ProcessStartInfo();
                        }

                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.UserName = user;
                        if (process.StartInfo.Password == null)
                        {
                            process.StartInfo.Password = new SecureString();
                        }

                        process.StartInfo.Password.Clear();
                        // The password is copied character by character into the SecureString,
                        // after clearing any earlier content.
                        foreach (var c in pass)
                        {
                            process.StartInfo.Password.AppendChar(c);
                        }
                    }

                    process.EnableRaisingEvents = true;
                    process.StartInfo.ErrorDialog = false;
                    process.StartInfo.FileName = xtConPath;
                    // With the defaults, this gives "-sync -job CIM_Rechnungseingang -varfile <var
                    // file path> -varfiletype cim_rechnungseingang". The -varfiletype pair is left
                    // out when GetVarfiletype returned null.
                    string args = null;
                    if (!string.IsNullOrWhiteSpace(varfiletype))
                    {
                        args = $"-sync -job {job} -varfile {fullVarFileName} -varfiletype {varfiletype}";
                    }
                    else
                    {
                        args = $"-sync -job {job} -varfile {fullVarFileName}";
                    }

                    // The optional pipeuser, connection name and free custom arguments are
                    // appended in this order, each only when its setting is non-blank.
                    var pipeuser = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.Nornetix_XtCon_Pipeuser, "", externalClientNumber);
                    if (!string.IsNullOrWhiteSpace(pipeuser))
                    {
                        args += " -pipeuser " + pipeuser;
                    }

                    var connection = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.NORNETIX_XTCON_CONNECTIONNAME, "", externalClientNumber);
                    if (!string.IsNullOrWhiteSpace(connection))
                    {
                        args += " -connection " + connection;
                    }

                    var customArgs = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.NORNETIX_XTCON_CUSTOM_ARGUMENTS, "", externalClientNumber);
                    if (!string.IsNullOrWhiteSpace(customArgs))
                    {
                        args += " " + customArgs;
                    }

                    var defaultXtConTimeoutInSeconds = 90;
                    var timeoutInSeconds = profile.GetCustomSettingValueForClientOrGlobal(
                        ProfileCustomSettingConstants.NORNETIX_XTCON_TIMEOUT_IN_SECONDS,
                        defaultXtConTimeoutInSeconds, externalClientNumber);
                    // XtCon muß das Timeout gem. API können- Copy Code aus dem Handbuch
                    if (!args.ToLower().Contains("-jobtimeout"))
                    {
                        // Applies only when the custom arguments do not already contain
                        // -jobtimeout, compared case-insensitively. A value of zero or less falls
                        // back to 90. Appending "000" to the text multiplies it by a thousand, so
                        // 90 becomes "-jobtimeout 90000".
                        if (!(timeoutInSeconds > 0)) timeoutInSeconds = defaultXtConTimeoutInSeconds;
                        args += " -jobtimeout " + timeoutInSeconds + "000";
                    }

                    process.StartInfo.Arguments = args;
                    _log.DebugFormat("Start: {0} {1}", process.StartInfo.FileName, process.StartInfo.Arguments);
                    // Both files are checked before the manual-mode return, so manual mode also
                    // fails on a missing image or var file.
                    if (!File.Exists(fullImageFileName))
                        throw new FileNotFoundException("Dokumentdatei existiert nicht!", fullImageFileName);
                    if (!File.Exists(fullVarFileName)) throw new FileNotFoundException("Var File existiert nicht!", fullVarFileName);
                    // Manual mode logs the full argument string so it can be run by hand. No
                    // post-processing happens here.
                    if (isManualExport)
                    {
                        WriteLog(
                            "Datei wurde erfolgreich geschrieben. Der XtCon Aufruf muss manuell ausgeführt werden! : {0}",
                            "Info", new[] { args });
                        return;
                    }

                    // A missing executable is only logged as an issue here. Execution continues to
                    // the Start call.
                    if (!File.Exists(xtConPath))
                    {
                        _log.ErrorFormat("Die Nornetix XtCon Schnittstelle ist in '{0}' nicht erreichbar und ggf nicht installiert",
                            xtConPath);
                        WriteLog("Die Nornetix XtCon Schnittstelle ist in '{0}' nicht erreichbar und ggf nicht installiert"
                            , "Error", new[] { xtConPath }
                            , "FF", ResolveAction.FF_XtCon_nicht_erreichbar_installiert);
                    }
                    // Makes the connector's own folder the current directory while it starts.
                    Environment.CurrentDirectory = Directory.GetParent(xtConPath).ToString();
                    var startedSuccessfully = process.Start();
                    var timeoutLagInSeconds = 5; // noch ein paar Sekunden länger zu warten als der Prozess untereinander
                    // The wait is five seconds longer than the timeout passed to the connector.
                    // With the default of 90, the wait is (90 + 5) × 1000 = 95000 ms.
                    var waitingTimeMs = (timeoutInSeconds + timeoutLagInSeconds) *
                                        1000; // limit us because otherwise our export module is waiting endless for a finished prozess
                    // WaitForExit returns false when the wait runs out. The started process is not
                    // stopped here.
                    if (process.WaitForExit(waitingTimeMs))
                    {
                        if (process.ExitCode == 0)
                        {
                            _log.InfoFormat("Die Nornetix XtCon Schnittstelle ist mit dem Code {0}",
                                process.ExitCode);
                            // Only a zero exit code hands the image and var file to the
                            // post-processing and logs a success entry.
                            exportPostProcessing.HandleFiles(directoryName, profile,
                                new[] { fullImageFileName, fullVarFileName }, externalClientNumber);
                            WriteLog("Das Dokument {0} wurde zu nScale exportiert", "Success",
                                new[] { fullVarFileName });
                        }
                        else
                        {
                            var error = "";
                            // Reading standard error can throw. The failure is only logged, and
                            // the error text then stays empty.
                            try
                            {
                                error = process.StandardError.ReadToEnd();
                            }
                            catch (Exception ex)
                            {
                                _log.Warn(ex);
                            }

                            string errorMessage;
                            // Each listed exit code selects a fixed hint text for the log and
                            // exception. Any other code gets the generic text.
                            switch (process.ExitCode)
                            {
                                case 1:
                                    errorMessage =
                                        "z.B. Keine Adminrechte! oder Xternal Connector Client nicht gestartet. Kein Windows Benutzer im Exportdienst hinterlegt?";
                                    break;
                                case 4:
                                    errorMessage =
                                        "??? Timeout oder (Interaktive) Benutzermeldung im XtCon !?!?";
                                    break;
                                case 5:
                                    errorMessage =
                                        "Allgemeiner Auftragsfehler z.B. nicht unterstütztes Dateiformat, Feldformat oder Feldinhalt zu lang oder Pflichtfeld nicht befüllt oder Kein Speicherplatz auf dem Server System.";
                                    break;
                                case 6:
                                    errorMessage =
                                        "Resource nicht gefunden.";
                                    break;
                                case 7:
                                    errorMessage =
                                        "Fehler beim Speichern im lokalen Dateisystem.";
                                    break;
                                case 8:
                                    errorMessage =
                                        "Suche nach einer Resource war nicht eindeutig.";
                                    break;
                                default:
                                    errorMessage = "Unbekannter Fehlercode";
                                    break;
                            }

                            // The structured log entry uses the issue newline constant and
                            // parameters. The exception text uses Environment.NewLine and adds the
                            // connector log path hint. That text is logged, mailed and thrown, and
                            // the general catch in Process handles it next.
                            var nl = DocumentIssueControlConstants.NEWLINE;
                            WriteLog(
                                "Die Nornetix XtCon Schnittstelle ist mit dem Code {0} beendet worden {1} {2} {3} {4} {5} {6}",
                                "Error", new[]
                                {
                                    process.ExitCode.ToString(), nl, error, nl, errorMessage, nl,
                                    process.StartInfo.Arguments
                                }
                                , "FF", ResolveAction.FF_exitcodes);
                            var exceptionMessage =
                                $"Die Nornetix XtCon Schnittstelle ist mit dem Code {process.ExitCode} beendet worden {Environment.NewLine} {error} {Environment.NewLine} {errorMessage} {Environment.NewLine} {process.StartInfo.Arguments}";
                            exceptionMessage += Environment.NewLine +
                                  @"PLEASE Check '%appdata%\..\Local\Nornetix\nscale Xternal Connector\Log\Xtcon.log' for Error-Details";
                            WriteLog(exceptionMessage, "Error");
                            SendMail(exceptionMessage);
                            throw new ApplicationException(exceptionMessage);
                        }
                    }
                    else
                    {
                        // A timeout is logged as an issue with the total seconds waited, e.g. 95.
                        // It is then thrown as a TimeoutException.
                        WriteLog("Die Nornetix XtCon Schnittstelle wurde nicht rechtzeitig innerhalb von {0} Sekunden beendet" 
                            , "Error" , new[] {(timeoutInSeconds + timeoutLagInSeconds).ToString()},
                            "FF", ResolveAction.FF_exit_timeout);
                        var error = string.Format(
                            "Die Nornetix XtCon Schnittstelle wurde nicht rechtzeitig innerhalb von {0} Sekunden beendet",
                            timeoutInSeconds + timeoutLagInSeconds);
                        throw new TimeoutException(error);
                    }
                }
                else
                {
                    // On the IsValrezaPC machine, nothing is started. The same inputs are
                    // validated and a dummy success is logged. A job or varfiletype set to "NULL"
                    // becomes null and therefore fails these checks.
                    if (DebugTools.IsValrezaPC())
                    {
                        if (string.IsNullOrWhiteSpace(job))
                            throw new OperationCanceledException("job is empty");
                        if (string.IsNullOrWhiteSpace(varfiletype))
                            throw new OperationCanceledException("varfiletype is empty");
                        if (string.IsNullOrWhiteSpace(fullVarFileName))
                            throw new OperationCanceledException("fullVarFileName is empty");
                        if (!File.Exists(fullVarFileName))
                            throw new FileNotFoundException("Zu exportierende Datei wurde nicht gefunden:",
                                fullVarFileName);
                        WriteLog(string.Format("Dummy export for {0} to nScale", fullVarFileName), "Info");
                    }
                    else
                    {
                        throw new OperationCanceledException("XtCon nicht gefunden!");
                    }
                }
            }
            finally
            {
                Environment.CurrentDirectory = currentDir;
            }
        }

        /// <summary>
        /// Exceptions from the mail service are only logged, so a mail failure never replaces the
        /// exception that Process or ExportIniFile rethrows afterwards.
        /// </summary>
        private void SendMail(string message)
        {
            try
            {
                var mailService = IoC_Kernel.Kernel.Instance.Get<IMailService>();
                mailService.SendMail("Nornetix Export", MailCategory.Enduser, message);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// The Contains check is ordinal and case-sensitive, so a display name with "prilarel" in
        /// lower case keeps the id unchanged.
        /// </summary>
        protected int GetDoctypeId4Nornetix(Profile profile, int doctypeId)
        {
            var docTypeassetsIdForCeoniq = doctypeId;

            // For profiles whose display name contains "PRILAREL", doctype 9 becomes 7 and 10 becomes
            // 8. Other ids pass through unchanged.
            if (profile.DisplayName.Contains("PRILAREL"))
            {
                if (docTypeassetsIdForCeoniq == 9)
                    docTypeassetsIdForCeoniq = 7;
                else if (docTypeassetsIdForCeoniq == 10)
                    docTypeassetsIdForCeoniq = 8;
            }

            return docTypeassetsIdForCeoniq;
        }

        /// <summary>
        /// Writes the exception's full ToString text, including inner exceptions and stack trace,
        /// as UTF-16. It overwrites any existing file.
        /// </summary>
        private void CreateErrorFile(Exception ex, string fullErrorFileName)
        {
            using (var sw = new StreamWriter(fullErrorFileName, false, Encoding.Unicode))
            {
                sw.WriteLine(ex);
                sw.Flush();
            }
        }

        /// <summary>
        /// Starts from the profile's relevant fields and drops those the CI service ignores for the
        /// document's doctype. When the container's own doctype id is zero or less, the doctype is
        /// taken from the field definition behind the container's doctype field. If that is
        /// missing, the id stays as it was.
        /// </summary>
        private static List<Field> GetFields(Profile profile, DocumentContainer documentContainer)
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var fields = profileService.GetRelevantFieldsForProfile(profile);
            var doctypeId = documentContainer.GetDoctypeId();
            if (doctypeId <= 0)
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var docTypeField = documentContainer.GetDoctypeField();
                if (docTypeField != null)
                {
                    var fieldObj = fieldService.GetField(docTypeField.FieldId);
                    if (fieldObj != null)
                        doctypeId = fieldObj.DoctypeId;
                }
            }

            var ciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
            var relevantFields = fields.Where(x => !ciService.IgnoreFieldInExport(x, doctypeId)).ToList();
            return relevantFields;
        }

        /// <summary>
        /// A blank setting falls back to "cim_rechnungseingang". The literal "NULL", in any case,
        /// yields null, which makes ExportIniFile leave out -varfiletype.
        /// </summary>
        private static string GetVarfiletype(Profile profile, string externalClientNumber)
        {
            // Sollte leer sein, damit eine xtcon.exe.config verwendet wird, in welcher die Aufbewahrungszeit definiert wird
            var varfiletype = profile.GetCustomSettingValueForClientOrGlobal(
                ProfileCustomSettingConstants.XtCon_varfiletype, "cim_rechnungseingang", externalClientNumber);
            if (string.IsNullOrWhiteSpace(varfiletype))
            {
                varfiletype = "cim_rechnungseingang";
            }
            else if (varfiletype.Equals("NULL", StringComparison.OrdinalIgnoreCase))
            {
                varfiletype = null;
            }

            return varfiletype;
        }

        /// <summary>
        /// Same pattern as GetVarfiletype. A null job is interpolated as empty text after "-job".
        /// </summary>
        private static string GetJobName(Profile profile, string externalClientNumber)
        {
            var job = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.XtCon_job,
                "CIM_Rechnungseingang", externalClientNumber);
            if (string.IsNullOrWhiteSpace(job))
            {
                job = "CIM_Rechnungseingang";
            }
            else if (job.Equals("NULL", StringComparison.OrdinalIgnoreCase))
            {
                job = null;
            }

            return job;
        }

        /// <summary>
        /// Only the DeliveryNoteNumber field is treated as multi-valued.
        /// </summary>
        protected static bool IsMultiValueField(Field field)
        {
            return field.InternalName == "DeliveryNoteNumber";
        }

        /// <summary>
        /// Cleans the text first, so semicolons are already commas. Multi-value fields then turn
        /// every comma into a semicolon: "A;B,C" becomes "A,B,C" and then "A;B;C". For decimal
        /// values, minus signs and euro signs are removed: "-12,50 €" becomes "12,50". Blank text
        /// yields an empty string.
        /// </summary>
        protected string PrepareText(DocumentField documentField, bool multiValue = false)
        {
            if (!string.IsNullOrWhiteSpace(documentField.Text))
            {
                var res = ReplaceNonAllowedChars(documentField.Text);

                if (multiValue)
                {
                    res = res.Replace(',', ';');
                }

                if (documentField.InternalValue is decimal)
                {
                    res = res.Replace("-", "").Replace("€", "").Trim();
                }

                return res;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Line breaks become spaces: a pair matching Environment.NewLine becomes one space, and
        /// each remaining CR or LF becomes one space. Semicolons become commas because WriteFile
        /// uses ';' to separate values. Single and double quotes are removed.
        /// </summary>
        protected string ReplaceNonAllowedChars(string text)
        {
            var result = text
                .Replace(Environment.NewLine, " ")
                .Replace('\r', ' ')
                .Replace('\n', ' ')
                .Replace(';', ',')
                .Replace("'", "")
                .Replace("\"", "");
            return result;
        }

        /// <summary>
        /// Looks up the sender's number as the key in the value list named by the arguments and
        /// takes the first value found. Lookup errors are only logged. The result is always passed
        /// through GLNFormatParser, even when it is empty.
        /// </summary>
        protected string GetGLN(string externalNumberOfSender, int clientId)
        {
            var gln = string.Empty;
            try
            {
                if (!string.IsNullOrWhiteSpace(externalNumberOfSender))
                {
                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    var values = valueListService.GetColumnValuesFromValueList(externalNumberOfSender, "Key",
                        "KreditorGlnNummer", "GLN", clientId);
                    if (values.Count > 0)
                    {
                        gln = values.ElementAt(0)?.ToString() ?? "";
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            gln = new GLNFormatParser().Parse(gln);
            return gln;
        }

        /// <summary>
        /// Returns the sender address name for the client and profile. When no address matches, it
        /// returns "SenderNo:" followed by the number. A blank number yields an empty string
        /// without any lookup.
        /// </summary>
        protected string WriteSenderName(int clientId, int profileId, string externalNumberOfSender)
        {
            var senderName = "";
            if (!string.IsNullOrWhiteSpace(externalNumberOfSender))
            {
                var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                var sender = addressService.GetByClient(externalNumberOfSender, clientId, profileId, AddressType.Sender);
                if (sender != null)
                {
                    senderName = sender.Name;
                }
                else
                {
                    senderName = "SenderNo:" + externalNumberOfSender;
                }
            }

            return senderName;
        }

        /// <summary>
        /// The field is found by its internal name, but its value is read from the container by the
        /// field's display Name. A missing field or entry yields an empty string.
        /// </summary>
        protected static string GetExternalNumberOfSender(DocumentContainer doc, List<Field> fields)
        {
            var senderNumber = "";
            var field = fields
                .FirstOrDefault(x => x.InternalName == "SupplierRefId");
            if (field != null && doc.FieldCollection.ContainsKey(field.Name))
            {
                var documentField = doc.FieldCollection[field.Name];
                senderNumber = documentField.Text;
            }

            return senderNumber;
        }

        /// <summary>
        /// Resolves the client from the text of the ExternalClientNumber field. Client.NonClientId
        /// is returned when the field, its value or the client is missing.
        /// </summary>
        protected int GetClientId(DocumentContainer doc, List<Field> fields)
        {
            var field = fields
                .FirstOrDefault(x => x.InternalName == "ExternalClientNumber");
            if (field != null && doc.FieldCollection.ContainsKey(field.Name))
            {
                var documentField = doc.FieldCollection[field.Name];
                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                var clientEntity = clientService.GetByExternalNumber(documentField.Text);
                if (clientEntity != null) return clientEntity.Id;
            }

            return Client.NonClientId;
        }

        /// <summary>
        /// Renames the var file to the same name plus ".err", replacing an older one. Errors are
        /// only logged, so this never hides the exception Process is about to rethrow.
        /// </summary>
        private static void MarkAsErrorFile(string fullFilename)
        {
            if (File.Exists(fullFilename))
            {
                try
                {
                    var pathToWriteErrorFiles = fullFilename + ".err";
                    if (File.Exists(pathToWriteErrorFiles))
                    {
                        _log.InfoFormat("Errordatei {0} existiert bereits", pathToWriteErrorFiles);
                        File.Delete(pathToWriteErrorFiles);
                    }

                    MoveFileAndOverrideExisting(fullFilename, pathToWriteErrorFiles);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// File.Move with two arguments throws if the destination exists, so an existing
        /// destination is deleted first.
        /// </summary>
        private static void MoveFileAndOverrideExisting(string sourceFileName, string destinationFileName)
        {
            if (File.Exists(destinationFileName))
            {
                File.Delete(destinationFileName);
            }

            File.Move(sourceFileName, destinationFileName);
        }

        /// <summary>
        /// For each field in the "CIM_IN_SteuerBetrag" group that the container lacks, adds an
        /// empty field with decimal zero as its value. The container is changed in place, so later
        /// output lists every tax field.
        /// </summary>
        protected void PresetTaxFields(Dictionary<string, List<Field>> groupedFields, DocumentContainer c)
        {
            if (groupedFields.ContainsKey("CIM_IN_SteuerBetrag"))
            {
                foreach (var field in groupedFields["CIM_IN_SteuerBetrag"])
                {
                    if (c.FieldCollection.ContainsKey(field.Name))
                    {
                    }
                    else
                    {
                        c.FieldCollection.Add(field.Name, new DocumentField
                        {
                            Text = "",
                            InternalValue = decimal.Zero,
                            FieldName = field.Name,
                            FieldId = field.Id
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. Profile-defined groups are read first. Fields whose export name
        /// already appears in one of those groups are then skipped. Only after that are the names
        /// resolved to Field objects.
        /// </summary>
        protected Dictionary<string, List<Field>> GetGroupedFields(Profile profile, List<Field> fields,
            int doctypeId)
        {
            var fieldNamesPerExportName =
                new Dictionary<string, List<string>>();
            FieldNamesByProfile(profile, fieldNamesPerExportName);
            ExportNamesPerDoctype(fields, doctypeId, fieldNamesPerExportName);

            var groupedFields = FillFieldsPerExportName(fields, fieldNamesPerExportName);
            return groupedFields;
        }

        /// <summary>
        /// The export name is the field's completion setting for this doctype when one exists,
        /// otherwise the field's Name. For example, with a profile group "Tax:MwSt1", a field MwSt1
        /// without a setting is skipped, while a field "Total" whose setting names "Betrag" adds
        /// "Betrag" = ["Total"]. When two fields share an export name, only the first is kept.
        /// </summary>
        private static void ExportNamesPerDoctype(List<Field> fields, int doctypeId,
            Dictionary<string, List<string>> fieldNamesPerExportName)
        {
            var settingContainerService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            foreach (var field in fields)
            {
                var exportName = field.Name;
                if (field.Id > 0)
                {
                    var settingContainer = settingContainerService.GetSettingContainer(field.Id);
                    if (settingContainer != null)
                    {
                        var currentSetting = settingContainer[doctypeId];
                        if (currentSetting != null)
                            exportName = currentSetting.ExportName;
                    }
                }

                if (!fieldNamesPerExportName.Values.Any(c => c.Contains(exportName)))
                {
                    if (!fieldNamesPerExportName.ContainsKey(exportName))
                    {
                        fieldNamesPerExportName.Add(exportName, new List<string>
                        {
                            field.Name
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Builds a list of fields for every export name, keeping the listed order. Names that
        /// match no field are dropped, except "0-Prozent-Steuer", which gets a placeholder Field
        /// carrying only that name.
        /// </summary>
        private static Dictionary<string, List<Field>> FillFieldsPerExportName(List<Field> fields,
            Dictionary<string, List<string>> fieldNamesPerExportName)
        {
            var groupedFields = new Dictionary<string, List<Field>>();
            foreach (var posting in fieldNamesPerExportName)
            {
                groupedFields.Add(posting.Key, new List<Field>());
                foreach (var fieldName in posting.Value)
                {
                    var field = fields.FirstOrDefault(c => c.Name == fieldName);
                    if (field != null)
                    {
                        groupedFields[posting.Key].Add(field);
                    }
                    // wir geben den Feldern immernoch den internen selbst handlichen Namen in der xml Datei und nciht den Feldnamen der sich aus dem Profil ergibt
                    else if (fieldName == "0-Prozent-Steuer")
                    {
                        groupedFields[posting.Key].Add(new Field()
                        {
                            Name = "0-Prozent-Steuer"
                        });
                    }
                }
            }

            return groupedFields;
        }

        /// <summary>
        /// Reads definitions in the form "Group:a,b;Group2:c". For example,
        /// "Steuer:MwSt7,MwSt19;Netto:Betrag" gives Steuer = [MwSt7, MwSt19] and Netto = [Betrag].
        /// Every entry, including an empty one after a trailing semicolon, must contain a colon,
        /// and group names must be unique. Otherwise Substring or Add throws.
        /// </summary>
        private static void FieldNamesByProfile(Profile profile,
            Dictionary<string, List<string>> fieldNamesPerExportName)
        {
            if (profile.CustomSettings != null && profile.CustomSettings.ContainsKey(Constants.NORNETIX_FIELD_GROUPS))
            {
                var groupedFieldsDef =
                    profile.CustomSettings[Constants.NORNETIX_FIELD_GROUPS].Split(new[] { ';' });
                foreach (var def in groupedFieldsDef)
                {
                    var groupName = def.Substring(0, def.IndexOf(':'));
                    fieldNamesPerExportName.Add(groupName, new List<string>());
                    var fieldsDef = def.Replace(groupName + ":", "");
                    var name = fieldsDef.Split(new[] { ',' });
                    foreach (var n in name)
                    {
                        fieldNamesPerExportName[groupName].Add(n);
                    }
                }
            }
        }

        /// <summary>
        /// Records an entry in the log service with the barcode, the current user name and a fixed
        /// source label. Nothing is written until Process has set _archiveId.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info", string[] messageParameter = null,
            string documentIssueClass = "", string resolveAction = "")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName,
                    "Nornetix Export",
                    messageParameter, documentIssueClass, resolveAction);
            }
        }

        /// <summary>
        /// Writes one line per column in UTF-16. Each row value is cleaned and followed by a
        /// semicolon: a column Betrag with rows "12,50" and "3,00" gives "Betrag=12,50;3,00;". The
        /// last line records the image path after "Dateipfad=".
        /// </summary>
        protected virtual void WriteFile(Profile profile, string fullVarFileName, string fullImageFileName,
            DataTable dataTable, string externalClientNumber)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));
            if (dataTable == null)
                throw new ArgumentNullException(nameof(dataTable));

            _log.InfoFormat("CreateIniFile: {0}", fullVarFileName);
            var writeEmptyAttributes =
                profile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.NORNETIX_WRITE_EMPTY_ATTRIBUTES, true, externalClientNumber);
            using (var sw = new StreamWriter(fullVarFileName, false, Encoding.Unicode))
            {
                foreach (DataColumn column in dataTable.Columns)
                {
                    var seg = string.Format("{0}=", column.ColumnName);
                    var values = "";
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // DBNull.Value converts to an empty string through ToString.
                        var value = row[column]?.ToString() ?? "";
                        value = ReplaceNonAllowedChars(value);
                        values = string.Format("{0}{1};", values, value);
                    }

                    // writeEmptyAttributes defaults to true. When it is false, a column is written
                    // only if its accumulated value text is not blank.
                    if (writeEmptyAttributes || !string.IsNullOrWhiteSpace(values))
                    {
                        var line = seg + values;
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            sw.WriteLine(line);
                        }
                    }
                }

                sw.WriteLine("Dateipfad=" + fullImageFileName);
                sw.Flush();
            }
        }
    }
}
