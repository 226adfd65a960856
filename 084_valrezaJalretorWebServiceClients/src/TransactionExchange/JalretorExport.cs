/*
 * Sends the recognised data of an invoice or credit note to Jalretor's invoice receipt book as a
 * pre-export step. Process checks the container, its document type and its barcode, resolves the
 * client, and applies a barcode filter from the profile settings. It then converts the document
 * into transaction containers and sends each one through a per-company session. After each send it
 * writes Jalretor's internal number back into the document and copies the files to an optional
 * output path. Process fills _archiveId, _barcode and _client, which WriteLog and SendMail read
 * later. Failures are logged, mailed and rethrown as OperationCanceledException.
 */
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Learning.Domain.Entities.Log;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using System.Net;
using JalretorDocumentExchange = valreza.Jalretor.WebServiceClients.TransactionExchange.JalretorDocumentExchange;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    [Programmability("In Jalretor im Rechnungseingangsbuch (REB) einen Datensatz mit erkannten Daten anlegen", 999999)]
    public class JalretorExport : ExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Taken from the document header in Process and passed as the document key with every log
        /// entry, so it stays null in any log written before that point.
        /// </summary>
        private string _archiveId = null;
        /// <summary>
        /// Read from the "Barcode" field; when that field is blank it holds the archive id, so the
        /// cancellation log still carries an identifier.
        /// </summary>
        private string _barcode = null;
        /// <summary>
        /// Used by SendMail for the client number and by every client-specific setting lookup in
        /// Process.
        /// </summary>
        private Client _client = null;
        private static readonly ILog _log = LogManager.GetLogger(typeof(JalretorExport));
        /// <summary>
        /// Both services are resolved from the kernel when an instance is created, so the kernel
        /// must be configured before construction.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        private readonly ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        /// <summary>
        /// A wrong argument type raises ArgumentException, while missing data raises
        /// OperationCanceledException, the signal the caller treats as a failed pre-export.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // Wird durch Addon im Core vorbelegt und dann von StandardExporter verwendet (nur interessant, wenn das Pre-Export nicht fehlerfrei erfolgt - was mit dem OperationCanceledException angezeigt wird)
            skipNormalExport = true;

            if (!(documentContainer is DocumentContainer)) throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            var doc = (DocumentContainer)documentContainer;
            var docTypeId = doc.GetDoctypeId();
            // A document with no document type id (zero or negative) is cancelled before any type
            // check or logging.
            if (docTypeId <= 0) throw new OperationCanceledException("DoctypeId is not set in DocumentContainer");


            // Any other type returns normally after a warning, with skipNormalExport still true.
            if (!IsOfDoctype(doc, new[] { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift" }))
            {
                _log.Info("Only for Invoices/Credit Notes");
                WriteLog(TranslationKeys.Dokumenttyp_Fuer_Exportschnittstelle_Nicht_Vorgesehen, "Warning");
                return;
            }

            _archiveId = doc.Header.DocumentId.ToString();
            _barcode = DocumentContainerUtils.GetTextOfFieldByInternalName(doc, "Barcode");
            // The fallback barcode is assigned before WriteLog, so the error entry is filed under
            // the archive id.
            if (string.IsNullOrWhiteSpace(_barcode))
            {
                var errorMess = String.Format(_translationService.Translate(TranslationKeys.Kein_Erkennungsergebnis_fuer_p0), TranslationKeys.Barcode);
                _barcode = _archiveId;
                WriteLog(TranslationKeys.Kein_Erkennungsergebnis_fuer_p0, "Error", new[] { TranslationKeys.Barcode }, "FF", ResolveAction.FF_Barcodes);
                throw new OperationCanceledException(errorMess);
            }

            // Setup runs only after the type and barcode checks, so rejected documents are never
            // passed to it.
            Setup(doc, "Jalretor Export");

            // When the base class yields no client, the header client id is used; without one the
            // export is cancelled, naming the field's display name or "Mandant" if the field is
            // unknown.
            _client = GetClient();
            if (_client == null)
            {
                if ((doc.Header.ClientId > 0))
                {
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    _client = clientService.Get(doc.Header.ClientId);
                }
                else
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    var fie = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                    var error = String.Format(_translationService.Translate(TranslationKeys.Kein_Erkennungsergebnis_fuer_p0), fie?.DisplayName??"Mandant");
                    throw new OperationCanceledException(error);
                }
            }

            // The filter matches on prefix or suffix. With barcode "INV12345", an entry "INV" or
            // "45" stops the export, while "234" does not. Blank entries are skipped. A match
            // returns normally, so the document is not treated as failed.
            string[] barcodesToSkip = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_BarcodesNotToWriteToREB, _client.ExternalNumber);
            if (barcodesToSkip.Any())
            {
                foreach (var barcodeToSkip in barcodesToSkip)
                {
                    if (string.IsNullOrWhiteSpace(barcodeToSkip))
                    {
                        continue;
                    }

                    if (_barcode.StartsWith(barcodeToSkip) || _barcode.EndsWith(barcodeToSkip))
                    {
                        string message = _translationService.Translate(TranslationKeys.Abbruch_Barcodefilter);
                        WriteLog(message, "Info");
                        return;
                    }
                }

            }

            // An empty result takes the final else branch and is reported as a conversion failure.
            var dataConverter = new DocumentContainerConverter();
            var transactionContainers = dataConverter.Convert(profile, doc);

            if (transactionContainers.Count > 0)
            {
                WriteLog(string.Format("Jalretor Convert for {0} successful!", _barcode), "Success");
                //send to Jalretor Interface
                try
                {
                    // One exchange object serves every container of this document.
                    JalretorDocumentExchange jalretorDocumentExchange = new JalretorDocumentExchange();

                    foreach (JalretorTransactionContainer transactionContainer in transactionContainers)
                    {
                        int companyId = transactionContainer.CompanyId;

                        // Defaults to true on a valreza PC or an automated test server unless the
                        // setting overrides it.
                        bool logJalretorTransactionContainer = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_WriteDummyFileForExport, DebugTools.IsValrezaPC() || DebugCTTools.IsAutomatedTestServer(), _client.ExternalNumber);
                        // A zero-amount container is dropped only when the skip setting is on. The
                        // missing-Kontierungen warning is logged in addition to the skip warning.
                        if (transactionContainer.IsTotalAmountZero)
                        {
                            var skipZeroDocuments = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_SkipDocumentsWithZeroAmount, false, _client.ExternalNumber);
                            if (skipZeroDocuments)
                            {
                                if (!transactionContainer.Kontierungen.Any())
                                {
                                    WriteLog(TranslationKeys.Keine_Kontierungen_p0, "Warning", new[] { transactionContainer.Barcode });
                                }
                                WriteLog(TranslationKeys.Dokument_p0_Einstellung_nicht_exportiert, "Warning", new[] { transactionContainer.Barcode });
                                continue;
                            }
                        }

                        var isNotUsedForExport = false;
                        // True on a valreza PC, on a machine named srvtestserver01 in any letter
                        // case, or on an automated test server; ordinary machines skip this URL
                        // check.
                        if (!(!DebugTools.IsValrezaPC() && EnvironmentTools.MachineName.ToLower() != "srvtestserver01") || DebugCTTools.IsAutomatedTestServer())
                        {
                            var ignoreUrlCheckForValrezaPC = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Jalretor_IgnoreUrlCheckForValrezaPC, false);
                            if (!ignoreUrlCheckForValrezaPC)
                            {
                                try
                                {
                                    if (!string.IsNullOrEmpty(UrlCorrector.URLRoot))
                                    {
                                        // On these machines the export is suppressed unless the
                                        // URL root is a demo VM. On a demo host, a debugger prompt
                                        // answered true lets the export through.
                                        isNotUsedForExport = !UrlCorrector.IsDemoVM;
                                        if (UrlCorrector.IsDemoHost)
                                        {
                                            if (DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Übergabe an " + UrlCorrector.URLRoot + " durchführen?"))
                                            {
                                                isNotUsedForExport = false;
                                            }
                                        }



                                        if (isNotUsedForExport)
                                        {
                                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Export an " + UrlCorrector.URLRoot + " wird nicht durchgeführt");
                                            // A suppressed export still writes the dummy file, so
                                            // the data can be inspected.
                                            logJalretorTransactionContainer = true;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    WriteLog(e.Message, "Warning");
                                }
                            }

                        }

                        // Defaults to the suppression flag, so a suppressed export also logs its
                        // data unless the setting says otherwise.
                        var forceLogTransactionContainer = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_LogTransactionContainer, isNotUsedForExport, _client.ExternalNumber);
                        if (forceLogTransactionContainer)
                        {
                            try
                            {
                                // Errors while building the debug dump go only to the file log and
                                // never stop the export.
                                var dataToExport = new Dia3DummyFileExporter().ExportAsJalretorStringDummy(profile, transactionContainer);
                                var message = TranslationKeys.Exportierte_Daten_p0_p1;
                                WriteLog(message, "Debug", new[] { Environment.NewLine, dataToExport }, null);
                            }
                            catch (Exception e)
                            {
                                _log.Error(e);
                            }
                        }

                        if (logJalretorTransactionContainer)
                        {
                            try
                            {
                                WriteLog(TranslationKeys.Dummy_Exportdatei_fuer_Jalretor, "Info", new[] { transactionContainer.Barcode }, null);
                                // The dummy file goes into the directory passed to Process.
                                new Dia3DummyFileExporter().ExportAsJalretorFileDummy(directoryName, profile, transactionContainer);
                            }
                            catch (Exception e)
                            {
                                WriteLog(e.ToString(), "Error");
                            }
                        }

                        // This return leaves Process entirely, so later containers are not sent
                        // either, while containers sent earlier in the loop stay sent.
                        if (isNotUsedForExport ||
                            profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_DisableExport, false, _client.ExternalNumber))
                        {
                            string devInfo = _translationService.Translate(TranslationKeys.Entwicklerinformationen);
                            string messagePostFix =
                                string.Format(_translationService.Translate(TranslationKeys.Export_an_p0_deaktiviert), TranslationKeys.Jalretor);
                            _log.Warn(devInfo + " " + messagePostFix);
                            skipNormalExport = true;
                            return;
                        }

                        // Sessions holen
                        JalretorSessionContainer session =
                            JalretorSessionManager.Instance.CreateSession(profile, companyId);
                        // Empty when the profile has no template setting; the value is global and
                        // never client-specific.
                        string workflowTemplate = GetWorkflowTemplate(profile);
                        JalretorSaveToREBResult resultFromJalretor =
                            jalretorDocumentExchange.WriteRecognitionResultsToJalretor(session, transactionContainer,
                                workflowTemplate, profile);

                        string success = String.Format(_translationService.Translate(TranslationKeys.Export_p0_erfolgreich), transactionContainer.Barcode);
                        _log.InfoFormat(success);
                        WriteLog(TranslationKeys.Export_p0_erfolgreich, "Success", new[] { transactionContainer.Barcode });

                        // Runs only after a send that did not throw.
                        UpdateDocumentByJalretorResult(resultFromJalretor, doc);

                        //export to output paths
                        ExportFile(profile, doc);
                    }
                }
                catch (WebException webEx)
                {
                    // The log shows the web status code, while the administrator mail carries the
                    // exception text on a new line.
                    WriteLog(TranslationKeys.Jalretor_Zugriffsfehler_p0, "Error", new[] { webEx.Status.ToString() }, "FF", ResolveAction.FF_Verbindung);
                    string message = String.Format(TranslationKeys.Jalretor_Zugriffsfehler_p0, Environment.NewLine + webEx.Message);
                    SendMail(message, MailCategory.Administrator);
                    throw new OperationCanceledException(message, webEx);
                }
                catch (Exception ex)
                {
                    WriteLog(TranslationKeys.Export_p0_fehlgeschlagen, "Error", new[] { _barcode }, "FF", ResolveAction.FF_Daten_Verbindung);
                    // Only developer exceptions add the stack trace to the log. The mail and the
                    // rethrown message carry only the exception message.
                    if (ex.IsDeveloperException())
                    {
                        string devInf = _translationService.Translate(TranslationKeys.Entwicklerinformationen);
                        string stackTraceString = String.Format(devInf + " : Export to Jalretor failed at " + ex.StackTrace);
                        WriteLog(stackTraceString, "Error");
                    }

                    string messagePrefix = _translationService.Translate(TranslationKeys.Export_p0_fehlgeschlagen);
                    // If the translated prefix contains {0}, it is filled with the barcode, giving
                    // for example "... 4711 ...: 'timeout'".
                    string error = String.Format(messagePrefix + ": '{1}'", _barcode, ex.Message);
                    SendMail(error);
                    throw new OperationCanceledException(error, ex);
                }
            }
            else
            {
                // Reached when the converter returns no containers; logged, mailed to the end user
                // and cancelled.
                WriteLog(TranslationKeys.Konvertierung_p0_fehlgeschlagen, "Error", new[] { _barcode }, "FF", ResolveAction.FF_Daten);
                string message = _translationService.Translate(TranslationKeys.Konvertierung_p0_fehlgeschlagen);
                string error = String.Format(message, _barcode);
                SendMail(error);
                throw new OperationCanceledException(error);
            }
        }

        /// <summary>
        /// A failed write-back is only logged, because the document has already been saved in
        /// Jalretor by this point.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Error Handling")]
        private void UpdateDocumentByJalretorResult(JalretorSaveToREBResult resultFromJalretor, DocumentContainer doc)
        {
            // zurückgegebene Daten in Beleg schreiben
            try
            {
                // A null result or a blank number leaves the document unchanged.
                if (resultFromJalretor != null && !String.IsNullOrWhiteSpace(resultFromJalretor.InternalTransNo))
                {
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                    Field interneBelegnummerField = fieldService.GetFieldByInternalName("InternalInvoiceNumber");
                    // Creates the InternalInvoiceNumber field on the document if it does not exist
                    // yet.
                    DocumentField docField = FieldExtensions.GetOrCreateDocumentField(doc, interneBelegnummerField);

                    // Writes and logs only when the value changes, so a repeated export with the
                    // same number leaves no log entry.
                    if (resultFromJalretor.InternalTransNo != docField.Text)
                    {
                        WriteLog(TranslationKeys.Speicher_Jalretorergebnis_p0_Feld_p1, "Info", new string[] { "InternalInvoiceNumber", resultFromJalretor.InternalTransNo });
                        docField.Set(resultFromJalretor.InternalTransNo);
                    }
                }
            }
            catch (Exception e)
            {
                WriteLog(e.ToString(), "Error");
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Error Handling")]
        private void ExportFile(Profile profile, DocumentContainer doc)
        {
            // The client is looked up again from the header instead of using _client. A missing
            // client gives an empty number, so only the global setting applies.
            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            Client client = clientService.Get(doc.Header.ClientId);
            String clientExternalNumber = client != null ? client.ExternalNumber : "";

            // set the destination via setting
            var outputPath = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Jalretor_WriteDocumentToPath, "", clientExternalNumber);

            // Without a configured path, nothing is written.
            if (!String.IsNullOrWhiteSpace(outputPath))
            {
                var helper = new DocumentFileExportHelper(profile, doc);

                if (doc.DocumentFiles.Any())
                {
                    // Each file is written and its name recorded under its file type. The first
                    // non-empty name also becomes the document's file name: with a PDF followed by
                    // an XML, that is the PDF's name.
                    string lastFileName = String.Empty;
                    foreach (var columFile in doc.DocumentFiles)
                    {
                        var fileName = helper.WriteDocument(outputPath, WriteLog, columFile, false);
                        SetFileNameByFileType(doc, fileName, columFile.GetFileType());
                        if (String.IsNullOrEmpty(lastFileName))
                        {
                            SetFileName(doc, fileName);
                            lastFileName = fileName;
                        }
                    }
                }
                else
                {
                    // A document without separate files is written through the helper's default
                    // overload.
                    helper.WriteDocument(outputPath, WriteLog);
                }
            }
        }

        private static string GetWorkflowTemplate(Profile profile)
        {
            // if the custom setting was not existing.. no more feature
            var result = "";
            // Reads the profile's custom settings directly, so an absent key gives an empty
            // template and no client override is possible.
            if (profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.Jalretor_WorkflowTemplate))
                result = profile.CustomSettings[ProfileCustomSettingConstants.Jalretor_WorkflowTemplate];
            return result;
        }

        private void SendMail(String message)
        {
            // Mails without an explicit category go to the end user; only connection errors go to
            // the administrator.
            SendMail(message, MailCategory.Enduser);
        }

        private void SendMail(String message, string mailCategory)
        {
            IMailService mailService = IoC_Kernel.Kernel.Instance.Get<IMailService>();
            // Before a client is resolved, the mail carries an empty client number.
            var externalNumber = _client != null ? _client.ExternalNumber : String.Empty;
            mailService.SendMail(new SendMailContainer("Jalretor Export", mailCategory, externalNumber, message));
        }

        /*** LOG ***/
        private void WriteLog(String message, String logtype = "Info")
        {
            // The explicit null selects the five-parameter overload with no issue or action.
            WriteLog(message, logtype, null);
        }

        private void WriteLog(String message, String logtype = "Info", string[] messageParameter = null, String issue = "", String action = "")
        {
            // Every entry is keyed by _archiveId and _barcode and attributed to the current
            // Windows user and the "Jalretor Export" source.
            _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Jalretor Export", messageParameter, null, issue, action);
        }
        protected override string[] ExportLimitedToDoctypes()
        {
            // These are the same four type names that Process checks, so a change to one list must
            // be made in the other.
            string[] doctypesFoTypes = { "Rechnung", "Teilrechnung", "Schlussrechnung", "Gutschrift" };
            return doctypesFoTypes;
        }
    }
}
