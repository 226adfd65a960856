/*
 * Turns one captured delivery note into an advance-shipping-notification XML file. Export resolves
 * the client number, barcode and target folder, then builds a header from single document fields
 * and one item per distinct article from the line-item table. Export first stores the document,
 * barcode and archive id in fields, and every helper reads them, so no helper works before Export
 * has set them. Reads of optional fields fall back to empty text and log the error. A missing
 * barcode or client number, or a failure while saving, ends the export with an exception. Each
 * step of progress is also written to the document's log through the log service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.DeliveryNotesExport
{
    public class DeliveryNoteXmlExport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryNoteXmlExport));

        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Per-call state: each Export call overwrites these, so one instance handles one document
        /// at a time.
        /// </summary>
        private DocumentContainer _document;
        private string _barcode;
        private string _archiveId;
        private Client _client;

        public void Export(string directoryName, Profile profile, DocumentContainer documentContainer)
        {
            if (documentContainer == null)
                throw new ArgumentNullException(nameof(documentContainer));

            _document = documentContainer;

            if (_document == null)
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            if (_document.FieldCollection == null)
                throw new ArgumentException("document.FieldCollection is null");

            // Concatenating with an empty string turns a null id into "", which makes WriteLog
            // skip logging.
            _archiveId = _document.Header.DocumentId + "";
            // A recognised "Barcode" field wins; the container's own barcode is used only when
            // that lookup returns null.
            _barcode = _document.GetTextOfFieldByInternalName("Barcode") ?? _document.Barcode;

            // Resolved before the checks below because it also fills _client, and it never throws:
            // lookup errors only leave it empty.
            var clientExternalNumber = GetClientExternalNumber();

            // Both guards throw OperationCanceledException, so a document without barcode or
            // client produces no file at all.
            if (string.IsNullOrWhiteSpace(_barcode))
            {
                throw new OperationCanceledException("Barcode nicht befüllt!");
            }

            if (string.IsNullOrWhiteSpace(clientExternalNumber))
            {
                throw new OperationCanceledException("Mandant nicht befüllt!");
            }

            // Setting is looked up for this client first, then globally; an empty result falls
            // back to the folder the caller passed in.
            var exportPath = profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.DeliveryNoteXmlExport_Path , "", clientExternalNumber);

            if(string.IsNullOrWhiteSpace(exportPath))
            {
                exportPath = directoryName;
            }

            WriteLog($"Write for '{clientExternalNumber}' to '{exportPath}'", "Info");

            // Creates missing folders so that xml.Save below does not fail on a new client path.
            if (!Directory.Exists(exportPath)) Directory.CreateDirectory(exportPath);

            // Only on a machine that DebugTools.IsDeveloperPC reports as a developer PC is the
            // target folder handed to ExplorerController.
            if (DebugTools.IsDeveloperPC())
            {
                ExplorerController.OpenAndRememberExplorer(exportPath);
            }

            // Must run after _barcode is set, because the barcode is the fallback file name.
            var exportFile = GetExportFileName(exportPath);

            // Fixed production-site text, written unchanged into delivery_type for every document.
            var productionSite = "Example Logistik GmbH; Musterstraße 1; 12345 Musterstadt";

            XNamespace xsi = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");
            XNamespace xsd = XNamespace.Get("http://www.w3.org/2001/XMLSchema");
            
            // These only declare the xsi and xsd prefixes on the root; no element below uses them.
            var schemaInstance = new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName);
            var schemaDefinition = new XAttribute(XNamespace.Xmlns + "xsd", xsd.NamespaceName);

            var rootNode = new XElement("advance_shipping_notification", schemaInstance, schemaDefinition);
            
            var xml = new XDocument(rootNode);
            
            // Only today's date is kept; the time part is always written as midnight.
            rootNode.Add(AddElementWithAttribute("timestamp", DateTime.Now.ToString("yyyy-MM-dd") + "T00:00:00"));

            var asnHeaderElement = new XElement("asn_header"); 
            
            // Missing header fields yield empty elements rather than errors, since these reads are
            // not mandatory.
            asnHeaderElement.Add(AddElementByInternaleFieldName("delivery_order_number", "DeliveryNoteNumber"));
            asnHeaderElement.Add(AddElementByInternaleFieldName("production_plant_gln", "SenderNumber2"));
            asnHeaderElement.Add(AddElementByInternaleFieldName("egs_order_number", "OrderNo"));
            asnHeaderElement.Add(AddElementWithAttribute("delivery_type", productionSite));
            // Dates go through a separate helper that normalises them to the same
            // midnight-timestamp form as the timestamp element.
            asnHeaderElement.Add(AddElementByInternaleFieldNameForDates("delivery_moment", "ServiceDate"));
            asnHeaderElement.Add(AddElementByInternaleFieldNameForDates("delivery_date", "ServiceDateEnd"));

            rootNode.Add(asnHeaderElement);

            var asnTitleItemsNode = new XElement("asn_title_items");
            // The container element is added even when no line-item table exists, leaving it
            // empty.
            AddNewInvoiceLineItemEntryNode(asnTitleItemsNode);

            rootNode.Add(asnTitleItemsNode);

            // Save overwrites any file of the same name; IO errors propagate to the caller.
            xml.Save(exportFile);

            if(Environment.UserInteractive)
            {
                Console.WriteLine("Write XML to " + exportFile);
            }

            WriteLog("Write XML to " + exportFile, "Info");
        }

        /// <summary>
        /// Despite its name, this puts the value in the element's text, not in an attribute.
        /// </summary>
        private static XElement AddElementWithAttribute(string elementName, string value)
        {
            var element = new XElement(elementName, value);
            return element;
        }

        /// <summary>
        /// Text of the named field, or an empty element when the field is missing or unreadable.
        /// </summary>
        private XElement AddElementByInternaleFieldName(string elementName, string internaleFieldName, bool replaceComma = false)
        {
            var value = ReadAndFormatValue<string>(internaleFieldName, false, replaceComma: replaceComma);
            var element = new XElement(elementName, value);
            return element;
        }

        /// <summary>
        /// Always returns an element: when no date can be found or parsed, the element is empty and
        /// any error is logged.
        /// </summary>
        private XElement AddElementByInternaleFieldNameForDates(string elementName, string internaleFieldName, bool replaceComma = false)
        {
            try
            {
                // A DateTime stored in the field is used directly; only otherwise is the field's
                // text parsed.
                var documentField = _document.GetResult(internaleFieldName);
                var date = documentField?.InternalValue as DateTime?;

                if (date == null)
                {
                    var datestring = ReadAndFormatValue<string>(internaleFieldName, false, replaceComma: replaceComma);
                    if (string.IsNullOrEmpty(datestring)) return new XElement(elementName, string.Empty);

                    // Text is read with German culture, so day, month and year are expected in
                    // day.month.year order.
                    CultureInfo ci = new CultureInfo("de-DE");

                    date = DateTime.Parse(datestring, ci);
                }

                // Any time of day is dropped: the output is the date plus a fixed midnight time.
                var value = date.Value.ToString("yyyy-MM-dd") + "T00:00:00";

                var element = new XElement(elementName, value);
                return element;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return new XElement(elementName, string.Empty);
            }
        }

        /// <summary>
        /// Reads each row of the delivery note table into an item, merges rows with the same
        /// article number, and appends one asn_title_item per merged item.
        /// </summary>
        private void AddNewInvoiceLineItemEntryNode(XElement parentNode)
        {
            var lineItems = GetInvoiceLineItemsRow();

            // FirstOrDefault yields the default pair (key 0, null table) when no table matches, so
            // this returns without adding items.
            if (lineItems.Equals(new KeyValuePair<int, LineItemDataTable>())) return;

            var culture = new CultureInfo("de-DE");
            // Allows signs, currency symbols and thousands separators, so quantity text such as
            // "1.234,00 €" parses in German format as 1234.
            var styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign
                         | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands
                         | NumberStyles.AllowCurrencySymbol;
            // 1-based row counter used as a fallback position number; it counts every row, not
            // only rows lacking a position.
            var cnt = 1;

            var deliveryNoteItems = new DeliveryNoteItems();
            foreach (var row in lineItems.Value.Rows)
            {
                var deliveryNoteItem = new DeliveryNoteItem();

                var positionNumber = LineItemValue(row, "PositionNumber");

                // "0" also means the cell is missing, because LineItemValue returns "0" then; the
                // third row without a position becomes "3".
                if (positionNumber.Equals("0"))
                {
                    positionNumber = cnt.ToString();
                }

                deliveryNoteItem.PositionNumber = positionNumber;
                deliveryNoteItem.ArticleNo = LineItemValue(row, "ArticleNo");
                deliveryNoteItem.Description = LineItemValue(row, "Description");
                deliveryNoteItem.Edition = LineItemValue(row, "PostingText");

                var qantity = LineItemValue(row, "Quantity");
                // On parse failure Quantity keeps its default 0.
                if (Decimal.TryParse(qantity, styles, culture, out var decQuantity))
                {
                    // Convert.ToInt32 rounds to the nearest integer with ties to even (2.5 gives
                    // 2, 3.5 gives 4) and throws OverflowException beyond the int range, which
                    // ends the export.
                    var intQuantity = Convert.ToInt32(decQuantity);
                    deliveryNoteItem.Quantity = intQuantity;
                }

                deliveryNoteItems.Add(deliveryNoteItem);
                cnt++;
            }

            // Groups in order of first appearance and keeps the first row's position, description
            // and edition; for example rows A×2, B×1, A×3 become A×5 (position 1) and B×1. Rows
            // without an article cell all share the key "0" and merge into one item.
            var deliveryNoteItemsSum = deliveryNoteItems
                .GroupBy(x => x.ArticleNo)
                .Select(dn =>
                    new DeliveryNoteItem
                    {
                        PositionNumber = dn.First().PositionNumber,
                        ArticleNo = dn.First().ArticleNo,
                        Description = dn.First().Description,
                        Edition = dn.First().Edition,
                        Quantity = dn.Sum(c => c.Quantity)
                    }
                ).ToList();

            foreach (var deliveryNoteItem in deliveryNoteItemsSum)
            {
                var lineItemEntryNode = new XElement("asn_title_item");

                var element = new XElement("item_number", deliveryNoteItem.PositionNumber);
                lineItemEntryNode.Add(element);

                element = new XElement("product_code", deliveryNoteItem.ArticleNo);
                lineItemEntryNode.Add(element);

                element = new XElement("product_name", deliveryNoteItem.Description);
                lineItemEntryNode.Add(element);

                // Written as the summed whole-unit quantity of the group.
                element = new XElement("delivery_quantity", deliveryNoteItem.Quantity);
                lineItemEntryNode.Add(element);

                element = new XElement("product_edition", deliveryNoteItem.Edition);
                lineItemEntryNode.Add(element);

                parentNode.Add(lineItemEntryNode);
            }
        }

        private KeyValuePair<int, LineItemDataTable> GetInvoiceLineItemsRow()
        {
            // The table is found by its exact name; if several match, the first wins.
            var lineItems =
                _document.LineItemData.FirstOrDefault(x => x.Value.TableName == "Delivery note Line Items");

            return lineItems;
        }


        /// <summary>
        /// Text of the row's cell linked to the named field, or "0" when the row has no such cell.
        /// </summary>
        private static string LineItemValue(LineItemDataRow lineItemDataRow, string name)
        {
            var valueCell =
                lineItemDataRow.LinkedDataCells.FirstOrDefault(x => x.InternalNameOfField == name);

            return valueCell != null ? valueCell.Text : "0";
        }


        /// <summary>
        /// Builds "&lt;name&gt;_&lt;current time&gt;.xml", using the SapFilename field or, when
        /// that is empty, the barcode.
        /// </summary>
        private string GetExportFileName(string exportDirectory)
        {
            // Mandatory read: an exception while looking up this field propagates out of Export
            // instead of falling back to the barcode.
            var filename = ReadAndFormatValue<string>("SapFilename", true);
            var postfix = DateTime.Now.ToString("yyyMMdd_hhmmss");

            if (string.IsNullOrEmpty(filename))
            {
                return Path.Combine(exportDirectory, _barcode + "_" + postfix + ".xml");
            }

            return Path.Combine(exportDirectory, filename + "_" + postfix + ".xml");
        }

        /// <summary>
        /// Returns the field value as text, shaped by T: string uses the recognised text, while
        /// DateTime and Decimal format the stored value with the optional format and provider.
        /// Missing fields or null values yield "". Errors are logged and rethrown only when
        /// isMandatory is true.
        /// </summary>
        private string ReadAndFormatValue<T>(string internalNameOfField, bool isMandatory = true,
            string format = null, IFormatProvider formatProvider = null, string fieldname = null, bool replaceComma = false)
        {
            string formattedValue = "";

            try
            {
                var field = _document.GetResultByInternalName(internalNameOfField);

                // Fields with a null internal value return "" even when they have text.
                if (field != null && field.InternalValue != null)
                {
                    var type = typeof(T);

                    if (type == typeof(string))
                    {
                        formattedValue = field.Text;
                    }
                    else if (type == typeof(DateTime))
                    {
                        var value = field.InternalValue as DateTime?;
                        // A value of another type than DateTime leaves the result empty rather
                        // than failing.
                        if (value != null) formattedValue = value.Value.ToString(format);
                    }
                    else if (type == typeof(Decimal))
                    {
                        var value = field.InternalValue as Decimal?;
                        if (value != null)
                        {
                            if (format != null && formatProvider != null)
                            {
                                formattedValue = value.Value.ToString(format, formatProvider);
                            }
                            else if (format != null) formattedValue = value.Value.ToString(format);
                            else if (formatProvider != null)
                            {
                                formattedValue = value.Value.ToString(formatProvider);
                            }
                            else
                            {
                                formattedValue = value.Value.ToString();
                            }
                        }
                    }
                    else
                    {
                        // Any other T is rejected; this exception is caught below like any lookup
                        // error, so with isMandatory false it becomes "".
                        throw new NotSupportedException(type.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);

                if (isMandatory)
                {
                    throw;
                }
            }

            return formattedValue;
        }

        /// <summary>
        /// Prefers the external number of the client registered for the document; when the service
        /// is absent or the number is blank, the "ExternalClientNumber" field text is used. Any
        /// exception is logged and returns whatever was found so far, possibly "".
        /// </summary>
        private string GetClientExternalNumber()
        {
            var result = "";

            try
            {
                // TryGet returns null when no client service is bound, which leads straight to the
                // field fallback.
                var clientService = IoC_Kernel.Kernel.Instance.TryGet<IClientService>();
                if(clientService != null)
                {
                    _client = clientService.Get(_document.Header.ClientId);
                    // If Get returns no client, this line throws; the catch then returns ""
                    // without trying the field fallback.
                    result = _client.ExternalNumber;
                }

                if (string.IsNullOrWhiteSpace(result))
                {
                    var documentField = _document.GetResultByInternalName("ExternalClientNumber");
                    result = documentField?.Text;
                }
            }

            catch (Exception e)
            {
                _log.Error(e);
            }

            return result;
        }

        /// <summary>
        /// Writes to the document's log only when an archive id exists, tagging entries with
        /// barcode, user and the export name.
        /// </summary>
        protected void WriteLog(string message, string logtype = "Info")
        {
            if(!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Delivery Note XML Export");
            }
        }
    }
}
