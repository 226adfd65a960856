using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.DublicateChecker;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using Ninject;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Provides a mechanism to identify duplicate entries or documents based on a predefined field or criteria. 
    /// </summary>
    /// <remarks>The <see cref="DuplicateChecker"/> class is typically used in workflows where duplicate detection 
    /// is required, such as data import processes or document management systems. It combines data from various sources 
    /// to determine whether a given record has already been processed or exists in the system. <para> This class is designed
    /// to operate within a larger system that includes services for logging, data retrieval, and duplicate validation. 
    /// It is not thread-safe and should be used in a synchronous context.</para></remarks>
    public class DuplicateChecker : ProgrammabilityHelper
    {
        private bool _fromCompletion;

        private bool _logVerbose = false;
        private string _barcode;
        private string _archiveId;
        private string _userName;

        private const string _doNotLog ="DoNotLog";
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        private static readonly ILog _log = LogManager.GetLogger(typeof(DuplicateChecker));

        /// <summary>
        /// Processes a <see cref="DuplicateRecord"/> to determine if it is a duplicate based on predefined criteria, and
        /// performs additional checks if necessary.
        /// </summary>
        /// <remarks>This method first performs an internal duplicate check on the provided <paramref
        /// name="duplicateRecord"/>. If no duplicates are found internally, it delegates to <see
        /// cref="GetDuplicateFromExternalDocuments"/> to attempt duplicate detection using external document sources. The
        /// method also logs information about the process and any detected duplicates.</remarks>
        /// <param name="fromCompletion">A boolean value indicating whether the operation is invoked after completing related processes.</param>
        /// <param name="userName">The name of the user account under which the duplicate check is performed.</param>
        /// <param name="duplicateRecord">The <see cref="DuplicateRecord"/> instance to check for duplicates. Must not be null.</param>
        /// <param name="logVerbose">A boolean value indicating whether verbose logging should be enabled. Default is <see langword="false"/>.</param>
        /// <param name="ignoreOwnArchiveId">A boolean value indicating whether entries with the record's own archive id are ignored.</param>
        /// <returns>An instance of <see cref="DuplicateRecordCheckResult"/> containing information about the duplicate check, 
        /// or <see langword="null"/> if no check result is available.</returns>
        public DuplicateRecordCheckResult GetDuplicate(
            bool fromCompletion,
            string userName,
            DuplicateRecord duplicateRecord,
            bool logVerbose = false,
            bool ignoreOwnArchiveId = true)
        {
            // The fields set here feed every WriteLog call below, so they must be assigned before
            // the first log line; WriteLog writes nothing while the barcode is null or empty.
            this._barcode = duplicateRecord.Barcode;
            this._archiveId = duplicateRecord.ArchiveId;
            this._fromCompletion = fromCompletion;
            this._userName = userName;
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            DuplicateRecordCheckResult foundDuplicates = null;

            _logVerbose = logVerbose;
            try
            {
                // Interne Dokumente prüfen
                WriteLog("Duplikatsprüfung über interne Dokumente", "Info");
                if (_log.IsInfoEnabled)
                {
                    // The format arguments are passed as number then sender, while the WriteLog
                    // call below passes sender then number, so the two entries fill the
                    // placeholders in opposite order.
                    _log.InfoFormat(TranslationKeys.Pruefe_Duplikate_Absender_p0_Dokumente_p1, duplicateRecord.DocumentNumber, duplicateRecord.Sender);
                    WriteLog(TranslationKeys.Pruefe_Duplikate_Absender_p0_Dokumente_p1, null, new[] { duplicateRecord.Sender, duplicateRecord.DocumentNumber });
                }
                // Two verbose calls are made so that each entry carries only its own fields;
                // values equal to the DoNotLog marker are skipped by WriteLogParams.
                WriteLogVerboose(invoiceNumber: duplicateRecord.DocumentNumber, senderNumber: duplicateRecord.Sender, amount: _doNotLog, invoiceDate: _doNotLog, clientNumber: _doNotLog);
                // TotalAmount and EntryCreationDate are formatted with the current culture, so the
                // logged text depends on the machine's locale.
                WriteLogVerboose(invoiceNumber: _doNotLog, senderNumber: _doNotLog, amount: duplicateRecord.TotalAmount.ToString(), invoiceDate: duplicateRecord.EntryCreationDate.ToString(), clientNumber: duplicateRecord.ClientNumber);
                var duplicateRecordService = IoC_Kernel.Kernel.Instance.Get<IDuplicateRecordService>();
                // A null mapping searches the stored duplicate records; the external search passes
                // a mapping built from the value list instead.
                foundDuplicates = duplicateRecordService.GetDuplicateDocuments(duplicateRecord, null);

                if (foundDuplicates != null && ignoreOwnArchiveId)
                {
                    // With ignoreOwnArchiveId the document does not count as a duplicate of its
                    // own earlier stored record.
                    foundDuplicates.FilterArchiveId(this._archiveId);
                }

                // Externe Dokumente prüfen
                if (foundDuplicates == null || !foundDuplicates.HasAnyDuplicate)
                {
                    // The external list is searched only when the internal search found nothing,
                    // and its result replaces the internal one only when it is not null.
                    var duplicatesExternals = GetDuplicateFromExternalDocuments(duplicateRecord);
                    if (duplicatesExternals != null)
                        foundDuplicates = duplicatesExternals;
                }

                // Outside completion the full result text goes into the document log; during
                // completion it is only reported in the summary written in the finally block.
                if (foundDuplicates != null && !_fromCompletion && !string.IsNullOrWhiteSpace(foundDuplicates.FullText))
                {
                    WriteLog(foundDuplicates.FullText);
                }

                return foundDuplicates;
            }
            finally
            {
                // The summary is written in finally, so it appears even when the search throws; an
                // exception then leaves foundDuplicates null and logs the "no duplicates" entry.
                stopwatch.Stop();

                // A hit is logged as an error with the DUP issue code and a manual-or-delete
                // resolve action, which marks the document for review.
                if (foundDuplicates != null && foundDuplicates.HasAnyDuplicate)
                {
                    // The variable names do not match their contents: the first parameter is the
                    // sender and the second the document number, in the order of the translation
                    // key.
                    string barcode = duplicateRecord.Sender ?? TranslationKeys.Leer;
                    string sendernumber = duplicateRecord.DocumentNumber ?? TranslationKeys.Leer;
                    string[] messages = new[] { barcode, sendernumber, DocumentIssueControlConstants.DUP_DETAILS + foundDuplicates.FullText };
                    WriteLog(TranslationKeys.Duplikate_Absender_p0_Dokumente_p1_gefunden, "Error", messages, "DUP", ResolveAction.DUP_Manuell_oder_Loeschen);
                }
                else if (foundDuplicates == null || !foundDuplicates.HasAnyDuplicate)
                {
                    string barcode = duplicateRecord.Sender ?? TranslationKeys.Leer;
                    string sendernumber = duplicateRecord.DocumentNumber ?? TranslationKeys.Leer;
                    string[] messages = new[] { barcode, sendernumber };
                    WriteLog(TranslationKeys.Keine_Duplikate_Absender_p0_Dokumente_p1_gefunden, "Success", messages);
                }

                WriteLog(TranslationKeys.Duplikatspruefung_Dauer_p0, "Debug", new[] { stopwatch.ElapsedMilliseconds.ToString() });
            }
        }


        /// <summary>
        /// Returns null when the DocumentRecord field is missing, has no value lists, or the lookup
        /// throws. Exceptions are logged and swallowed, so a faulty external list never stops the
        /// internal check.
        /// </summary>
        private DuplicateRecordCheckResult GetDuplicateFromExternalDocuments(DuplicateRecord duplicateRecord)
        {
            DuplicateRecordCheckResult foundDuplicates = null;
            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var documentRecordField = fieldService.GetFieldByInternalName("DocumentRecord");

                if (documentRecordField != null && documentRecordField.ValueLists.Any())
                {
                    WriteLog("Duplikatsprüfung über externe Dokumente", "Info");

                    // Only the first value list of the field is used as the external source.
                    IValueList valueList = documentRecordField.ValueLists[0];
                    var factory = new DuplicateSelectMappingFactory();
                    DuplicateSelectMapping duplicateSelectMapping = factory.Create(valueList);
                    var duplicateRecordService = IoC_Kernel.Kernel.Instance.Get<IDuplicateRecordService>();
                    foundDuplicates = duplicateRecordService.GetDuplicateDocuments(duplicateRecord, duplicateSelectMapping);
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }

            return foundDuplicates;
        }


        /// <summary>
        ///  Erstellt die Duplikatsdaten aus den Feldwerten des Dokuments und prüft nach Duplikaten.
        /// </summary>
        public DuplicateRecordCheckResult GetDuplicate(bool fromCompletion,string barcode, string archiveId, string userName,  bool logVerbose = false , bool ignoreOwnArchiveId = true)
        {
            // Builds the record from the current document's field values, so it must run while
            // those fields are available through ProgrammabilityHelper.
            DuplicateRecord recordContainer = CreateDuplicateRecordContainer(barcode, archiveId);
            this._fromCompletion = fromCompletion;
            this._userName = userName;
            DuplicateRecordCheckResult found = GetDuplicate(fromCompletion,userName, recordContainer,logVerbose,ignoreOwnArchiveId);
            
            return found;
        }

        /// <summary>
        /// The call form of the customer completion and post-processing scripts (164): the record
        /// is built as above, with invoice number, sender, date and gross amount taken from the
        /// named fields where names are given. The stored duplicate records are the one store that
        /// is searched, so both passes (newVersion, storedProcedure) search them. Returns the
        /// barcode of the first duplicate, or null.
        /// </summary>
        public string GetDuplicate(bool fromCompletion, string barcode, string archiveId, string userName, bool newVersion, bool storedProcedure,
            string invoiceNumberFieldName, string senderFieldName, string invoiceDateFieldName, string grossFieldName,
            out DuplicateRecordAction action, bool logVerbose = false, bool ignoreOwnArchiveId = true)
        {
            DuplicateRecord record = CreateDuplicateRecordContainer(barcode, archiveId);
            if (!string.IsNullOrEmpty(invoiceNumberFieldName))
                record.DocumentNumber = GetFieldValue(invoiceNumberFieldName)?.ToString() ?? "";
            if (!string.IsNullOrEmpty(senderFieldName))
            {
                var sender = GetFieldValue(senderFieldName);
                record.Sender = (sender as valreza.CaptureThis.Common.Recognition.IValueRow)?.Key ?? sender?.ToString() ?? "";
            }
            if (!string.IsNullOrEmpty(invoiceDateFieldName) && GetFieldValue(invoiceDateFieldName) is DateTime invoiceDate)
                record.DocumentDate = invoiceDate;
            if (!string.IsNullOrEmpty(grossFieldName) && GetFieldValue(grossFieldName) is decimal gross)
                record.TotalAmount = gross;

            DuplicateRecordCheckResult found = GetDuplicate(fromCompletion, userName, record, logVerbose, ignoreOwnArchiveId);
            action = found?.DuplicateRecordAction ?? DuplicateRecordAction.None;
            return found?.FirstDuplicateBarcode;
        }

        private DuplicateRecord CreateDuplicateRecordContainer(string barcode, string archiveId)
        {
            // CompanyOrganizationvalreZa3
            string clientNumber = this.GetFieldValueByInternalName<valreza.CaptureThis.Common.Recognition.IValueRow>("CompanyOrganizationvalreZa3")?.Key ?? "";
            // Falls back to ExternalClientNumber when the level-3 organisation field has no key.
            if (string.IsNullOrWhiteSpace(clientNumber))
            {
                clientNumber = this.GetFieldValueByInternalName("ExternalClientNumber")?.ToString() ?? "";
            }


            // DocumentInputType
            var documentInputTypeStr = this.GetFieldValueByInternalName("DocumentInputType")?.ToString() ?? "";
            var documentInputType = valreza.CaptureThis.Common.Doctypes.DocumentInputTypeExtension.FromString(documentInputTypeStr);

            // PersonalAccount / Senderumber
            string senderNumber = "";
            // For self-created bookings the client number is used as the sender, since the client
            // is entered in PersonalAccount there.
            if (documentInputType == valreza.CaptureThis.Common.Doctypes.DocumentInputType.SelfCreationBookings)
            {
                // Bei Eigengebuchten per Schatten-Workflow (Buchungen) ist der Mandant in PersonalAccount eingetragen
                senderNumber = clientNumber;
            }
            else
            {
                // Andere Varianten außer Eigengebuchte Kreditorenrechnungen
                senderNumber = this.GetFieldValueByInternalName<valreza.CaptureThis.Common.Recognition.IValueRow>("PersonalAccount")?.Key ?? "";

            }

            // Doctype
            string docTypeName = this.GetFieldValueByInternalName("Doctype")?.ToString() ?? "";

            // DocumentNumber
            string documentNumber = this.GetFieldValueByInternalName("DocumentNumber")?.ToString() ?? "";
            // The value read above is always discarded here, so the document number always comes
            // from InvoiceNumber.
            documentNumber = "";
            // Falls nix kommt "InvoiceNumber" versuchen, sonst bleibt Wert leer
            if (string.IsNullOrWhiteSpace(documentNumber))
            {
                documentNumber = this.GetFieldValueByInternalName("InvoiceNumber")?.ToString() ?? "";
            }

            // DocumentDate
            var documentDate = DateTime.MinValue;
            var documentDateObject = this.GetFieldValueByInternalName("InvoiceDate");
            if (documentDateObject != null && documentDateObject is DateTime)
            {
                documentDate = (DateTime)documentDateObject;
            }


            // TotalAmount
            decimal totalAmount = 0;
            var totalAmountObject = this.GetFieldValueByInternalName("Gross");
            if (totalAmountObject is decimal)
            {
                totalAmount = (decimal)totalAmountObject;
            }

            var recordContainer = new DuplicateRecord(barcode, archiveId, clientNumber, senderNumber, docTypeName,
                documentNumber, documentDate, totalAmount);
            // The entry date is always the local time of this check, not the document date.
            recordContainer.EntryCreationDate = DateTime.Now;
            
            return recordContainer;
        }

        private void WriteLogVerboose(string invoiceNumber = null, string senderNumber = null, string amount = null, string invoiceDate = null, string clientNumber = null)
        {
            if (!_logVerbose)
                return;

            Dictionary<string, string> parameterLogs = new Dictionary<string, string>();
            
            parameterLogs.Add("invoiceNumber", invoiceNumber ?? "Null");            
            parameterLogs.Add("senderNumber", senderNumber ?? "Null");
            parameterLogs.Add("amount", amount ?? "Null");
            parameterLogs.Add("invoiceDate", invoiceDate ?? "Null");
            parameterLogs.Add("clientNumber", clientNumber ?? "Null");

            WriteLogParams(parameterLogs);
        }

        private void WriteLogParams(Dictionary<string, string> parameterLogs)
        {
            foreach (var log in parameterLogs)
            {
                // Each value is compared with the DoNotLog marker by exact string match, so a real
                // field whose text equals the marker would also be skipped.
                if (!log.Value.Equals(_doNotLog))
                {
                    // An empty value or the literal "Null" set for a null parameter is logged as a
                    // warning, which shows which comparison fields were blank.
                    if (string.IsNullOrWhiteSpace(log.Value) || log.Value.Equals("Null"))
                    {
                        WriteLog(string.Format(TranslationKeys.Duplikatspruefung_Param_p0_leer_Wert_p1, log.Key, log.Value), "Warning");
                    }
                    else
                    {
                        WriteLog(string.Format(TranslationKeys.Duplikatspruefung_mit_p0_p1, log.Key, log.Value), "Info");
                    }
                }
            }
        }

        private void WriteLog(string message, string logtype = "Info", string[] messageParameter = null,
            string documentIssue = null, string documentIssueResolveAction = null)
        {
            if (string.IsNullOrWhiteSpace(message))
                return;

            // Without a barcode there is no document to attach the entry to, so nothing is
            // written.
            if (!string.IsNullOrEmpty(this._barcode))
            {
                string stationName = this._fromCompletion? "Nacherfassung" : "Erkennung";
                _logService.Insert(this._archiveId, message, this._barcode, logtype, this._userName, stationName, messageParameter, documentIssue, documentIssueResolveAction);
            }
        }
    }
}
