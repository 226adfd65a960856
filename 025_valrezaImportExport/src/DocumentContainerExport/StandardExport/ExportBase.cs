/*
 * Gives export classes shared helpers around one DocumentContainer. Setup stores the container's
 * archive id, barcode, station name and the container itself; WriteLog, ClearLogByArchiveId and
 * the parameterless client helpers depend on those fields. PrepareContainer runs the standard
 * field preparer, then drops rows flagged as ignored and rebuilds the header totals and the
 * per-tax-rate net and VAT fields from the AccountingTable. Client resolution tries the header id
 * first and then external-number fields, and writes the client id and number back into the
 * container. The remaining helpers read the doctype, dates, numbers and cell-or-field values, or
 * send mail and log entries through services taken from the Ninject kernel. The preparation
 * wrappers catch and log their exceptions instead of throwing them.
 */
using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public class ExportBase
    {
        /// <summary>
        /// One static logger is shared by all instances. It carries console and diagnostic messages
        /// that are not tied to a document's log entries.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ExportBase));
        /// <summary>
        /// This is resolved once per instance with TryGet, so it may be null. WriteLog and
        /// ClearLogByArchiveId use it through ?. and silently skip when it is absent.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.TryGet<ILogService>();
        /// <summary>
        /// These four fields are filled only by Setup. Until then WriteLog only triggers a debugger
        /// break, and the parameterless client helpers throw InvalidOperationException.
        /// </summary>
        private string _barcode;
        private string _archiveId;
        private string _stationname;
        private DocumentContainer _documentContainer;

        public string Barcode
        {
            get
            {
                return _barcode;
            }
        }

        public string ArchiveId
        {
            get
            {
                return _archiveId;
            }
        }

        public DocumentContainer DocumentContainer
        {
            get
            {
                return _documentContainer;
            }
        }

        /// <summary>
        /// A null or whitespace station name from Setup reads as "Export". That default is stored
        /// back into the field on first read.
        /// </summary>
        public string Stationname
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_stationname))
                    _stationname = "Export";
                return _stationname;
            }
        }

        /// <summary>
        /// Call this before any logging for a document. The archive id comes from the header
        /// DocumentId, and the container is kept for the parameterless helpers.
        /// </summary>
        protected void Setup(DocumentContainer documentContainer, string stationname = null)
        {
            _archiveId = documentContainer.Header.DocumentId.ToString();
            // The ?? only replaces null. An empty "Barcode" field text is kept rather than falling
            // back to container.Barcode, and it then triggers the warning below.
            _barcode = documentContainer.GetTextOfFieldByInternalName("Barcode") ?? documentContainer.Barcode;
            if (string.IsNullOrWhiteSpace(_barcode))
                WriteLog("Barcode not set!", "Warning");
            _stationname = stationname;
            _documentContainer = documentContainer;
        }

        /// <summary>
        /// The preparer runs first, then the ignored rows are removed and the totals recalculated.
        /// An exception from either step is logged as Error and swallowed, so the caller carries on
        /// with whatever state the container reached.
        /// </summary>
        protected void PrepareContainer(DocumentContainer documentContainer, Profile profile, string imageFileName = null)
        {
            try
            {
                var preparer = StandardExportFieldPreparer.Create();
                preparer.Prepare(documentContainer, profile, imageFileName);
                RemoveIgnoredRowsAndRecalculateFields(documentContainer, profile);
            }
            catch (Exception e)
            {
                WriteLog(e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Derived exports override this to restrict which doctypes they accept. The default empty
        /// array lets IsDocumentDoctypeSupportedByThisExport accept every doctype.
        /// </summary>
        protected virtual string[] ExportLimitedToDoctypes()
        {
            return [];
        }

        /// <summary>
        /// When the container does not match any of the given doctypes, the accepted list is
        /// written to the Info log.
        /// </summary>
        protected bool IsOfDoctype(DocumentContainer documentContainer, params string[] doctypes)
        {
            bool result = DoctypeHelper.IsOfDoctype(documentContainer, doctypes);
            if (!result)
                _log.Info("Export only for " + string.Join(",", doctypes));
            return result;
        }

        /// <summary>
        /// A doctype id of zero or less throws OperationCanceledException even for exports without
        /// a doctype limit, because that check comes before the limit list is read.
        /// </summary>
        public bool IsDocumentDoctypeSupportedByThisExport(DocumentContainer documentContainer)
        {
            int id = documentContainer.GetDoctypeId();
            if (id <= 0)
                throw new OperationCanceledException("DocType is not set in DocumentContainer");
            var doctypes = ExportLimitedToDoctypes();
            if (doctypes.Length == 0)
            {
                return true;
            }
            else
            {
                return IsOfDoctype(documentContainer, doctypes);
            }
        }

        /// <summary>
        /// Only a "DocumentDeleted" text that parses to true counts as deleted. A missing field,
        /// blank text or unparsable text gives false, because false is the parse default.
        /// </summary>
        protected bool IsDocumentDeleted(DocumentContainer container)
        {
            DocumentField field = container.GetFieldByInternalName("DocumentDeleted");
            if (field is null || string.IsNullOrWhiteSpace(field.Text)) return false;
            return BoolNullParser.Parse(field.Text, false) == true;
        }

        /// <summary>
        /// Called only from PrepareContainer. The recalculation runs only when RemoveIgnoredRows
        /// reports that something was removed.
        /// </summary>
        private void RemoveIgnoredRowsAndRecalculateFields(DocumentContainer documentContainer, Profile profile)
        {
            // Pruefen ob Kopfdaten oder Positionen ignoriert werden (IsIgnoredExport wurde auf true gesetzt mittels Mapping)
            bool removeIgnoredRows = documentContainer.RemoveIgnoredRows();

            // Nettowerte und Betraege neu zuordnen, falls Positionen geloescht wurden.
            if (removeIgnoredRows)
            {
                // Only the first table with internal name "AccountingTable" is used. When it is
                // missing or has no rows left, rows may still have been removed but no totals are
                // rebuilt.
                CaptureThis.Common.Recognition.LineItems.LineItemDataTable lineItemDataTable = documentContainer.LineItemData.Values.FirstOrDefault(x => x.InternalName == "AccountingTable");
                if (lineItemDataTable is not null && lineItemDataTable.Rows.Any())
                {
                    // Get, unlike TryGet, throws when the service is unbound. The exception is
                    // then caught and logged by PrepareContainer.
                    IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                    // Buchungsbetrag refresh
                    CalcAndSetSum(documentContainer, fieldService, lineItemDataTable, "PostingGross", "Gross");

                    // Nettobetrag refresh
                    CalcAndSetSum(documentContainer, fieldService, lineItemDataTable, "PostingNet", "NetTotal");

                    //VAT-Betrag refresh
                    CalcAndSetSum(documentContainer, fieldService, lineItemDataTable, "PostingVat", "VatTotal");

                    // The tax rates depend on both the profile and the client.
                    // GetClientExternalNumber goes through GetClient, so this call can also set
                    // the header ClientId and the client fields as a side effect.
                    var taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();

                    string externalClientNumber = GetClientExternalNumber(documentContainer);
                    TaxRateContainer taxRateContainer = taxRateService.GetTaxRateContainer(profile, externalClientNumber);
                    
                    // The PostingNet amounts are grouped by the rows' tax rate. Each key is a rate
                    // and each value is the net amount for that rate.
                    var netAmountsPerTaxrate = lineItemDataTable.GetColumnAmountPerTaxRate("PostingNet");

                    // Net1-3 und VAT1-3 refresh
                    foreach (KeyValuePair<decimal?, decimal?> pair in netAmountsPerTaxrate)
                    {
                        // Net amounts whose tax rate is null are ignored and do not reach any Net
                        // or VAT field.
                        decimal? key = pair.Key;
                        if (key is not null)
                        {
                            string netName = string.Empty;
                            string vatName = string.Empty;

                            // Slots are tested in order 1, 2, 3, and an alternative rate is
                            // compared only when it is set. For example, with TaxRate1 19 and
                            // TaxRate2 7, key 19 fills Net/VAT and key 7 fills Net2/VAT2. A key
                            // matching no slot is skipped and leaves its fields untouched.
                            if (key == taxRateContainer.TaxRate1 || (taxRateContainer.TaxRate1Alternative is not null && key == taxRateContainer.TaxRate1Alternative))
                            {
                                netName = "Net";
                                vatName = "VAT";
                            }
                            else if (key == taxRateContainer.TaxRate2 || (taxRateContainer.TaxRate2Alternative is not null && key == taxRateContainer.TaxRate2Alternative))
                            {
                                netName = "Net2";
                                vatName = "VAT2";
                            }
                            else if (key == taxRateContainer.TaxRate3 || (taxRateContainer.TaxRate3Alternative is not null && key == taxRateContainer.TaxRate3Alternative))
                            {
                                netName = "Net3";
                                vatName = "VAT3";
                            }
                            else
                            {
                                // Nicht gefundene Steuerkeys
                                continue;
                            }

                            // A field definition is looked up by internal name. When no definition
                            // exists, the document field is neither created nor updated.
                            Learning.Domain.Entities.Recognition.Field netField = fieldService.GetFieldByInternalName(netName);
                            if (netField is not null)
                            {
                                DocumentField documentfield = documentContainer.GetOrCreateDocumentField(netField);
                                // The document field is overwritten with the grouped net amount
                                // for this rate, or created first when it was missing.
                                documentfield.Set(pair.Value);
                            }

                            Learning.Domain.Entities.Recognition.Field vatField = fieldService.GetFieldByInternalName(vatName);
                            if (vatField is not null)
                            {
                                DocumentField documentfield = documentContainer.GetOrCreateDocumentField(vatField);
                                // VAT is computed from the grouped net amount and the rate key
                                // through CalcVatFromNet, not summed from the rows' own VAT cells.
                                documentfield.Set(pair.Value.CalcVatFromNet(key));
                            }
                        }
                    }
                    var fieldByCellsValueUpdater = IoC_Kernel.Kernel.Instance.Get<IFieldByCellsValueUpdater>();
                }
            }
        }

        /// <summary>
        /// Writes GetColumnAmount of the given column into the named header field, creating the
        /// field if needed. A null amount or an unknown field definition leaves the document
        /// unchanged.
        /// </summary>
        private static void CalcAndSetSum(DocumentContainer documentContainer, IFieldService fieldService, CaptureThis.Common.Recognition.LineItems.LineItemDataTable lineItemDataTable, string columnToSum, string fieldToFill)
        {
            decimal? amount = lineItemDataTable.GetColumnAmount(columnToSum);
            if (amount is not null)
            {
                Learning.Domain.Entities.Recognition.Field field = fieldService.GetFieldByInternalName(fieldToFill);
                if (field is not null)
                {
                    DocumentField documentfield = documentContainer.GetOrCreateDocumentField(field);
                    documentfield.Set(amount);
                }
            }
        }

        /// <summary>
        /// Each of these wrappers creates a fresh preparer per call and logs any exception as Error
        /// instead of rethrowing it.
        /// </summary>
        protected void SetFileName(DocumentContainer document, string imageFileName)
        {
            try
            {
                var preparer = StandardExportFieldPreparer.Create();
                preparer.SetFileName(document, imageFileName);
            }
            catch (Exception e)
            {
                WriteLog(e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Same pattern as SetFileName: a failure here is logged, and the export continues with the
        /// current field names.
        /// </summary>
        protected void ResetFieldNames(DocumentContainer document)
        {
            try
            {
                var preparer = StandardExportFieldPreparer.Create();
                preparer.ResetExportFileFieldNames(document);
            }
            catch (Exception e)
            {
                WriteLog(e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Same pattern as SetFileName, with the file type passed through to the preparer.
        /// </summary>
        protected void SetFileNameByFileType(DocumentContainer document, string imageFileName, FileType fileType)
        {
            try
            {
                var preparer = StandardExportFieldPreparer.Create();
                preparer.SetFileNameByFileType(document, imageFileName, fileType);
            }
            catch (Exception e)
            {
                WriteLog(e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Gets the client external number of the client of the current document.
        /// Only works after setting the ExportBase! (Setup)
        /// </summary>
        /// <returns>
        /// external number of client
        /// </returns>
        protected string GetClientExternalNumber()
        {
            // The parameterless form works only after Setup has stored a container.
            if (_documentContainer is null) throw new InvalidOperationException("use Setup() first");
            return GetClientExternalNumber(_documentContainer);
        }

        /// <summary>
        /// Gets the client external number of the client of the given document.
        /// </summary>
        /// <param name="documentContainer">container with clientinformation</param>
        /// <returns>
        /// external number of client
        /// </returns>
        protected string GetClientExternalNumber(DocumentContainer documentContainer)
        {
            if (documentContainer is null) throw new ArgumentNullException("documentContainer");
            // GetClient may write the client id into the header and update the client fields
            // before this method reads its number.
            Client client = GetClient(documentContainer);

            string extClient = client?.ExternalNumber;
            // A missing client, or a client without an external number, falls back to the fields.
            // This repeats the field lookup GetClient already did, so its warnings can appear
            // twice.
            if (string.IsNullOrWhiteSpace(extClient))
            {
                // no client found assigned to the document
                // use the value of a field
                extClient = GetClientExternalNumberByInternalNamesOfField(documentContainer);
            }
            return extClient;
        }

        /// <summary>
        /// Gets the client of the current document.
        /// Only works after setting the ExportBase! (Setup)
        /// </summary>
        /// <returns>
        /// client of the document
        /// </returns>
        protected Client GetClient()
        {
            // The parameterless form works only after Setup has stored a container.
            if (_documentContainer is null) throw new InvalidOperationException("use Setup() first");
            return GetClient(_documentContainer);
        }

        /// <summary>
        /// Gets the client of the given document.
        /// </summary>
        /// <param name="documentContainer">container with clientinformation</param>
        /// <returns>
        /// client of the document
        /// </returns>
        protected Client GetClient(DocumentContainer documentContainer)
        {
            if (documentContainer is null) throw new ArgumentNullException("documentContainer");
            Client client = null;
            // A missing client service returns null without changing the container.
            // GetClientExternalNumber then falls back to the field values.
            IClientService clientService = IoC_Kernel.Kernel.Instance.TryGet<IClientService>();
            if (clientService is null) return null;

            // Try set client by id
            if (documentContainer.Header.ClientId > 0)
            {
                // The header ClientId is looked up only when it is positive. The result may still
                // be null when the service finds no client.
                client = clientService.Get(documentContainer.Header.ClientId);
            }

            // Try set client by external number
            string externalNumberOfClient = GetClientExternalNumberByInternalNamesOfField(documentContainer);
            // A match by external number from the fields replaces a client already found by header
            // id. A failed lookup here keeps the client already found by header id.
            if (!string.IsNullOrWhiteSpace(externalNumberOfClient))
            {
                // For example, a header id pointing to client A and a field number belonging to
                // client B gives B. The header id is then rewritten to B's id below.
                client = clientService.GetByExternalNumber(externalNumberOfClient) ?? client;
            }

            if (client is not null)
            {
                // set client id and update fields, if needed
                documentContainer.Header.ClientId = client.Id;
                // The client's own external number is written back. It fills only empty fields, so
                // existing non-empty values stay as they are.
                UpdateClientField(documentContainer, client.ExternalNumber);
            }
            return client;
        }

        /// <summary>
        /// Gets the external number of client out of the document fields: 
        /// CompanyOrganizationvalreZa3, ExternalClientNumber, MadantNo.
        /// </summary>
        /// <param name="documentContainer">document to get the number from the fields</param>
        /// <returns>
        /// external number of the client
        /// </returns>
        private string GetClientExternalNumberByInternalNamesOfField(DocumentContainer documentContainer)
        {
            // try fields to get the client id
            string externalNumberOfClient = "";
            if (string.IsNullOrWhiteSpace(externalNumberOfClient))
            {
                // The first non-blank value wins, in this order: the CompanyOrganizationvalreZa3
                // internal value, the ExternalClientNumber internal value, then its text, then the
                // MandantNo internal value.
                externalNumberOfClient = documentContainer.GetResultInternalValue("CompanyOrganizationvalreZa3")?.ToString() ?? "";
                if (string.IsNullOrWhiteSpace(externalNumberOfClient))
                {
                    // Fallback: try ExternalClientNumber (use internal value first, then text)
                    externalNumberOfClient = documentContainer.GetResultInternalValue("ExternalClientNumber")?.ToString() ?? "";
                    if (string.IsNullOrWhiteSpace(externalNumberOfClient))
                    {
                        externalNumberOfClient = documentContainer.GetResultText("ExternalClientNumber") ?? "";
                        if (string.IsNullOrWhiteSpace(externalNumberOfClient))
                        {
                            // Last fallback: MandantNo
                            externalNumberOfClient = documentContainer.GetResultInternalValue("MandantNo")?.ToString() ?? "";
                            if (string.IsNullOrWhiteSpace(externalNumberOfClient))
                            {
                                // Every source was blank, so the method returns an empty string,
                                // never null.
                                _log.WarnFormatOrConsole("No ClientExternalNumber by CompanyOrganizationvalreZa3, ExternalClientNumber and MandantNo");
                            }
                        }
                    }
                    else
                    {
                        // This warning is logged only when the ExternalClientNumber internal value
                        // supplied the number. A match found through its text or through MandantNo
                        // logs nothing here.
                        _log.WarnFormatOrConsole("Found ClientExternalNumber by ExternalClientNumber but not CompanyOrganizationvalreZa3");
                    }
                }
            }
            // The result is always a string, possibly empty. Callers test it with
            // IsNullOrWhiteSpace.
            return externalNumberOfClient;
        }

        /// <summary>
        /// ExternalClientNumber is only filled when the field exists. CompanyOrganizationvalreZa3
        /// is created if missing, because GetClientExternalNumberByInternalNamesOfField checks it
        /// first.
        /// </summary>
        private void UpdateClientField(DocumentContainer documentContainer, string externalClientNumber)
        {
            // Update ExternalClientNumber only if it exists on the document
            UpdateDocumentFieldIfExists(documentContainer, "ExternalClientNumber", externalClientNumber);
            
            // Always update CompanyOrganizationvalreZa3
            UpdateOrCreateDocumentField(documentContainer, "CompanyOrganizationvalreZa3", externalClientNumber);
        }

        /// <summary>
        /// Updates a client field only if it already exists on the document.
        /// </summary>
        /// <param name="documentContainer">The document container</param>
        /// <param name="internalNameOfField">Internal name of the field (without group prefix)</param>
        /// <param name="value">Value to set</param>
        private void UpdateDocumentFieldIfExists(DocumentContainer documentContainer, string internalNameOfField, string value)
        {
            // A field that already holds a value is never overwritten, even when it differs from
            // the client's number. A blank value is not written either.
            DocumentField result = documentContainer.GetResultByInternalName(internalNameOfField);
            if (result is null)
            {
                // Field doesn't exist on document - don't create it, skip
            }
            else if (result.IsEmpty && !string.IsNullOrWhiteSpace(value))
            {
                _log.InfoFormatOrConsole($"{internalNameOfField} was not empty for Document | Update to {value}");
                result.Set(value);
            }
        }

        private void UpdateOrCreateDocumentField(DocumentContainer documentContainer, string internalNameOfField, string value)
        {
            // A missing field is created and set even when the value is blank. An existing field
            // is set only if it is empty and the value is non-blank.
            DocumentField result = documentContainer.GetResultByInternalName(internalNameOfField);
            if (result is null)
            {
                // CreateIfNeeded
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName(internalNameOfField);
                // When no field definition exists, the field is created with a null name and id
                // -1.
                result = documentContainer.GetOrCreateDocumentField(internalNameOfField, field?.Name, field != null ? field.Id : -1);
                _log.InfoFormatOrConsole($"{internalNameOfField} was not set for Document | Create and set to {value}");
                result.Set(value);
            }
            else if (result.IsEmpty && !string.IsNullOrWhiteSpace(value))
            {
                _log.InfoFormatOrConsole($"{internalNameOfField} was not empty for Document | Update to {value}");
                result.Set(value);
            }
        }

        /// <summary>
        /// Returns the doctype's ExportValue. When the container has no doctype id, it returns an
        /// empty string and logs a warning with the barcode and the Doctype field text.
        /// </summary>
        protected string GetDoctypeNameForExport(DocumentContainer container)
        {
            Doctype doctype = GetDoctype(container);
            string docType = string.Empty;
            if (doctype is not null)
            {
                docType = doctype.ExportValue;
            }
            else
            {
                string doc = container.GetResultText("Doctype") ?? string.Empty;
                _log.Warn($"Doctype not set for {container.Barcode} {doc}");
            }
            return docType;
        }

        /// <summary>
        /// Same lookup as GetDoctypeNameForExport, but returns the doctype's InternalName.
        /// </summary>
        protected string GetDoctypeInternalName(DocumentContainer container)
        {
            Doctype doctype = GetDoctype(container);
            string docType = string.Empty;
            if (doctype is not null)
            {
                docType = doctype.InternalName;
            }
            else
            {
                string doc = container.GetResultText("Doctype") ?? string.Empty;
                _log.Warn($"Doctype not set for {container.Barcode} {doc}");
            }
            return docType;
        }

        /// <summary>
        /// Without a doctype id, the Doctype field text is mapped directly, and a null result from
        /// the mapper counts as not a credit note.
        /// </summary>
        protected bool IsCreditNote(DocumentContainer container)
        {
            Doctype doctype = GetDoctype(container);
            
            if (doctype is not null)
            {
                return doctype.StandardDoctype.IsCreditNote();
            }
            
            string doc = container.GetResultText("Doctype") ?? string.Empty;
            return InternalNameDoctypeMapper.IsCreditNote(doc) == true;
        }

        /// <summary>
        /// Gets the doctype of the given documentcontainer entity.
        /// </summary>
        /// <param name="container">container to get the doctype from</param>
        /// <returns></returns>
        protected Doctype GetDoctype(DocumentContainer container)
        {
            // An id of zero or less returns null without touching the doctype service. Otherwise
            // Get throws if the service is unbound.
            int id = container.GetDoctypeId();
            if (id > 0)
            {
                IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                Doctype doctype = doctypeService.GetDoctype(id);
                return doctype;
            }
            return null;
        }

        /// <summary>
        /// Gets the date of the document container after checking fields DocumentDate and InvoiceDate
        /// </summary>
        /// <param name="container">container to get the date from</param>
        /// <returns>document date or null</returns>
        protected DateTime? GetDocumentDate(DocumentContainer container)
        {
            // DocumentDate is used only when its internal value is a DateTime; otherwise
            // InvoiceDate is tried. An error is logged only when InvoiceDate has text but a
            // non-date internal value; a bad DocumentDate value is not logged.
            DocumentField field = container.GetFieldByInternalName("DocumentDate");
            DateTime? documentDate = field?.InternalValue as DateTime?;
            if (documentDate is null)
            {
                field = container.GetFieldByInternalName("InvoiceDate");
                if (field is not null)
                {
                    documentDate = field.InternalValue as DateTime?;
                    if (documentDate is null && !string.IsNullOrWhiteSpace(field.Text))
                        _log.Error(string.Format("InternalValue of {0} is not DateTime", field));
                }
            }
            return documentDate;
        }

        /// <summary>
        /// Gets the documentdate of container formated as string
        /// </summary>
        /// <param name="container">document to get the date from</param>
        /// <param name="format">format of date</param>
        /// <returns>formated date as string or empty string</returns>
        protected string GetDocumentDate(DocumentContainer container, string format)
        {
            DateTime? date = GetDocumentDate(container);
            if (date is not null)
            {
                // The format is applied with the current culture. An invalid format string throws
                // FormatException.
                return ((DateTime) date).ToString(format);
            }
            return string.Empty;
        }

        protected string GetDocumentNumber(DocumentContainer container)
        {
            // The DocumentNumber internal value is used, falling back to InvoiceNumber when that
            // is blank. The result is "" when both are missing.
            DocumentField field = container.GetFieldByInternalName("DocumentNumber");
            string documentNumber = field?.InternalValue?.ToString() ?? "";
            if (string.IsNullOrWhiteSpace(documentNumber))
            {
                field = container.GetFieldByInternalName("InvoiceNumber");
                documentNumber = field?.InternalValue?.ToString() ?? "";
            }

            return documentNumber;
        }

        /// <summary>
        /// The raw cell or field value is fetched with T as its field type and then converted by
        /// GenericParser.
        /// </summary>
        protected T GetInternalValueForFieldByRowOrDocument<T>(DocumentContainer document, string fieldNameOrInternalName, LineItemDataRow lineItemDataRow = null)
        {
            object value = GetInternalValueForFieldByRowOrDocument(document, fieldNameOrInternalName, typeof(T), lineItemDataRow);
            return GenericParser.InternalValueParser<T>(value);
        }

        protected object GetInternalValueForFieldByRowOrDocument(DocumentContainer document, string fieldNameOrInternalName, Type type, LineItemDataRow lineItemDataRow = null)
        {
            // A one-off field description uses the given name as both source and destination. The
            // table name is set only when a row is passed.
            CSVImportExportField csvField = new();
            csvField.FieldType = type;
            if (lineItemDataRow is not null)
            {
                csvField.TableName = lineItemDataRow.DataTable.TableName;
            }
            csvField.SourceFieldname = fieldNameOrInternalName;
            csvField.DestinationFieldname = fieldNameOrInternalName;
            csvField.TryFieldAfterTable = true;

            // The recognition source returned through out is discarded.
            object value = ExportFieldHelper.GetCellOrFieldValue(document, lineItemDataRow, csvField, fieldNameOrInternalName, true, out RecognitionSource source);
            return value;
        }

        /// <summary>
        /// A missing mail service is logged as an error instead of throwing. The translation
        /// service is taken with Get, so it must be bound.
        /// </summary>
        protected virtual void SendMail(string message)
        {
            IMailService mailService = IoC_Kernel.Kernel.Instance.TryGet<IMailService>();
            if (mailService is not null)
            {
                var service = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string subject = service.Translate(TranslationKeys.CT_Export_Nachricht);
                // The body is the translated error heading, then ": ", a line break and the
                // message. It is sent in the Enduser category at normal priority.
                string messageBody = service.Translate(TranslationKeys.Folgender_Fehler_aufgetreten) +
                    ": " + Environment.NewLine + message;
                mailService.SendMail(subject, MailCategory.Enduser, messageBody, true, MailPriority.Normal);
            }
            else
            {
                _log.ErrorFormat("MailService not found: {0} will not be send", message);
            }
        }

        protected virtual void WriteLog(string message, string logtype, string[] messageParameter = null, string documentIssueClass = "", string resolveAction = "")
        {
            // Entries reach the log service only after Setup has set an archive id. Before that,
            // the call only breaks into an attached debugger, once.
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService?.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, Stationname, messageParameter, documentIssueClass, resolveAction);
            }
            else
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("ArchivId wurde noch nicht gesetzt. Es fehlt hier ggf. 'Setup(dc);'");
            }
        }

        /// <summary>
        /// Clears the entries that the given station wrote before for the document set up by Setup.
        /// </summary>
        protected void ClearLogByArchiveId(string stationName)
        {
            // This uses the archive id stored by Setup, so it must come after Setup.
            _logService?.ClearLogByArchiveId(_archiveId, stationName);
        }

        /// <summary>
        /// Two-argument calls such as WriteLog(text, "Error") bind to this overload, which also
        /// echoes the message to debug output.
        /// </summary>
        protected virtual void WriteLog(string message, string logtype = "Info")
        {
            DebugCTTools.WriteLine4Debug(message, true);
            if (logtype == "Error")
            {
                // Error entries get issue class "FF" and resolve action ResolveAction.FF_Daten.
                // All other log types get empty values for both.
                WriteLog(message, logtype, null, "FF", ResolveAction.FF_Daten);
            }
            else
            {
                WriteLog(message, logtype, null, "", "");
            }
        }

        /// <summary>
        /// The full exception text, including its stack trace, is logged as Error, with the
        /// optional message prepended before " : ".
        /// </summary>
        protected virtual void HandleException(Exception e, string message = null)
        {
            string errorMessage = e.ToString();
            if (string.IsNullOrWhiteSpace(message))
            {
                WriteLog(errorMessage, "Error");
            }
            else
            {
                WriteLog(message + " : " + errorMessage, "Error");
            }
        }
    }
}
