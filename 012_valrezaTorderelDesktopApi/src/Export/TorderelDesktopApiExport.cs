/*
 * Turns one recognised invoice into an uncommitted accounting batch and hands it to
 * TorderelApiAccounting. Process loads the URL, credentials, client GUID and document system from
 * the profile's custom settings. It then casts the incoming object to a DocumentContainer, builds
 * the RequestBody and blocks until ExportDocumentDataAsync finishes. The batch covers the calendar
 * month of the invoice date. It holds one AccountingRecord per AccountingTable row, or one record
 * from document-level fields when that table is missing or empty. Each sign is swapped before
 * sending, and the first day of the invoice year is passed on as the fiscal year.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.TorderelDesktopApi.Api;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace valreza.TorderelDesktopApi.Export
{
    /// <summary>
    /// Export step that builds one accounting batch from a recognised invoice and sends it through
    /// TorderelApiAccounting; the normal export still runs afterwards because Process never sets
    /// skipNormalExport to true.
    /// </summary>
    [Programmability("Torderel Desktop API Export", 999999)]
    public class TorderelDesktopApiExport : ExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TorderelDesktopApiExport));

        private string _url;
        private string _user;
        private string _password;
        private string _clientGuid;
        /// <summary>
        /// Read by CreateDocumentLink and FillBody. If CreateRequestBody runs without Process
        /// loading the settings first, this is null, so no link is made and DocumentSystem stays
        /// null.
        /// </summary>
        private string _documentSystem;

        public string Name { get; set; }

        /// <summary>
        /// Zugriff auf Torderel API
        /// https://github.com/torderel/dms-api
        /// </summary>
        /// <param name="directoryName"></param>
        /// <param name="profile"></param>
        /// <param name="documentContainerObject"></param>
        /// <param name="skipNormalExport"></param>
        /// <exception cref="NullReferenceException"></exception>
        public void Process(string directoryName, Profile profile, Object documentContainerObject, out bool skipNormalExport)
        {
            skipNormalExport = false;

            // Profileinstellungen in Member laden
            GetApiValuesFromCustomSettings(profile);

            // Documentcontainer holen
            DocumentContainer documentContainer = GetDocumentContainer(documentContainerObject);

            // Build Request
            RequestBody body = CreateRequestBody(documentContainer, out string invoiceDate);


            // The Barcode field's text is used first. The container's own Barcode is the fallback
            // only when that lookup returns null.
            string documentId = documentContainer.Header.DocumentId.ToString();
            string barcode = DocumentContainerUtils.GetTextOfFieldByInternalName(documentContainer, "Barcode") ?? documentContainer.Barcode;

            var api = new TorderelApiAccounting(_url);
            // invoiceDate here holds the fiscal-year string, e.g. 20240101 for any invoice dated
            // in 2024. Wait blocks this thread until sending ends, and a failure inside the task
            // reaches the caller wrapped in an AggregateException.
            api.ExportDocumentDataAsync(body, _clientGuid, invoiceDate, _user, _password, documentId, barcode).Wait();
        }

        /// <summary>
        /// Calls Setup with the container before any field is read, then derives the fiscal year
        /// and builds the body. A missing InvoiceDate already stops the export in the fiscal-year
        /// step, before any body exists.
        /// </summary>
        public RequestBody CreateRequestBody(DocumentContainer documentContainer, out string fiscalYear)
        {
            Setup(documentContainer, Stationname);

            fiscalYear = InvoiceDateToFiscalYear(documentContainer);

            var body = CreateRequestBody(documentContainer);
            return body;
        }

        private void GetApiValuesFromCustomSettings(Profile profile)
        {
            _log.Info($"Load Torderel Desktop API Export Config from Profile {profile.DisplayName}");
            // The URL, user, password and client GUID are mandatory, and the first blank one
            // aborts the export. A blank document system only logs a warning, because it just
            // disables the document link.
            try
            {
                _url = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TorderelApi_Url, "http://SERVERNAME:9000");
                if (string.IsNullOrWhiteSpace(_url))
                {
                    var errmsg = "TorderelApi_Url darf nicht leer sein";
                    throw new Exception(errmsg);
                }

                _user = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TorderelApi_User, "");
                if (string.IsNullOrWhiteSpace(_user))
                {
                    var errmsg = "TorderelApi_User darf nicht leer sein";
                    throw new Exception(errmsg);
                }

                _password = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TorderelApi_Password, "");
                if (string.IsNullOrWhiteSpace(_password))
                {
                    var errmsg = "TorderelApi_Password darf nicht leer sein";
                    throw new Exception(errmsg);
                }

                _clientGuid = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TorderelApi_ClientGuid, "");
                if (string.IsNullOrWhiteSpace(_clientGuid))
                {
                    var errmsg = "TorderelApi_ClientGuid darf nicht leer sein";
                    throw new Exception(errmsg);
                }

                _documentSystem = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TorderelApi_DocumentSystem, "");
                if (string.IsNullOrWhiteSpace(_documentSystem))
                {
                    _log.WarnFormatOrConsole("Es wurde kein 'TorderelApi_DocumentSystem' angegeben - DokumentLink wird nicht erzeugt");
                }

            }
            catch (Exception ex)
            {
                _log.Error("Problem beim Laden der Werte aus dem Profil");
                _log.Error(ex);
                // Every failure, including the checks above, is logged once more and rethrown
                // unchanged to Process.
                throw;
            }
        }

        private static DocumentContainer GetDocumentContainer(Object documentContainer)
        {
            DocumentContainer documentContainerasDocumentContainer;
            try
            {
                // The as-cast turns both null and an object of another type into null, and both
                // cases end in the same NullReferenceException.
                documentContainerasDocumentContainer = documentContainer as DocumentContainer;
                if (documentContainerasDocumentContainer == null)
                {
                    var errmsg = "DocumentContainer ist null";
                    _log.Error(errmsg);
                    throw new NullReferenceException(errmsg);
                }

            }
            catch (Exception ex)
            {
                _log.Error("Problem beim Laden des Documentcontainers");
                _log.Error(ex);
                throw;
            }
            return documentContainerasDocumentContainer;
        }

        private RequestBody CreateRequestBody(DocumentContainer documentContainer)
        {

            var invoiceDateDatetime = documentContainer.GetValueByInternalName<DateTime?>("InvoiceDate");
            // The date drives the batch period and the batch description, so a missing value
            // cancels the export before anything is built.
            if (!invoiceDateDatetime.HasValue) throw new OperationCanceledException("Invoice Date required");

            var body = CreateEmptyRequestBody(invoiceDateDatetime.Value);

            var barcode = documentContainer.Barcode;
            // The barcode becomes the link only when a document system is configured; otherwise
            // the link is empty.
            var documentLink = CreateDocumentLink(barcode);


            FillBody(body, documentContainer, documentLink, invoiceDateDatetime.Value);
            return body;
        }

        private void FillBody(RequestBody body, DocumentContainer documentContainer, string documentLink, DateTime invoiceDateDatetime)
        {
            // Stays 0 when PersonalAccount is empty or not numeric, and the records are still
            // built and sent with 0.
            int personenKonto = GetPersonenkonto(documentContainer);

            string invoiceNumber = documentContainer.GetTextOfFieldByInternalName("InvoiceNumber") ?? "";
            // Always empty, so document_field2 is sent as an empty string in every record.
            string documentField2 = string.Empty;
            string currencyUnit = documentContainer.GetTextOfFieldByInternalName("CurrencyUnit") ?? "";
            string costCenter2 = documentContainer.GetTextOfFieldByInternalName("VIN") ?? "";
            // An empty VIN gives an empty Kost2. A VIN shorter than eight characters throws and
            // stops the whole export.
            costCenter2 = GetLastEightCharsOfVin(costCenter2);

            // Doctype laden
            Learning.Domain.Entities.Doctypes.Doctype doctype = GetDoctype(documentContainer);

            string documentSystem = _documentSystem;

            var lineitems = documentContainer.GetTableByInternalName("AccountingTable");
            // A null table and a table without rows both fall back to a single record built from
            // document-level fields.
            if (lineitems != null && lineitems.Rows.Any())
            {
                foreach (var row in lineitems.Rows)
                {
                    // Each row supplies its own sign, text, tax key, account, cost centre and
                    // gross amount. The header values gathered above are repeated in every record.
                    string debitAndCreditSign = GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "DebitAndCreditSign", row);
                    string postingText = GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "PostingText", row);
                    int taxRateKey = GetInternalValueForFieldByRowOrDocument<int>(DocumentContainer, "TaxRateKey", row);
                    int postingAccount = GetInternalValueForFieldByRowOrDocument<int>(DocumentContainer, "PostingAccount", row);
                    string postingCostCentre = GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "CostCentre", row);
                    // Row amounts come from PostingGross, whereas the no-rows branch reads Gross.
                    decimal postingGross = GetInternalValueForFieldByRowOrDocument<decimal>(DocumentContainer, "PostingGross", row);

                    var accountingRecord = new AccountingRecord
                    {
                        DocumentSystem = documentSystem,
                        DocumentLink = documentLink,
                        Date = invoiceDateDatetime,
                        DocumentField1 = invoiceNumber,
                        DocumentField2 = documentField2,
                        ContraAccountNumber = personenKonto,
                        CurrencyCode = currencyUnit,
                        Amount = postingGross,
                        DebitCreditIdentifier = InvertCreditDebitForTorderel(debitAndCreditSign),
                        AccountingTransactionKey = taxRateKey,
                        AccountNumber = postingAccount,
                        PostingDescription = postingText,
                        Kost1CostCenterId = postingCostCentre,
                        Kost2CostCenterId = costCenter2,
                    };

                    body.AccountingRecords.Add(accountingRecord);
                }
            }
            else
            {
                // Wenn Kreditor Rechnung ist, dann ist Creditindikator im Soll
                string debitAndCreditSign = (doctype?.StandardDoctype.IsCreditNote() == true ? "S" : "H"); 

                // Without rows, the sign comes from the doctype instead of a field: "S" for a
                // credit note, otherwise "H" (also when the doctype is null). It is then swapped
                // like a row sign, so an ordinary invoice is sent as "S".
                string postingText = GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "PostingText", null);
                int taxRateKey = GetInternalValueForFieldByRowOrDocument<int>(DocumentContainer, "TaxRateKey", null);
                int postingAccount = GetInternalValueForFieldByRowOrDocument<int>(DocumentContainer, "PostingAccount", null);
                string postingCostCentre = GetInternalValueForFieldByRowOrDocument<string>(DocumentContainer, "CostCentre", null);
                // The document's total Gross becomes the amount of the single record.
                decimal postingGross = GetInternalValueForFieldByRowOrDocument<decimal>(DocumentContainer, "Gross", null);

                var accountingRecord = new AccountingRecord
                {
                    DocumentSystem = documentSystem,
                    DocumentLink = documentLink,
                    Date = invoiceDateDatetime,
                    DocumentField1 = invoiceNumber,
                    DocumentField2 = documentField2,
                    ContraAccountNumber = personenKonto,
                    CurrencyCode = currencyUnit,
                    Amount = postingGross,
                    DebitCreditIdentifier = InvertCreditDebitForTorderel(debitAndCreditSign),
                    AccountingTransactionKey = taxRateKey,
                    AccountNumber = postingAccount,
                    PostingDescription = postingText,
                    Kost1CostCenterId = postingCostCentre,
                    Kost2CostCenterId = costCenter2,
                };

                body.AccountingRecords.Add(accountingRecord);

            }
        }


        /*
         * IMPORTANT: This is an evaluating sign seen from the accounting document, meaning "S" (debit) posts an increased expense which is reported to 4118 
         * In TORDEREL, looking at the export, the sign needs to have the opposite direction. 
         * So we need to swap “S” and “H”
         * /// Mit "S" (Soll) kommt es zu einem verbuchten Aufwand, im Hinblick auf unsere Datenexportbetrachtung ist dies aber ein "H" (Haben) leider hat es in der EXE einen anderen Wert. //Siehe Hilfeseite v1.1.1 Seite 27 
         */
        private string InvertCreditDebitForTorderel(string debitAndCreditSign)
        {
            // Only the exact upper-case strings are swapped. "s", " S" or any other value falls
            // back to "S" with an error log, so the record is still sent.
            if (debitAndCreditSign == "S") return "H";
            if (debitAndCreditSign == "H") return "S";

            string result = "S";
            if (string.IsNullOrWhiteSpace(debitAndCreditSign))
            {
                _log.ErrorFormatOrConsole($"DebitAndCreditSign is null or empty use default: {result}");
            }
            else
            {
                _log.ErrorFormatOrConsole($"DebitAndCreditSign {debitAndCreditSign} is not supported use default: {result}");
            }
            return result;

        }

        /// <summary>
        /// The batch spans the invoice's calendar month. For 2024-02-17, dateFrom is 2024-02-01,
        /// and adding one month then stepping back one day gives dateTo 2024-02-29. IsCommitted
        /// false sends the batch uncommitted.
        /// </summary>
        private RequestBody CreateEmptyRequestBody(DateTime invoiceDateDatetime)
        {
            var batchDescription = GenerateBatchDescription(invoiceDateDatetime);
            DateTime dateFrom = new DateTime(invoiceDateDatetime.Year, invoiceDateDatetime.Month, 1);
            DateTime dateTo = dateFrom.AddMonths(1).AddDays(-1);
            RequestBody body = new RequestBody
            {
                IsCommitted = false,
                Description = batchDescription,
                DateFrom = dateFrom,
                DateTo = dateTo,
                AccountingRecords = new List<AccountingRecord>()
            };
            return body;
        }

        /// <summary>
        /// Parses the text left after RemoveNonNumberChars. A value that does not fit into int,
        /// such as more than ten digits, fails TryParse, is logged, and leaves 0.
        /// </summary>
        private static int GetPersonenkonto(DocumentContainer documentContainer)
        {
            int personalAccount = 0;
            var personalAccountString = DocumentContainerUtils.GetTextOfFieldByInternalName(documentContainer, "PersonalAccount").RemoveNonNumberChars();
            if (!string.IsNullOrWhiteSpace(personalAccountString))
            {
                if (int.TryParse(personalAccountString, out int result))
                {
                    personalAccount = result;
                    _log.InfoFormatOrConsole($"{personalAccount} wurde als ContraAccountNumber ausgelesen");
                }
                else
                {
                    _log.ErrorFormatOrConsole($"{personalAccountString} kann nicht als ContraAccountNumber ausgelesen werden");
                };
            }

            return personalAccount;
        }

        /// <summary>
        /// Returns the barcode unchanged as the link, or an empty string when no document system is
        /// set.
        /// </summary>
        private string CreateDocumentLink(string barcode)
        {
            if (string.IsNullOrWhiteSpace(_documentSystem))
            {
                _log.InfoFormatOrConsole("Es wurde kein 'TorderelApi_DocumentSystem' angegeben - DokumentLink wird nicht erzeugt");
                return string.Empty;
            }

            return barcode;
        }

        /// <summary>
        /// Keeps only the last eight characters. For example, WDB1234567890ABCD (17 characters)
        /// gives 7890ABCD, while a seven-character value throws ArgumentException.
        /// </summary>
        private string GetLastEightCharsOfVin(string vinInput)
        {
            if (string.IsNullOrEmpty(vinInput))
            {
                return string.Empty;
            }
            else
            {
                if (vinInput.Length < 8)
                {
                    throw new ArgumentException("The input string is less than 8 characters long.");
                }

                try
                {
                    string lastEightChars = vinInput.Substring(vinInput.Length - 8);
                    return lastEightChars;
                }
                catch (Exception ex)
                {
                    _log.Error("Problem extracting the last 8 Characters of the VIN / Fahrgestellnummer");
                    _log.Error(ex);
                    throw ;
                }
            }
        }

        /// <summary>
        /// The fiscal year has to exist in TORDEREL already, because batches are not allowed to create
        /// it.
        /// </summary>
        private string InvoiceDateToFiscalYear(DocumentContainer documentContainer)
        {
            // Das Planjahr (Fiscal year) entspricht dem Geschäftsjahr in der TORDEREL. 
            // Die Geschäftsjahre müssen in der TORDEREL bereits stapelunabhängig angelegt sein.

            var resultDate = "";

            try
            {
                // Convert the document date into the fiscal year.
                var invoiceDate = documentContainer.GetValueByInternalName<DateTime?>("InvoiceDate");
                if (!invoiceDate.HasValue) throw new OperationCanceledException("Invoice Date required");

                // Only the year matters: 2024-07-15 and 2024-01-01 both give "20240101".
                var firstDayOfYear = new DateTime(invoiceDate.Value.Year, 1, 1);
                resultDate = firstDayOfYear.ToString("yyyyMMdd");
            }
            catch (Exception ex)
            {
                _log.Error("Probleme beim tranformieren des Dokumentdatums in das Fiscaljahr.");
                _log.Error(ex);
                // Every failure, including a missing date, becomes a new
                // OperationCanceledException. The original exception text is put into its message
                // rather than attached as the inner exception.
                throw new OperationCanceledException("Probleme beim tranformieren des Dokumentdatums in das Fiscaljahr." + ex.ToString());
            }

            return resultDate;
        }

        /// <summary>
        /// The label has to stay below 30 characters; "VALREZA_2024-03 " plus the abbreviated month
        /// name stays below that limit. The month name depends on the current culture.
        /// </summary>
        private string GenerateBatchDescription(DateTime invoiceDateDatetime)
        {
            // eine Beschriftung in der eine -Zeichenzahl unter 30 nicht überschritten wird
            var batchDescription = "VALREZA_NO_DATE_SET";

            try
            {
                // Under an English culture, 2024-11-05 formats as "2024-11 Nov", giving
                // "VALREZA_2024-11 Nov".
                string formattierteDateAsString = invoiceDateDatetime.ToString("yyyy-MM MMM");

                batchDescription = "VALREZA_" + formattierteDateAsString;
            }
            catch (Exception ex)
            {
                _log.Error("Probleme beim generieren des Batch/Stapel Namens");
                // On a formatting error, the fallback VALREZA_NO_DATE_SET is returned and the
                // export continues.
                _log.Error(ex);

            }
            return batchDescription;

        }

    }
}
