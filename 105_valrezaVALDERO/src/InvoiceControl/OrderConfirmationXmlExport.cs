/*
 * Builds the XML export for order confirmations from a recognized document container.
 * WriteXDocument creates one top-level element per mapping whose parent is ROOT. It fills that
 * element with header values from recognized fields and resolved virtual nodes, then adds a bank
 * element and the configured append elements. After that it adds one element per mapped cell of
 * every "Invoice Line Items" table. An order number is searched across confirmation and accounting
 * tables only when the first SupplierOrderNumber cell is met, and that one result is reused for
 * all later cells. The shared state is the document container, the profile and
 * ValrezaValderoMappings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ImportExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Sepa;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.VALDERO.InvoiceControl
{
    [Programmability("VALDERO Standard XML Export - VALDERO Direct Order confirmation Control", 999999)]
    public class OrderConfirmationXmlExport : VALDEROExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// One logger serves every instance. Errors in mapping, bank and append steps are logged
        /// here and swallowed, so the export goes on without the failing part.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (OrderConfirmationXmlExport));
        /// <summary>
        /// A new one-element array is built on each call, so callers may change it without
        /// affecting later calls.
        /// </summary>
        protected override string[] ExportLimitedToDoctypes()
        {            
            var doctype = new[] { "Auftragsbestätigung" };

            return doctype;
        }
        /// <summary>
        /// With exactly one node it is added as is. Otherwise, including an empty list, only nodes
        /// named UnitPriceNetBeforeDiscount are copied, each as a new ItemUnitPrice element with
        /// the same value. An empty list therefore adds nothing.
        /// </summary>
        private void AddUnitPriceNode(XElement currentPosNode, List<XElement> unitPriceNode)
        {
            if (unitPriceNode.Count == 1)
            {
                currentPosNode.Add(unitPriceNode.FirstOrDefault());                
            }
            else
            {
                var unitPriceNetBeforeDiscountNodes = unitPriceNode.Where(ele => ele.Name == "UnitPriceNetBeforeDiscount").Select(ele => new XElement("ItemUnitPrice"){Value = ele.Value});

                foreach (var priceNode in unitPriceNetBeforeDiscountNodes)
                {
                    currentPosNode.Add(priceNode);
                }
            }
        }

        /// <summary>
        /// Only the first PositionNumber cell with non-null text decides the result. Later cells
        /// are never checked, even when that text does not parse.
        /// </summary>
        private int FindPosNr(LineItemDataRow row, int lineItemPosition)
        {
            foreach (var cell in row)
            {
                switch (cell.InternalNameOfField)
                {
                    case "PositionNumber":

                        if (cell.Text == null)
                        {
                            // This continue belongs to the foreach, so it moves on to the next
                            // cell rather than leaving the switch.
                            continue;
                        }

                        decimal posNrDec;
                        
                        // TryParse uses the current culture. When it fails, posNrDec stays 0 and 0
                        // is returned at once.
                        decimal.TryParse(cell.Text, out posNrDec);

                        // ToInt32 truncates toward zero, so "12.7" gives 12. A value outside the
                        // int range throws OverflowException.
                        return decimal.ToInt32(posNrDec);

                    default:
                        break;
                }
            }

            // A row without a usable PositionNumber cell yields 0, the same as text that does not
            // parse.
            return 0;
        }

        /// <summary>
        /// Blank or whitespace values add nothing. Otherwise one append element is added with
        /// DataKey set to the mapping's node name and DataValue set to the value.
        /// </summary>
        private static void IfNotEmptyAddPDAppendNode(string value, CustomValrezaValderoMapping customMapping, XElement parentNode)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            var node = new XElement(ValderoConstants.PDAPPEND_ELEMENTNAME);
            var dataKey = new XElement("DataKey");
            dataKey.Value = customMapping.ValrezaValderoMapping.ValderoNode;
            node.Add(dataKey);
            var dataValue = new XElement("DataValue");
            dataValue.Value = value;
            node.Add(dataValue);
            parentNode.Add(node);
        }

        /// <summary>
        /// Same shape as the header variant, but it uses the item-append element name, so the
        /// result goes below a position element.
        /// </summary>
        private static void IfNotEmptyAddPDItemAppendNode(string value, CustomValrezaValderoMapping customMapping, XElement parentNode)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            var node = new XElement(ValderoConstants.PDITEMAPPEND_ELEMENTNAME);
            var dataKey = new XElement("DataKey");
            dataKey.Value = customMapping.ValrezaValderoMapping.ValderoNode;
            node.Add(dataKey);
            var dataValue = new XElement("DataValue");
            dataValue.Value = value;
            node.Add(dataValue);
            parentNode.Add(node);
        }

        /// <summary>
        /// Each config entry reads as destination=source:format. For example,
        /// "OrderRef=OrderNumber:yyyy" gives destination OrderRef, source OrderNumber and format
        /// yyyy. Entries without '=' are skipped, and an entry that throws is logged and dropped
        /// without stopping the rest.
        /// </summary>
        private static List<CustomValrezaValderoMapping> GetCustomValrezaValderoMappings(Profile profile, string profileConfigKey, string clientExternalNumber)
        {
            var pgAppendPGHeadConfigs = profile.GetCustomSettingValuesForClientOrGlobal(profileConfigKey, clientExternalNumber);
            var customMappings = new List<CustomValrezaValderoMapping>();

            foreach (var configValue in pgAppendPGHeadConfigs)
            {
                try
                {
                    if (configValue.Contains("="))
                    {
                        // Only the first two '=' parts are used, so anything after a second '=' is
                        // ignored.
                        var split = configValue.Split('=');
                        var destination = split[0];
                        var source = split[1].Split(':')[0];
                        // A source of "a:b:c" uses only b as the format. With no ':' the format is
                        // empty.
                        var formatValue = split[1].Split(':').Length > 1 ? split[1].Split(':')[1] : string.Empty;

                        var mapping = new CustomValrezaValderoMapping
                        {
                            ValrezaValderoMapping = new ValrezaValderoMapping(source, destination),
                            CSVImportExportField = new CSVImportExportField()
                            {
                                Format = formatValue,
                                SourceFieldname = source,
                                DestinationFieldname = destination,
                                TableName = "Invoice Line Items"
                            }
                        };

                        // A source wrapped in double quotes is a literal. For example, "\"X\""
                        // sets the default value X.
                        if (source.StartsWith(@"""") && source.EndsWith(@""""))
                        {
                            mapping.CSVImportExportField.DefaultValue = source.Trim('"');
                        }

                        // Date is checked before amount, and any other source is typed as string.
                        if (InternalNameFieldMapper.IsDate(source))
                        {
                            mapping.CSVImportExportField.FieldType = typeof (DateTime);
                        }
                        else if (InternalNameFieldMapper.IsAmount(source))
                        {
                            mapping.CSVImportExportField.FieldType = typeof (decimal);
                        }
                        else
                        {
                            mapping.CSVImportExportField.FieldType = typeof (string);
                        }
                        mapping.CSVImportExportField.TryFieldAfterTable = true;

                        customMappings.Add(mapping);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return customMappings;
        }
        
        private void WritePDAPPENDNode(Profile profile, string clientExternalNumber, XElement pdHeadNode, DocumentContainer documentContainer, DataTableForCsvImportExportCreator dataTableForCsvImportExportCreator)
        {
            try
            {
                // The mappings come from the header append config key for this client, or from the
                // global setting.
                var customAppendToPGHeadMappings = GetCustomValrezaValderoMappings(profile, ProfileCustomSettingConstants.VALDERO_XML_EXPORT_PGAPPEND_PGCHEAD_CONFIG, clientExternalNumber);

                foreach (var customMapping in customAppendToPGHeadMappings)
                {
                    try
                    {
                        // The last argument is passed as null. A null result becomes "", which the
                        // helper then skips.
                        var value = dataTableForCsvImportExportCreator.GetCellOrFieldValue(customMapping.CSVImportExportField, 
                            documentContainer,
                            profile, 
                            null)?.ToString() ?? "";

                        IfNotEmptyAddPDAppendNode(value, customMapping, pdHeadNode);
                    }
                    catch (Exception ex)
                    {
                        // This inner catch keeps one failing mapping from stopping the others. The
                        // outer catch covers failures while loading the mappings.
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private void WriteNodeForPDBANK(XElement invoiceRootNode)
        {
            try
            {
                // The field may hold several IBANs separated by commas.
                var ibanField = _documentContainer.GetResultByInternalName("SenderBankDataFoundOnDocument");

                if (ibanField == null)
                {
                    return;
                }

                var ibanValue = ibanField.Text;

                if (string.IsNullOrWhiteSpace(ibanValue))
                {
                    return;
                }

                var bankNode = new XElement(ValderoConstants.BANK_ELEMENTNAME);

                // Empty parts are removed, but parts are not trimmed, so a space after a comma
                // stays at the start of the next value passed to IsMatch.
                var splits = ibanValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var split in splits)
                {
                    var sender = new Learning.Core.Services.SupplierFinder.IbanValidator();

                    // Entries the validator rejects are dropped silently.
                    if (!sender.IsMatch(split))
                    {
                        continue;
                    }

                    var ibanElement = new XElement("IBAN");
                    ibanElement.Value = split;

                    bankNode.Add(ibanElement);
                }

                // The bank element is written only when at least one entry passed validation.
                if (bankNode.HasElements)
                {
                    invoiceRootNode.Add(bankNode);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        
        private string ResolveVirtualNodeValues(ValrezaValderoMapping valrezaValderoMapping)
        {
            // Matching ignores case. For example, "receiptDate" becomes RECEIPTDATE and yields the
            // creation date.
            var node = valrezaValderoMapping.ValderoNode.ToUpper();

            switch (node)
            {
                case "DOCTYPE":

                    return "OrderConfirmation";

                case "POPURCHORG": //Required but we don't know the value yet.
                    return "";

                case "POPURCHGROUP": //Required but we don't know the value yet.
                    return "";

                case "DATE":

                    // In "dd.MM.yyyy" the dots are literal. In "HH:mm:ss" each ':' is replaced by
                    // the current culture's time separator.
                    return GetCreationTime().ToString("dd.MM.yyyy");

                case "TIME":

                    return GetCreationTime().ToString("HH:mm:ss");

                case "RECEIPTDATE":
                    return GetCreationTime().ToString("dd.MM.yyyy");

                case "CHANGE_TIME":

                    return GetCreationTime().ToString("HH:mm:ss");

                case "CHANGE_DATE":

                    return GetCreationTime().ToString("dd.MM.yyyy");
            }

            // Unknown names return null, which the caller writes as an empty element.
            _log.WarnFormat("No implementation for Nodename: {0}", node);

            return null;
        }

        protected override List<ValrezaValderoMapping> InitFieldMappings(Profile profile, string clientExternalNumber)
        {
            return new ValrezaValderoConfirmationMappingFactory().InitFieldMappings(profile, clientExternalNumber);
        }

        protected override XDocument WriteXDocument()
        {
            var clientExternalNumber = GetClientExternalNumber(this._documentContainer);

            // The declaration is set before any element is added.
            XDocument doc = new XDocument();
            doc.SetVALDERODeclaration();

            // An XDocument holds only one root element, so a second ROOT-parented mapping would
            // make doc.Add throw.
            foreach (var item in ValrezaValderoMappings.Where(x => x.ValderoParentNode.Equals("ROOT")))
            {
                _log.DebugFormat("Create Stamm Header Node: {0}", item.ValderoNode);
                var csh = new XElement(item.ValderoNode);
                doc.Add(csh);

                WritePD_Nodes(csh, true);

                //Node Mapping nach in der KAPP_VALDEROMapping beschriebenen Node Parameter 
                foreach (var headerMapping in ValrezaValderoMappings.Where(x => !x.IsVirtual))
                {
                    _log.DebugFormat("Create Stamm Header Node: {0}", headerMapping.ValderoNode);

                    // A mapping whose field was not recognized adds no element at all, unlike
                    // virtual nodes.
                    var btmNode = _documentContainer.GetResultByInternalName(headerMapping.ValrezaField);
                    if (btmNode != null)
                    {
                        csh.Add(new XElement(headerMapping.ValderoNode) { Value = btmNode.Text });
                    }
                }

                // Virtual nodes are always written, as empty elements when no value resolves.
                var vnodeMappings = ValrezaValderoMappings.Where(x => x.IsVirtual);

                foreach (var valrezaValderoMapping in vnodeMappings)
                {
                    var virtualNodeValue = ResolveVirtualNodeValues(valrezaValderoMapping); //Resolve the Value of the Virtual Node
                    csh.Add(new XElement(valrezaValderoMapping.ValderoNode) {Value = virtualNodeValue ?? string.Empty});
                }

                // The bank and append elements follow the header fields and come before the
                // position elements, which sets their order in the output.
                WriteNodeForPDBANK(csh);
                WritePDAPPENDNode(_profile, clientExternalNumber, csh, _documentContainer, new DataTableForCsvImportExportCreator());
                
                // Search for Purchase Order Table and order based on recognition source.
                Lazy<string> orderNrOnDocument = new Lazy<string>(() =>
                {
                    // Confirmation tables are sorted by ascending row count.
                    var tables = _documentContainer.LineItemData.Values.Where(x => string.Equals("Order Confirmation Line Items", x.TableName)).OrderBy(x => x.Rows.Count);
                    var manualTable = _documentContainer.LineItemData.Values.Where(x => string.Equals("AccountingTable", x.TableName));

                    var manRes = manualTable.ToList();
                    var tableRes = tables.ToList();

                    // Accounting tables go first. OrderBy below is stable, so among equal
                    // priorities the accounting tables stay ahead and smaller confirmation tables
                    // precede larger ones.
                    var results = new List<LineItemDataTable>();
                    results.AddRange(manRes);
                    results.AddRange(tableRes);
                    string[] orderedRecognitionSourcesByPriority = RecognitionSourceExtension.GetDefaultOrderedRecognitionSource();
                    foreach (var lineItem in results.OrderBy((x) => x.RecognitionSource.GetPrioIndex(orderedRecognitionSourcesByPriority)))
                    {
                        string orderNrfound = null;

                        // Try to find the order Nr
                        LineItemDataColumn desCol;

                        // The Description column only decides whether a table is searched. The
                        // search text is built from every cell of a row.
                        if (lineItem.TryGetColumnByInternalName("Description", out desCol))
                        {
                            var firstRowPos = lineItem.OrderBy(x => x.Page).ThenBy(x => x.FirstLine).FirstOrDefault();

                            // When the main column is not a table column, extra lines are trimmed
                            // against the earliest row and boundaries are recomputed before any
                            // text is read. Note that this changes the container's table.
                            if (!lineItem.MainColumn.IsTableColumn)
                            {
                                lineItem.RemoveAdditionalLinesFromCells(firstRowPos);
                                lineItem.UpdateLineItemsWithColumnPositionsAndBoundaries();
                            }

                            foreach (LineItemDataRow row in lineItem)
                            {
                                // Nested rows are flattened, so sub-rows are searched in the order
                                // GetFlatList returns them.
                                var subRows = new List<LineItemDataRow>(row.GetFlatList());

                                foreach (LineItemDataRow subRow in subRows)
                                {

                                    // Joins the cells' text into the string searched for an
                                    // order number.
                                    var refInfo = string.Join(" ", subRow.Select(c => c.Text));

                                    // The first sub-row with any match wins, and its first match
                                    // is returned at once, ending the whole search.
                                    var matches = refInfo.ExtractOrderNoFromString();

                                    if (matches.Any())
                                    {
                                        orderNrfound = matches.FirstOrDefault();

                                        return orderNrfound;
                                    }
                                }
                            }
                        }
                    }

                    // Null leads to no OrderNo element being written.
                    return null;
                });

                // For every row on the invoice table.
                foreach (var rowItem in _documentContainer.LineItemData.Values.Where(x => string.Equals("Invoice Line Items", x.TableName)).OrderBy(x => x.Rows.Count))
                {
                    // The earliest row by page, then line, is the reference row for trimming and
                    // for the item append step.
                    var firstRow = rowItem.OrderBy(x => x.Page).ThenBy(x => x.FirstLine).FirstOrDefault();

                    // An invoice table without rows is skipped, and later tables are still
                    // processed.
                    if (firstRow == null)
                    {
                        continue;
                    }
                    // This applies the same trimming as in the order number search, here to the
                    // invoice table before its cells are read.
                    if (!rowItem.MainColumn.IsTableColumn)
                    {
                        rowItem.RemoveAdditionalLinesFromCells(firstRow);
                        rowItem.UpdateLineItemsWithColumnPositionsAndBoundaries();
                    }

                    foreach (LineItemDataRow row in rowItem)
                    {
                        // Write invoice items nodes
                        foreach (var cell in row)
                        {
                            // Only the first mapping for the column names the element, and cells
                            // without a mapping produce nothing. A row with three mapped cells
                            // therefore yields three sibling elements.
                            var btmNode = ValrezaValderoMappings.FirstOrDefault(x => x.ValrezaField.Equals(cell.ParentColumn.InternalNameOfField));
                            
                            if (btmNode == null)
                                continue;                            

                            var currentPosNode = new XElement(btmNode.ValderoNode);

                            //Add Unit
                            if (string.Equals("Quantity", cell.InternalNameOfField))
                            {
                                LineItemDataColumn unitCol;

                                // The return value is ignored, and unitCol is checked for null
                                // instead.
                                row.TryGetColumnByInternalName("Unit", out unitCol);


                                if (unitCol != null)
                                {
                                    var unitCell = row.GetCellByColumn(unitCol);

                                    // ItemUnit is added only under the Quantity cell's element,
                                    // and only when the row's Unit cell has text.
                                    if (unitCell != null && !string.IsNullOrEmpty(unitCell.Text))
                                    {
                                        _log.DebugFormat("Write Stamm node:{0}; Value: {1}", "ItemUnit", unitCell.Text);
                                        currentPosNode.Add(new XElement("ItemUnit") { Value = unitCell.Text });
                                    }
                                }
                            }

                            //Add Order Number from OCR or Document Guessing or Manual Indexing.

                            if (string.Equals("SupplierOrderNumber", cell.InternalNameOfField))
                            {
                                // The order number comes from the document-wide search, not from
                                // this cell's text. The cell's own text is added by the mapping
                                // loop below.
                                var orderNumber = orderNrOnDocument.Value;

                                if (!string.IsNullOrEmpty(orderNumber))
                                {
                                    _log.DebugFormat("Write Stamm(own) node:{0}; Value: {1}", "OrderNo", orderNumber);
                                    currentPosNode.Add(new XElement("OrderNo") { Value = orderNumber });
                                }
                            }

                            // Every mapping on this column adds one child. For the named cell
                            // kinds the child name is fixed, so two mappings on Description give
                            // two ItemDescription children.
                            var docFieldmappings = ValrezaValderoMappings.Where(x => cell.ParentColumn.InternalNameOfField.Equals(x.ValrezaField));

                            foreach (var fieldmapping in docFieldmappings)
                            {
                                //Add other elements mapped in the ApplicationOptions

                                var btmSubNode = cell;

                                if (btmSubNode != null)
                                {
                                    var value = btmSubNode.Text ?? string.Empty;
                                    Enum.TryParse(cell.InternalNameOfField, out LineItemCell regintype);
                                    switch (regintype)
                                    {
                                        case LineItemCell.Description:
                                            currentPosNode.Add(new XElement("ItemDescription") { Value = value });
                                            // This continue moves to the next mapping in the
                                            // foreach.
                                            continue;
                                        case LineItemCell.TotalAmount:
                                            currentPosNode.Add(new XElement("ItemNetValue") { Value = value });
                                            continue;
                                        case LineItemCell.TaxAmount:
                                            currentPosNode.Add(new XElement("ItemTaxValue") { Value = value });
                                            continue;
                                        case LineItemCell.TaxPercentage:
                                            currentPosNode.Add(new XElement("ItemTaxRate") { Value = value });
                                            continue;
                                        case LineItemCell.CatalogNr:
                                            currentPosNode.Add(new XElement("ItemSupplierCatalogueNumber") { Value = value });
                                            continue;
                                        case LineItemCell.UnitPriceBeforeDiscount:
                                            currentPosNode.Add(new XElement("ItemUnitPrice") { Value = value });
                                            continue;
                                        default:
                                            // Cell kinds not listed above use the mapping's own
                                            // node name.
                                            currentPosNode.Add(new XElement(fieldmapping.ValderoNode) { Value = value });
                                            continue;
                                    }
                                }
                            }

                            // This runs once per cell element, after its value children, so
                            // anything it adds to currentPosNode comes after them.
                            WritePDITEMAPPENDNode(_profile, clientExternalNumber, rowItem, row, firstRow, currentPosNode);

                            _log.DebugFormat("Add Stamm Position Node: {0} ", currentPosNode.Value);
                            // Position elements go directly under the root element, not grouped by
                            // row or table.
                            csh.Add(currentPosNode);
                        }
                    }
                }
            }

            // Without any ROOT mapping, the document holds only its declaration.
            return doc;
        }
        
    }
}
