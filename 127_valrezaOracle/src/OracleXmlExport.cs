/*
 * Turns one recognised invoice document into an XML file for an Oracle import, with a pre-export
 * hook that runs it and suppresses the normal export when it succeeds. Export checks the document,
 * resolves the client number, the target folder and the file name, then builds a Form element
 * holding a Fields list of header values and a FieldTables list of line-item and VAT tables. Most
 * values come from ReadAndFormatValue, which reads a document field by internal or display name
 * and returns its text, or an empty string when the field is absent. The instance keeps the
 * current document, barcode, archive id and supplier id in fields between calls, so one Export run
 * fills them before the helpers read them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;
using DocumentContainer = valreza.Workflow.Core.DocumentContainer;
using DocumentField = valreza.Workflow.Core.DocumentField;

namespace valreza.Oracle
{
    public class OracleXmlExport
    {
        /// <summary>
        /// Log service resolved from the IoC kernel when the instance is created; WriteLog sends
        /// per-document entries to it, while _log receives plain error output.
        /// </summary>
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();

        private DocumentContainer _document;
        /// <summary>
        /// Supplier id, reset by Export and filled only as a side effect of ReadAndFormatValue
        /// reading the OrderNo field.
        /// </summary>
        private string _absender2 = "";
        private string _lastProcessedFilename;
        private static readonly ILog _log = LogManager.GetLogger(typeof(OracleXmlExport));
        private string _barcode;
        private string _archiveId;
        private Profile _profile;
        private valreza.Learning.Domain.Entities.Addresses.Clients.Client _client;

        private const string Ext1 = "KNO_BS";

        /// <summary>
        /// Order matters: the archive id and barcode are set before the first WriteLog, and the
        /// checks for barcode, client number and ExternalArchiveKey all run before any directory or
        /// file is touched, so a failing document leaves no output behind.
        /// </summary>
        public void Export(string directoryName, Profile profile, DocumentContainer documentContainer)
        {
            if (documentContainer == null)
            {
                throw new ArgumentNullException(nameof(documentContainer));
            }
            _profile = profile;

            _document = documentContainer;
            if (_document == null)
            {
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");
            }

            if (_document.FieldCollection == null)
            {
                throw new ArgumentException("document.FieldCollection is null");
            }
            _archiveId = _document.Header.DocumentId.ToString() ?? "";
            // The Barcode field's text wins; the container's own barcode is used only when that
            // lookup returns null.
            _barcode = _document.GetTextOfFieldByInternalName("Barcode") ?? _document.Barcode;

            // Cleared here so a supplier id found for an earlier document on the same instance
            // cannot reach this one.
            _absender2 = string.Empty;
            string externalClientNumber = GetClientExternalNumber();

            if (string.IsNullOrWhiteSpace(_barcode))
            {
                throw new OperationCanceledException("Barcode nicht befüllt!");
            }

            if (string.IsNullOrWhiteSpace(externalClientNumber))
            {
                throw new OperationCanceledException("Mandant nicht befüllt!");
            }

            if(string.IsNullOrEmpty(documentContainer.ExternalArchiveKey)){
                throw new OperationCanceledException("ExternalArchiveKey nicht befüllt!");
            }

            // A per-client (or global) profile setting may redirect the export; an empty or
            // whitespace setting falls back to the directory passed in by the caller.
            var exportDirectory = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Oracle_InvoiceXmlExport_Path, "", externalClientNumber);
            if (string.IsNullOrWhiteSpace(exportDirectory))
            {
                exportDirectory = directoryName;
            }

            WriteLog($"Write for '{externalClientNumber}' to '{exportDirectory}'");

            if (!Directory.Exists(exportDirectory)) Directory.CreateDirectory(exportDirectory);

            //Zu Testzwecken das Exportverzeichnis öffnen.
            if (DebugTools.IsDeveloperPC())
            {
                // Only on a developer machine, the export folder is opened in Explorer so the
                // written file can be checked by hand.
                ExplorerController.OpenAndRememberExplorer(exportDirectory);
            }

            // Name for file
            var exportFile = GetExportFileName(exportDirectory);

            var xmlExport = new XElement("Form", new XAttribute("name", "FP0001"));

            var xmlFields = new XElement("Fields");

            xmlFields.Add(AddElementWithAttribute("BUKRS", externalClientNumber));

            // Must run before any other read of OrderNo: it reads that field first, which fills
            // _absender2, and only then writes Supplier_ID.
            AddSuppliersInformation(xmlFields);

            xmlFields.Add(AddElementByInternaleFieldName("ScanDate", "DocumentInputDate"));
            // The document type code is mapped to an export word instead of being copied as it
            // stands.
            xmlFields.Add(SwitchDocTyp("Document_Type", "Doctype"));
            xmlFields.Add(AddElementByInternaleFieldName("Invoice_Date", "InvoiceDate"));
            xmlFields.Add(AddElementByInternaleFieldName("Invoice_Number", "InvoiceNumber"));
            xmlFields.Add(AddElementByInternaleFieldName("DeliveryDateFrom", "ServiceDate"));
            // The flag true turns commas into dots in these amount and rate fields, so a field
            // text of "19,00" is exported as "19.00".
            xmlFields.Add(AddElementByInternaleFieldName("Other_Costs1", "Shipping", true));
            xmlFields.Add(AddElementByInternaleFieldName("Net_Amount1", "NetTotal", true));
            xmlFields.Add(AddElementByInternaleFieldName("VAT1", "TaxRate1", true));
            xmlFields.Add(AddElementByInternaleFieldName("VAT_Amount1", "VAT", true));
            xmlFields.Add(AddElementByInternaleFieldName("VAT2", "TaxRate2", true));
            xmlFields.Add(AddElementByInternaleFieldName("VAT_Amount2", "VAT2", true));
            xmlFields.Add(AddElementByInternaleFieldName("VAT3", "TaxRate3", true));
            xmlFields.Add(AddElementByInternaleFieldName("VAT_Amount3", "VAT3", true));
            xmlFields.Add(AddElementByInternaleFieldName("Total_Amount", "Gross", true));
            xmlFields.Add(AddElementByInternaleFieldName("Currency", "CurrencyUnit"));
            xmlFields.Add(AddElementWithAttribute("BatchId", _barcode));
            xmlFields.Add(AddElementByInternaleFieldName("InvoiceType", "SubDoctype"));
            xmlFields.Add(AddElementWithAttribute("HDocID", documentContainer.ExternalArchiveKey));
            // Ext_1 always carries the fixed Ext1 constant, whatever the document holds.
            xmlFields.Add(AddElementWithAttribute("Ext_1", Ext1));

            xmlFields.Add(AddElementByInternaleFieldName("Ext_2", "SapDocId"));

            xmlExport.Add(xmlFields);

            var xmlFieldTables = new XElement("FieldTables");

            // The FieldTables children are added in a fixed order: the LineItems tables, then the
            // empty LineItems_FI and LineItems_MM tables, then the VatItems tables.
            AddNewInvoiceLineItemEntryNode(xmlFieldTables);

            var xmlFieldTableFi = new XElement("FieldTable", new XAttribute("name", "LineItems_FI"));
            xmlFieldTables.Add(xmlFieldTableFi);

            var xmlFieldTableMm = new XElement("FieldTable", new XAttribute("name", "LineItems_MM"));
            xmlFieldTables.Add(xmlFieldTableMm);

            AddNewVatItemEntryNode(xmlFieldTables);

            xmlExport.Add(xmlFieldTables);

            xmlExport.Save(exportFile ?? throw new InvalidOperationException());

            if (Environment.UserInteractive)
            {
                Console.WriteLine("Write XML to " + exportFile);
            }
            
            WriteLog("Write XML to " + exportFile);

            // Set only after a successful save, so it names the last file actually written.
            _lastProcessedFilename = exportFile;
        }

        /// <summary>
        /// Uses the SapFilename field when it has text, else the barcode, e.g. barcode 12345 gives
        /// "12345.xml" in the export directory; the read is mandatory, so an error while reading it
        /// aborts the export.
        /// </summary>
        private string GetExportFileName(string exportDirectory)
        {
            var sapField = ReadAndFormatValue<string>("SapFilename", true);

            if (string.IsNullOrEmpty(sapField))
            {
                return Path.Combine(exportDirectory, _barcode + ".xml");
            }
            return Path.Combine(exportDirectory, sapField + ".xml");
        }

        private void AddSuppliersInformation(XElement node)
        {
            node.Add(AddElementByInternaleFieldName("PO_Number", "OrderNo"));
            // An empty _absender2 still produces a Supplier_ID element, with empty contents.
            if (_absender2.Equals(string.Empty))
            {
                node.Add(AddElementWithAttribute("Supplier_ID", ""));
            }
            else
            {
                node.Add(AddElementWithAttribute("Supplier_ID", _absender2));
            }
            // These two are looked up by field name, so a valid recognition result with that name
            // replaces the internal-name field.
            node.Add(AddElementByFieldName("Supplier_VATID", "SalesTaxNo"));
            node.Add(AddElementByFieldName("SupplierTaxNo", "TaxNo"));
        }

        /// <summary>
        /// Only the codes "6" and "1" are translated, to RECHNUNG and GUTSCHRIFT; any other value,
        /// including an empty one, is written unchanged.
        /// </summary>
        private XElement SwitchDocTyp(string elementName, string internaleFieldName)
        {
            var value = ReadAndFormatValue<string>(internaleFieldName, false);

            switch (value)
            {
                case "6":
                    value = "RECHNUNG";
                    break;
                case "1":
                    value = "GUTSCHRIFT";
                    break;
            }

            return new XElement(elementName, new XAttribute("contents", value));
        }

        /// <summary>
        /// Helpers that wrap one value in an element whose contents attribute holds it; a missing
        /// field yields contents="".
        /// </summary>
        private XElement AddElementByInternaleFieldName(string elementName, string internaleFieldName, bool replaceComma = false)
        {
            return new XElement(elementName, new XAttribute("contents", ReadAndFormatValue<string>(internaleFieldName, false, replaceComma: replaceComma)));
        }

        private XElement AddElementByFieldName(string elementName, string fieldName, bool replaceComma = false)
        {
            // The empty internal name means the value is found only through the fieldName lookup
            // inside ReadAndFormatValue.
            return new XElement(elementName, new XAttribute("contents", ReadAndFormatValue<string>("", false, fieldname: fieldName, replaceComma: replaceComma)));
        }

        private static XElement AddElementWithAttribute(string elementName, string value)
        {
            return new XElement(elementName, new XAttribute("contents", value));
        }

        /// <summary>
        /// Each row of the AccountingTable becomes its own VatItems FieldTable holding a single
        /// Entry, numbered from 0 by EntryIndex; when no such table exists nothing is added.
        /// </summary>
        private void AddNewVatItemEntryNode(
            XElement parentNote)
        {
            var lineItemsRows = _document.LineItemData.FirstOrDefault(x => x.Value.TableName == "AccountingTable");
            if (lineItemsRows.Value==null) return;
            var counter = 0;

            foreach (var row in lineItemsRows.Value.Rows)
            {
                var xmlFieldTableIteamVat =  new XElement("FieldTable", new XAttribute("name", "VatItems"));
                var xmlFieldTableIteamVatEntry = new XElement("Entry");

                // Amounts are rounded to two places before use; a missing column counts as 0.
                var vatNetNet = decimal.Round( LineItemValueGetDecimal(row, "BuchungNetto"),2);
                var vatGross = decimal.Round(LineItemValueGetDecimal(row, "BuchungBrutto"),2);
                var vatCode = decimal.Round(LineItemValueGetDecimal(row, "Steuersatz"),2);
                // The VAT amount is derived as gross minus net, e.g. BuchungBrutto 119.00 and
                // BuchungNetto 100.00 give Vat_VatAmount 19.00.
                var vatNet = vatGross - vatNetNet;

                xmlFieldTableIteamVatEntry.Add(new XElement("EntryIndex", counter));

                // The en-GB culture makes the decimal separator a dot, whatever the machine's
                // culture is.
                xmlFieldTableIteamVatEntry.Add(new XElement("Vat_NetAmount", new XAttribute("contents", vatNetNet.ToString(CultureInfo.CreateSpecificCulture("en-GB")))));

                xmlFieldTableIteamVatEntry.Add(new XElement("Vat_Vat", new XAttribute("contents", vatCode.ToString(CultureInfo.CreateSpecificCulture("en-GB")))));
                xmlFieldTableIteamVatEntry.Add(new XElement("Vat_VatAmount", new XAttribute("contents", vatNet.ToString(CultureInfo.CreateSpecificCulture("en-GB")))));

                xmlFieldTableIteamVat.Add(xmlFieldTableIteamVatEntry);
                parentNote.Add(xmlFieldTableIteamVat);
                counter++;
            }
        }

       

        /// <summary>
        /// With no Invoice Line Items table, a single empty LineItems FieldTable is still written;
        /// otherwise each row gets its own LineItems FieldTable with one Entry holding its order
        /// number.
        /// </summary>
        private void AddNewInvoiceLineItemEntryNode(
            XElement parentNode)
        {
            var xmlInvoiceLineItems = GetInvoiceLineItemsRow();

            if (xmlInvoiceLineItems.Value == null)
            {
                var xmlFieldTableIteamInvoiceLineItems = new XElement("FieldTable", new XAttribute("name", "LineItems"));

                parentNode.Add(xmlFieldTableIteamInvoiceLineItems);
            }
            else
            {
                var counter = 0;
                foreach (var row in xmlInvoiceLineItems.Value.Rows)
                {
                    //<FieldTable name="LineItems">	
                    //  <Entry>		
                    //    <EntryIndex>0</EntryIndex>    
                    //    <Position_PO_Number contents = "4500072298/" />	
                    //  </Entry>
                    //</FieldTable>

                    var xmlFieldTableIteamInvoiceLineItems = new XElement("FieldTable", new XAttribute("name", "LineItems"));

                    var xmlEntry = new XElement("Entry");
                    xmlEntry.Add(new XElement("EntryIndex", counter));
                    // A row without a Bestellnummer cell is exported with the order number "0".
                    xmlEntry.Add(new XElement("Position_PO_Number", new XAttribute("contents", LineItemValue(row, "Bestellnummer"))));

                    xmlFieldTableIteamInvoiceLineItems.Add(xmlEntry);

                    parentNode.Add(xmlFieldTableIteamInvoiceLineItems);
                    counter++;
                }
            }
        }

        private KeyValuePair<int, LineItemDataTable> GetInvoiceLineItemsRow()
        {
            // FirstOrDefault returns a default pair when no table matches, so callers check Value
            // for null rather than the pair itself.
            return _document.LineItemData.FirstOrDefault(x => x.Value.TableName == "Invoice Line Items");
        }

        /// <summary>
        /// Returns the display text of the first cell with that column name, or "0" when the row
        /// has no such cell.
        /// </summary>
        private static string LineItemValue(LineItemDataRow lineItemDataRow, string name)
        {
            var value = lineItemDataRow.LinkedDataCells.FirstOrDefault(x => x.ColumnName == name);
            if (value != null)
                return value.Text;
            return "0";
        }

        private static decimal LineItemValueGetDecimal(LineItemDataRow lineItemDataRow, string name)
        {
            LineItemDataCell value = lineItemDataRow.LinkedDataCells.FirstOrDefault(x => x.ColumnName == name);
            if (value != null)
            {
                // Parses the cell's internal value, using 0 as the fallback; a missing cell also
                // yields 0.
                return GenericParser.InternalValueParser<decimal>(value.InternalValue, 0.0M);
            }

            return 0.0M;
        }


        /// <summary>
        /// Returns "" when no field is found; errors are logged, and rethrown only when isMandatory
        /// is true, so optional reads turn failures into empty values.
        /// </summary>
        private string ReadAndFormatValue<T>(string internalNameOfField, bool isMandatory = true, string format = null, IFormatProvider formatProvider = null, string fieldname = null, bool replaceComma = false)
        {
            string value = "";
            try
            {
                DocumentField field = _document.GetFieldByInternalName(internalNameOfField);

                // When a display field name is given, a result with that name replaces the
                // internal-name lookup, but only if its validity state is Valid.
                if (fieldname != null)
                {
                    var fieldByName = _document.GetResultByFieldName(fieldname);
                    if (fieldByName != null && fieldByName.Validity != null && fieldByName.Validity.State == ValidityState.Valid)
                    {
                        field = fieldByName;
                    }
                }

                // With a fieldname, the field is used even when its InternalValue is null;
                // otherwise a null internal value leaves the result empty.
                if (field != null && (field.InternalValue != null || fieldname != null))
                {
                    // Reading OrderNo has a side effect: it sets _absender2 from the row data's
                    // Absender2 key, and AddSuppliersInformation depends on this.
                    if (field.InternalNameOfField != null && field.InternalNameOfField.Equals("OrderNo"))
                    {
                        var rowData = (IValueRow)field.InternalValue;
                        if (rowData != null && rowData.RowData.Count > 0)
                        {
                            foreach (var row in rowData.RowData)
                            {
                                if (row.Key.Equals("Absender2"))
                                {
                                    _absender2 = row.Value.ToString();
                                }
                            }
                        }
                        else
                        {
                            // When OrderNo carries no row data, the supplier id is taken from the
                            // Bestellnummer cell of the first invoice line item, using its first
                            // Absender2 entry.
                            var invoiceLineItemTable = GetInvoiceLineItemsRow();
                            var firstRow = invoiceLineItemTable.Value?.Rows.FirstOrDefault();
                            var firstPoNumbderField = (IValueRow)firstRow?.LinkedDataCells.FirstOrDefault(x => x.ColumnName == "Bestellnummer")?.InternalValue;

                            if (firstPoNumbderField != null)
                            {
                                foreach (var data in firstPoNumbderField.RowData.Where(data => data.Key.Equals("Absender2")))
                                {
                                    _absender2 = data.Value.ToString();
                                    break;
                                }
                            }
                        }
                    }

                    // Every call in this class uses string, so the date and decimal branches take
                    // effect only with other type arguments.
                    Type type = typeof(T);

                    if (type == typeof(string))
                    {
                        // String values use the displayed Text, not the internal value.
                        value = replaceComma ? field.Text.Replace(",", ".") : field.Text;
                    }
                    else if (type == typeof(System.DateTime))
                    {
                        var dateTimeValue = field.InternalValue as System.DateTime?;
                        if (dateTimeValue.HasValue)
                            value = dateTimeValue.Value.ToString(format);
                    }
                    else if (type == typeof(decimal))
                    {
                        var decimalValue = field.InternalValue as decimal?;
                        if (decimalValue.HasValue)
                        {
                            // Format and provider are applied together, singly, or not at all,
                            // depending on which are given.
                            if (format != null && formatProvider != null)
                            {
                                value = decimalValue.Value.ToString(format, formatProvider);
                            }
                            else if (format != null)
                            {
                                value = decimalValue.Value.ToString(format);
                            }
                            else if (formatProvider != null)
                            {
                                value = decimalValue.Value.ToString(formatProvider);
                            }
                            else
                            {
                                value = decimalValue.Value.ToString() ?? "";
                            }
                        }
                            
                    }
                    else
                    {
                        // Any other type argument ends in the catch below, and is rethrown only
                        // for mandatory reads.
                        throw new NotSupportedException(type.ToString());
                    }

                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                WriteLog(exc.ToString(), "Error");
                if (isMandatory)
                {
                    throw;
                }
            }
            return value;
        }

        /// <summary>
        /// The client service's external number is preferred; when it is empty or the service
        /// cannot be resolved, the ExternalClientNumber field's text is used, which can be null.
        /// </summary>
        private string GetClientExternalNumber()
        {
            string externalClientNumber = "";
            try
            {
                var clientService = Kernel.Instance.TryGet<IClientService>();
                if (clientService != null)
                {
                    _client = clientService.Get(_document.Header.ClientId);
                    if (_client != null)
                        externalClientNumber = _client.ExternalNumber;
                }

                if (string.IsNullOrWhiteSpace(externalClientNumber))
                {
                    var field = _document.GetResultByInternalName("ExternalClientNumber");
                    externalClientNumber = field?.Text;
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return externalClientNumber;
        }

        /// <summary>
        /// Entries are written only once an archive id is known, keyed by it and the barcode.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Oracle XML Export");
            }
        }
    }

    /// <summary>
    /// Registers the class as a pre-export step under the name Oracle Export.
    /// </summary>
    [Programmability("Oracle Export", 999999)]
    public class PreExportFileProcessing : IPreExportFileProcessing
    {
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        private string _archiveId;
        private string _barcode;
        /// <summary>
        /// Uses OracleXmlExport as the logger type, so its output shares that logger's name.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(OracleXmlExport));
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // Stays false unless Export completes, so on any failure the caller's normal export is
            // not told to skip.
            skipNormalExport = false;
            try
            {
                var orecal = new OracleXmlExport();

                var doc = documentContainer as DocumentContainer;
                // The archive id and barcode are read here as well so that WriteLog in the catch
                // can record a failing document.
                _archiveId = doc.Header.DocumentId.ToString() ?? "";
                _barcode = doc.GetTextOfFieldByInternalName("Barcode") ?? doc.Barcode;

                orecal.Export(directoryName, profile, doc);

                skipNormalExport = true;

                _log.Debug("Orcale exportiert");
            }
            catch (Exception e)
            {
                // The error is printed, logged per document and then rethrown, so the caller still
                // sees the failure.
                Console.WriteLine(e);
                WriteLog(e.Message);
                _log.Error("Orcale nicht exportiert");
                throw;
            }
        }

        protected void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Oracle XML Export");
            }
        }

    }


}
