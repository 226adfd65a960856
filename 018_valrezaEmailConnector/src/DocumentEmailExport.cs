/*
 * Sends a document container's files by email in place of the normal export. Process reads the
 * receiver from a configurable document field, either as plain text or from value-list cells
 * parsed by GetEmailFromCell. An invalid address is rejected with a system log entry. Process then
 * picks an active email configuration and builds an HTML body. It passes the recipient, subject,
 * body and file paths to EmailConnectorRunner and blocks until the send finishes. GetEmailText
 * fills a resource template from the header, options, greeting and reference builders, which need
 * TranslationService set and read the WithOptions field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Email;
using valreza.Learning.Core.IServices.HealthMonitor;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Supervisor;
using Ninject;

namespace valreza.EmailConnector
{
    /// <summary>
    /// Registered as pre-export file processing; whenever Process returns normally, the standard
    /// export is skipped.
    /// </summary>
    [Programmability("Dokumente per Email exportieren", 999999)]
    public class DocumentEmailExport : ExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(DocumentEmailExport));
        private ITranslationService _translationService;
        /// <summary>
        /// Instance state that Process overwrites from the profile on every call;
        /// GetEmailOptionsText reads it, so it must be set before GetEmailText runs.
        /// </summary>
        public bool WithOptions = false;

        public string DocumentEmailExportTemplate { get { return Resources.DocumentEmailExportTemplate; } }

        /// <summary>
        /// Process replaces this with the kernel's instance. Anyone calling the text builders
        /// directly must set it first, because each of them translates through it.
        /// </summary>
        public ITranslationService TranslationService { get { return _translationService; } set { _translationService = value; } }

        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // Assigned before any check, so every normal return tells the caller to skip the
            // standard export.
            skipNormalExport = true;

            var dc = documentContainer as DocumentContainer;
            if (dc == null) throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            base.Setup(dc, null);

            // The id is used as the system log reference, as the storage folder key and in the
            // mail text.
            var receiverDocumentId = dc.Header.DocumentId.ToString();
            if (String.IsNullOrEmpty(receiverDocumentId))
                throw new ArgumentException("Parameter DocumentId is null or empty");

            _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            if (_translationService == null) throw new Exception("ITranslationService not loaded");

            Client client = GetClient();
            // Without a client, the id -1 and an empty name are used; the empty name is later
            // replaced by the configuration name.
            var clientId = client != null ? client.Id : -1;
            var clientName = client != null ? client.Name : "";

            var emailTrustService = IoC_Kernel.Kernel.Instance.Get<IEmailTrustService>();

            try
            {
                var clientEmailService = IoC_Kernel.Kernel.Instance.Get<IClientEmailService>();

                var receiver = "";

                // Falls back to the field with internal name "WorkflowStep1User" when the profile
                // has no setting.
                var fieldReceiver = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_EMAIL_FIELD_FOR_EMAILADDRESS, "WorkflowStep1User");
                DocumentField documentfieldReceiver = dc.GetFieldByInternalName(fieldReceiver);
                var fieldFactory = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var field = fieldFactory.GetFieldByInternalName(fieldReceiver);
                // For a value-list field, each column name from the setting (split on comma,
                // semicolon or space) is tried in turn. A column that yields a cell overwrites the
                // receiver from earlier columns, so the last such column wins. A cell with no
                // valid address sets the receiver to null.
                if(field.IsValueList)
                {
                    var internalValue = documentfieldReceiver.InternalValue as IValueRow;
                    if (internalValue != null)
                    {
                        var colname = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_EMAIL_VALUELISTCELL_FOR_EMAILADDRESS, "EMail");
                        var colnamesList = colname.Split(new char[] { ',', ';', ' ' });
                        foreach (var colname1 in colnamesList)
                        {
                            var obj = internalValue.TryGetRowData(colname1);
                            if (obj != null)
                            {
                                receiver = GetEmailFromCell(obj.ToString());
                            }
                        }
                    }
                }
                else
                {
                    // Non-list field: its displayed text is taken as the address as is.
                    receiver = documentfieldReceiver.Text;
                }

                // An empty or invalid address picks one of two log codes by emptiness. It writes a
                // system log entry with the field display name and the value, formats the
                // translated message with the same two values, and throws, so no mail is sent.
                if (!emailTrustService.IsValidEmailString(receiver))
                {
                    var additionalInfo0 = "";
                    var param = new[] { field.DisplayName, receiver };
                    var logCode = (string.IsNullOrEmpty(receiver)) ? TranslationKeys.Feld_Email_leer : TranslationKeys.Feld_Email_ungueltig;
                    var systemLogService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                    systemLogService.Insert(receiverDocumentId, logCode, "", "Error", EnvironmentTools.UserName, TranslationKeys.Export, param, null, "EMP", ResolveAction.EMP_Stammdaten_vollstaendig);
                    var errorMessage = String.Format(_translationService.Translate(logCode, logCode), field.DisplayName, receiver);
                    _log.Error(errorMessage);
                    throw new Exception(errorMessage);
                }

                // Two candidate sets: all active configurations of every client, and the active
                // ones of this document's client.
                IEnumerable<IEmailConfiguration> emailConfigurations = clientEmailService.List().Where(x => x.IsActive);

                IEnumerable<IEmailConfiguration> emailConfigurationsOfDeliveryClient = clientEmailService.GetConfigs(clientId).Where(x => x.IsActive);

                var emailConfigToUse = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_EMAIL_CONFIGTOUSE, "");

                IEmailConfiguration useEmailConfiguration = null;

                // The profile-named configuration wins over the client's own, compared
                // case-insensitively via ToLower. If two active configurations share that name
                // ignoring case, SingleOrDefault throws.
                if (emailConfigurations.Any(x => x.Name.ToLower().Equals(emailConfigToUse.ToLower())))
                {
                    useEmailConfiguration = emailConfigurations.SingleOrDefault(x => x.Name.ToLower().Equals(emailConfigToUse.ToLower()));
                }
                else if (emailConfigurationsOfDeliveryClient.Any())
                {
                    // Fallback: the first active configuration of the client, in the order
                    // GetConfigs returns them.
                    useEmailConfiguration = emailConfigurationsOfDeliveryClient.FirstOrDefault();
                }

                if (useEmailConfiguration != null)
                {
                    try
                    {
                        _log.InfoFormat("Dokument wird an {0} versendet.", receiver);
                        // This name ends up in the greeting's signature line.
                        clientName = (clientName == "") ? useEmailConfiguration.Name : clientName;
                        var clientEmailConfiguration = new ClientEmailConfiguration()
                        {
                            ClientId = clientId,
                            ClientName = clientName,
                            EmailConfigurations = new List<IEmailConfiguration>() { useEmailConfiguration }
                        };

                        // Subject comes from the field "ExportEmailSubject"; a missing field and
                        // blank text both lead to the ArgumentException below.
                        var mailHeader = dc.GetFieldByInternalName("ExportEmailSubject")?.Text;

                        if (string.IsNullOrWhiteSpace(mailHeader))
                        {
                            throw new ArgumentException(
                                "The ExportEmailSubject field is empty. It is usually set via the business rules in the distribution.");
                        }

                        var receivernameToRefuse = receiver.Split('@')[0] ?? receiver;

                        // Must come before GetEmailText, which reads WithOptions through
                        // GetEmailOptionsText.
                        WithOptions = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_EMAIL_INCLUDEOPTIONS, false);

                        var mailBody = GetEmailText(receiverDocumentId, dc.Barcode, receivernameToRefuse, receiver, clientName, mailHeader);

                        var receiverEmailAdresses = new List<string>() { receiver };
                        var documentId = receiverDocumentId;
                        var storageLocation = dc.Header.StorageLocation;
                        // Storage settings of "workflow1" initialize the helper that maps file
                        // names to full paths under the document's storage location.
                        var workflowSettings = IoC_Kernel.Kernel.Instance.Get<IHealthMonitorService>().GetStoragePath("workflow1");
                        var storagePathHelper = new StoragePathHelper();
                        storagePathHelper.Initialize(workflowSettings);

                        var filesToSend = new List<string>();
                        // Only files whose type can be shown in the viewer, or is one of the three
                        // listed types, are attached.
                        var containerFiles =
                            dc.DocumentFiles.Where(file => (file.GetFileType().CanBeShownInViewer() || file.GetFileType() == FileType.ExternalOrigin || file.GetFileType() == FileType.InvoiceImage || file.GetFileType() == FileType.InvoiceStructureFiles)).ToArray();
                        foreach (var file in containerFiles)
                        {
                            var fullpathFileName = storagePathHelper.GetDocumentFilePath(file.FileName, storageLocation, documentId, false);
                            // One missing file aborts the whole send with a translated message
                            // containing its path, so a partial set of files is never mailed.
                            if (!File.Exists(fullpathFileName))
                            {
                                throw new Exception(String.Format(_translationService.Translate(TranslationKeys.Datei_p0_existiert_nicht), fullpathFileName));
                            }
                            filesToSend.Add(fullpathFileName);
                        }

                        ServicePointManagerValidationCallback.Initialize();
                        var af = new Connectors.EmailConnectorRunner();
                        // Wait blocks until sending completes; a failure inside the task arrives
                        // as an AggregateException.
                        af.SendEmail(clientEmailConfiguration, profile, receiverEmailAdresses, mailHeader, mailBody, filesToSend, true).Wait();
                    }
                    catch (System.Exception ex)
                    {
                        // Logs and rethrows; the outer catch logs the same exception again.
                        _log.Error(ex);
                        throw;
                    }
                }
                else
                {
                    // Raised when no configuration matched; the client part is empty when no
                    // client was found.
                    var msgEmailNotConfigurated = "Für den Mandant " + client?.FullName + " ist keine Email Anbindung konfiguriert.";
                    throw new OperationCanceledException(msgEmailNotConfigurated);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The message is header, then options, then greeting, inserted at the MESSAGE placeholder.
        /// The document reference fills the DOCUMENTIDENTITY placeholder and is also embedded in
        /// the option links. Replace substitutes every occurrence of each placeholder.
        /// </summary>
        public string GetEmailText(string documentId, string barcode, string receiverName, string receiverEmail, string clientName, string mailHeader)
        {
            var emailText = "";

            var emailHeaderText = GetEmailHeaderText(receiverName);
            var documentReferenceText = GetDocumentReferenceText(documentId, barcode);
            var emailOptionsText = GetEmailOptionsText(receiverEmail, documentReferenceText.ToString(), mailHeader);
            var greetingText = GetEmailGreetingText(clientName);

            var message = emailHeaderText + emailOptionsText.ToString() + greetingText;

            emailText = DocumentEmailExportTemplate;
            emailText = emailText.Replace("<!-- MESSAGE -->", message);

            emailText = emailText.Replace("<!-- DOCUMENTIDENTITY -->", documentReferenceText.ToString());

            return emailText;
        }



        /// <summary>
        /// Empty unless WithOptions is true. Otherwise it builds four mailto links addressed to the
        /// receiver itself. Each carries the mail subject and a body naming one misrouting reason
        /// followed by the reference text. Subject and reference are inserted without URL encoding.
        /// </summary>
        public StringBuilder GetEmailOptionsText(string receiver, string documentReferenceText, string mailSubject)
        {
            StringBuilder sb = new StringBuilder();

            if (WithOptions)
            {
                sb.AppendLine("<br><br>");
                String text = _translationService.Translate(TranslationKeys.Antworttext_Vermerk_Links);
                sb.AppendLine(text + ": ");
                sb.AppendLine("<br>");
                sb.AppendLine("<a href='mailto:" + receiver + "?subject=" + mailSubject + "&body=Falscher%20Mandant %0D%0A " + documentReferenceText + "'>Falscher Mandant</a><br>");
                sb.AppendLine("<a href='mailto:" + receiver + "?subject=" + mailSubject + "&body=Falscher%20Standort %0D%0A " + documentReferenceText + "'>Falscher Standort</a><br>");
                sb.AppendLine("<a href='mailto:" + receiver + "?subject=" + mailSubject + "&body=Falsche%20Abteilung %0D%0A " + documentReferenceText + "'>Falsche Abteilung</a><br>");
                sb.AppendLine("<a href='mailto:" + receiver + "?subject=" + mailSubject + "&body=Falsche%20Person %0D%0A " + documentReferenceText + "'>Falsche Person</a>");
                sb.AppendLine("<br>");
                sb.AppendLine("<br>");
            }

            return sb;
        }

        /// <summary>
        /// The translated salutation gets receiverName as {0}, followed by fixed translated lines.
        /// Each is added with AppendLine.
        /// </summary>
        public StringBuilder GetEmailHeaderText(string receiverName)
        {
            StringBuilder sb = new StringBuilder();

            String text = string.Format(_translationService.Translate(TranslationKeys.GutenTag_p0), receiverName);
            sb.AppendLine(text + ",");
            sb.AppendLine("<br>");

            text = _translationService.Translate(TranslationKeys.Anhang_Dokument_Posttstelle);
            sb.AppendLine(text);
            sb.AppendLine("<br>");

            text = _translationService.Translate(TranslationKeys.Empfaenger_falsch_zuruecksenden);
            sb.AppendLine(text);

            text = _translationService.Translate(TranslationKeys.Datei_nicht_zuruecksenden);
            sb.AppendLine(text);

            text = _translationService.Translate(TranslationKeys.Antworttext_Vermerk);
            sb.AppendLine(text);

            text = _translationService.Translate(TranslationKeys.Antworttext_Zeichen);
            sb.AppendLine(text);

            sb.AppendLine("<br>");

            return sb;
        }

        /// <summary>
        /// Closing phrase, then a translated signature line with clientName as {0}, separated by
        /// HTML breaks.
        /// </summary>
        public StringBuilder GetEmailGreetingText(string clientName)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("<br><br>");

            sb.AppendLine(_translationService.Translate(TranslationKeys.mit_freundlichen_Gruessen));
            sb.AppendLine("<br>");

            String text = String.Format(_translationService.Translate(TranslationKeys.Ihre_p0_Poststelle), clientName);
            sb.AppendLine(text);
            sb.AppendLine("<br>");

            return sb;
        }

        /// <summary>
        /// Two translated info lines followed by the DocumentId and Barcode lines, each of the
        /// later lines starting with a space.
        /// </summary>
        public StringBuilder GetDocumentReferenceText(string documentId, string barcode)
        {
            StringBuilder sb = new StringBuilder();

            var text = _translationService.Translate(TranslationKeys.Infotext_Entfernen);
            sb.AppendLine(text);

            sb.Append(" ");

            text = _translationService.Translate(TranslationKeys.Infotext_Identifikation);
            sb.AppendLine(text);

            sb.Append(" ");
            sb.AppendLine("DocumentId:" + documentId);

            sb.Append(" ");
            sb.AppendLine("Barcode:" + barcode);

            return sb;
        }

            
        private string GetEmailFromCell(string cellText)
        {
            var addressList = new List<string>();
            var emailTrustService = IoC_Kernel.Kernel.Instance.Get<IEmailTrustService>();
            if (emailTrustService.IsValidEmailString(cellText))
            {
                addressList.Add(cellText);
            }
            else
            {
                var cellParts = cellText.Split(new char[] { ',', ';', ' ' });
                foreach (var part in cellParts)
                {
                    if (emailTrustService.IsValidEmailString(part))
                    {
                        addressList.Add(part);
                    }
                }
            }

            if (addressList.Count > 1)
            {
                _log.WarnFormat("Es sind mehrere mögliche Empfänger Email Adressen ermittelt worden. : {0}", string.Join(",", addressList));
            }

            var mail = addressList.FirstOrDefault();
            return mail;
        }
    }
}
