/*
 * Builds the Direct Invoice Control XML for invoice-type documents and hands it to the export base
 * through WriteXDocument. WriteXDocument names the root after the mapping whose parent is ROOT and
 * adds the control blocks. It then assembles RGHEAD from mapped head fields, RGVAT, the RGBANK
 * IBAN list, FData side information and RGAPPEND entries, and finally adds one RGPOS per line-item
 * row. WriteMappedNode builds every mapped block and receives a lookup that turns an internal
 * field name into text, so the head reads document results and positions read row cells. Profile
 * entries in node=field form are parsed by GetCustomValrezaValderoMappings and add extra FData
 * children and RGAPPEND pairs.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.Sepa;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using valreza.ImportExport.DocumentContainerExport.StandardExport;

namespace valreza.VALDERO.InvoiceControl
{
    [Programmability("VALDERO Standard XML Export - VALDERO Direct Invoice Control 2.5", 999999)]
    public class InvoiceXmlExport_2_5 : VALDEROExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(InvoiceXmlExport_2_5));
        /// <summary>
        /// The export base receives these four document type names as the only types this export
        /// accepts; they are returned exactly as written.
        /// </summary>
        protected override string[] ExportLimitedToDoctypes()
        {
            string[] allowedDoctypes = new[] { "Rechnung", "Schlussrechnung", "Teilrechnung", "Gutschrift" };
            return allowedDoctypes;
        }

        /// <summary>
        /// Adds one RGAPPEND key/value pair under parentNode. DataKey carries the mapping's node
        /// name and DataValue the resolved value. A null, empty or whitespace-only value adds
        /// nothing, so an unset field leaves no empty pair behind.
        /// </summary>
        private static void IfNotEmptyAddRGAppendNode(string value, CustomValrezaValderoMapping customMapping, XElement parentNode)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                var rginvoicepostappend = new XElement(ValderoConstants.RGAPPEND_ELEMENTNAME);
                XElement dataKey = new XElement("DataKey");
                dataKey.Value = customMapping.ValrezaValderoMapping.ValderoNode;
                rginvoicepostappend.Add(dataKey);
                XElement dataValue = new XElement("DataValue");
                dataValue.Value = value;
                rginvoicepostappend.Add(dataValue);
                parentNode.Add(rginvoicepostappend);
            }
        }


        /// <summary>
        /// Same shape as the head variant, but it uses the item-level append element name to attach
        /// a key/value pair to a position node; blank values are dropped the same way.
        /// </summary>
        private static void IfNotEmptyAddRGItemAppendNode(string value, CustomValrezaValderoMapping customMapping, XElement parentNode)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                var rginvoiceitempostappend = new XElement(ValderoConstants.RGITEMAPPEND_ELEMENTNAME);
                XElement dataKey = new XElement("DataKey");
                dataKey.Value = customMapping.ValrezaValderoMapping.ValderoNode;
                rginvoiceitempostappend.Add(dataKey);
                XElement dataValue = new XElement("DataValue");
                dataValue.Value = value;
                rginvoiceitempostappend.Add(dataValue);
                parentNode.Add(rginvoiceitempostappend);
            }
        }


        /// <summary>
        /// Parses profile entries of the form node=field or node=field:format into mappings for the
        /// CSV cell resolver. For example, InvNetAmount=NetTotal:N2 gives node InvNetAmount, source
        /// field NetTotal and format N2. Entries without '=' are skipped, and any text after a
        /// second '=' is ignored. An exception in one entry is logged and costs only that entry.
        /// </summary>
        private static List<CustomValrezaValderoMapping> GetCustomValrezaValderoMappings(Profile profile, string profileConfigKey, string clientExternalNumber)
        {
            var values = profile.GetCustomSettingValuesForClientOrGlobal(profileConfigKey, clientExternalNumber);
            var customMappings = new List<CustomValrezaValderoMapping>();
            foreach (string value in values)
            {
                try
                {
                    if (value.Contains("="))
                    {
                        string[] valueSplitted = value.Split('=');

                        string destination = valueSplitted[0];
                        var source = valueSplitted[1].Split(':');
                        var sourceWithoutFormat = source[0];
                        var format = source.Length > 1 ? source[1] : String.Empty;
                        var customMapping = new CustomValrezaValderoMapping();
                        customMapping.ValrezaValderoMapping = new ValrezaValderoMapping(sourceWithoutFormat, destination);
                        var csvField = new CSVImportExportField();
                        csvField.Format = format;
                        csvField.SourceFieldname = sourceWithoutFormat;
                        csvField.DestinationFieldname = destination;
                        // The table name is fixed for every entry, including entries whose values
                        // are later written under RGHEAD or FData rather than a position.
                        csvField.TableName = "Invoice Line Items";
                        // A source in double quotes is a literal: the quotes are trimmed and the
                        // text becomes the default value, while SourceFieldname keeps the quoted
                        // form. For example, "x" gives the default value x.
                        if (sourceWithoutFormat.StartsWith("\"") && sourceWithoutFormat.EndsWith("\""))
                        {
                            csvField.DefaultValue = sourceWithoutFormat.Trim('"');
                        }

                        // The field type depends on the source name: date fields become DateTime,
                        // amount fields decimal and anything else string. The type is passed to
                        // the resolver with the field.
                        if (InternalNameFieldMapper.IsDate(sourceWithoutFormat))
                        {
                            csvField.FieldType = typeof(DateTime);
                        }
                        else if (InternalNameFieldMapper.IsAmount(sourceWithoutFormat))
                        {
                            csvField.FieldType = typeof(decimal);
                        }
                        else
                        {
                            csvField.FieldType = typeof(string);
                        }

                        csvField.TryFieldAfterTable = true;

                        customMapping.CSVImportExportField = csvField;
                        customMappings.Add(customMapping);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return customMappings;
        }

        /// <summary>
        /// Builds the FData block of RGHEAD from two sources: the mappings returned for the node
        /// Data, written as CDATA-wrapped sideinfo XML, and the FDATA profile entries, written as
        /// plain child elements. If no Data mappings exist the method returns at once, so FDATA
        /// profile entries alone never produce an FData block. An error in one profile entry is
        /// logged and skipped; any other error logs and drops the whole block.
        /// </summary>
        private void WriteFDataNode(Profile profile, string clientExternalNumber, XElement rgHeadNode, DocumentContainer documentContainer, DataTableForCsvImportExportCreator dataTableForCsvImportExportCreator)
        {
            var mappingsForSideInfo = GetMappingsForValderoNode("Data");
            if (mappingsForSideInfo.Any())
            {
                try
                {
                    // Defaults to true, and then each non-empty field gets its own Data element.
                    // When it is false, all fields share one sideinfo element inside a single Data
                    // element.
                    bool writeSideInfoPerElement = profile.GetCustomSettingValue(ProfileCustomSettingConstants.VALDERO_WriteSideInfoPerElement, true);

                    XElement fdataElement = new XElement("FData");
                    if (writeSideInfoPerElement)
                    {
                        foreach (var mapping in mappingsForSideInfo)
                        {
                            var dataElement = new XElement("Data");
                            var valueOfField = DocumentContainerUtils.GetTextOfFieldByInternalName(_documentContainer, mapping.ValrezaField);

                            if (string.IsNullOrWhiteSpace(valueOfField))
                            {
                                //to avoid empty nodes
                                continue;
                            }

                            // The Data element holds its XML as CDATA text. For example,
                            // WorkflowStep1User with the value u1 gives a Data element containing
                            // the string
                            // <sideinfo><WorkflowStep1User>u1</WorkflowStep1User></sideinfo>.
                            XElement sideInfoElement = new XElement(mapping.ValderoNode);
                            sideInfoElement.Value = valueOfField;
                            XElement innerContent = new XElement("sideinfo");
                            innerContent.Add(sideInfoElement);
                            var theString = innerContent == null ? "" : innerContent.ToString();
                            dataElement.Add(new XCData(theString));
                            fdataElement.Add(dataElement);
                        }
                    }
                    else
                    {
                        // In this mode the single Data element is added even when every field was
                        // blank, so its CDATA holds an empty sideinfo and FData counts as
                        // non-empty.
                        var dataElement = new XElement("Data");
                        XElement innerContent = new XElement("sideinfo");
                        foreach (var mapping in mappingsForSideInfo)
                        {
                            var valueOfField = DocumentContainerUtils.GetTextOfFieldByInternalName(_documentContainer, mapping.ValrezaField);
                            if (string.IsNullOrWhiteSpace(valueOfField))
                            {
                                //to avoid empty nodes
                                continue;
                            }
                            XElement sideInfoElement = new XElement(mapping.ValderoNode);
                            sideInfoElement.Value = valueOfField;
                            innerContent.Add(sideInfoElement);
                        }
                        var theString = innerContent == null ? "" : innerContent.ToString();
                        dataElement.Add(new XCData(theString));
                        fdataElement.Add(dataElement);
                    }

                    // Profile entries follow the Data elements as direct children of FData. Each
                    // is named by its node part and holds the resolved value as plain text.
                    List<CustomValrezaValderoMapping> customMappings = GetCustomValrezaValderoMappings(profile, ProfileCustomSettingConstants.VALDERO_XML_EXPORT_FDATA_CONFIG, clientExternalNumber);

                    foreach (var customMapping in customMappings)
                    {
                        try
                        {
                            // A null result from the resolver becomes an empty string and is
                            // skipped like any blank value.
                            string value = dataTableForCsvImportExportCreator.GetCellOrFieldValue(customMapping.CSVImportExportField,
                                documentContainer, profile)?.ToString() ?? "";
                            if (string.IsNullOrWhiteSpace(value))
                            {
                                continue;
                            }

                            XElement node = new XElement(customMapping.ValrezaValderoMapping.ValderoNode);
                            node.Value = value;
                            if (!node.IsEmpty)
                            {
                                fdataElement.Add(node);
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                    //add FData element since ele which is containing it
                    if (!fdataElement.IsEmpty)
                    {
                        // IsEmpty is false once FData has any child. In per-element mode, if every
                        // field is blank and there are no profile values, no FData is written at
                        // all.
                        rgHeadNode.Add(fdataElement);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        /// <summary>
        /// Writes one RGAPPEND element directly under RGHEAD for each RGAPPEND profile entry whose
        /// resolved value is not blank, in the order the setting returns the entries. A failure on
        /// one entry is logged and the others continue; a failure while reading the setting skips
        /// all of them.
        /// </summary>
        private void WriteRGAPPENDNode(Profile profile, string clientExternalNumber, XElement rgHeadNode, DocumentContainer documentContainer, DataTableForCsvImportExportCreator dataTableForCsvImportExportCreator)
        {
            try
            {
                var customMappings = GetCustomValrezaValderoMappings(profile, ProfileCustomSettingConstants.VALDERO_XML_EXPORT_RGAPPEND_RGHEAD_CONFIG, clientExternalNumber);
                foreach (var customMapping in customMappings)
                {
                    try
                    {
                        var value = dataTableForCsvImportExportCreator.GetCellOrFieldValue(customMapping.CSVImportExportField,
                            documentContainer, profile)?.ToString() ?? "";
                        IfNotEmptyAddRGAppendNode(value, customMapping, rgHeadNode);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Turns the comma-separated bank data result into an RGBANK block of IBAN elements. Empty
        /// parts are dropped, so "A,,B" gives the two candidates A and B. Parts are not trimmed, so
        /// a candidate with spaces reaches the validator as it is. Only candidates that pass
        /// IbanValidator are written, and RGBANK is added only if at least one passed. The caller
        /// passes RGHEAD, so the block is placed inside the invoice head.
        /// </summary>
        private void WriteNodeForRGBANK(XElement invoiceRootNode)
        {
            try
            {
                var resultIBAN = _documentContainer.GetResultByInternalName("SenderBankDataFoundOnDocument");

                if (resultIBAN != null)
                {
                    string resultIBANString = resultIBAN.Text;
                    if (!string.IsNullOrWhiteSpace(resultIBANString))
                    {
                        XElement rgbank = new XElement(ValderoConstants.BANK_ELEMENTNAME);
                        string[] ibanSplitted = resultIBANString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string iban in ibanSplitted)
                        {
                            var ibanValidator = new IbanValidator();

                            if (ibanValidator.IsMatch(iban))
                            {
                                XElement ibanElement = new XElement("IBAN");
                                ibanElement.Value = iban;
                                rgbank.Add(ibanElement);
                            }
                        }

                        if (rgbank.HasElements)
                        {
                            invoiceRootNode.Add(rgbank);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Writes an RGMARK flag under parentless RGHEAD: FlagID is markerName, and Checked is X
        /// when the field's text converts to true, otherwise empty. newInvoiceSmartConfigMarker is
        /// always true, so the condition always holds and the flag is also written, unchecked, for
        /// a missing, blank or false field.
        /// </summary>
        private void WriteMarkerField(string internalNameForMarker, string markerName, XElement rgHeadNode)
        {
            try
            {
                bool newInvoiceSmartConfigMarker = true;
                bool fieldIsEmpty = false;
                var markerValue = _documentContainer.GetResultByInternalName(internalNameForMarker);
                if (markerValue != null && !string.IsNullOrWhiteSpace(markerValue.Text))
                {
                    fieldIsEmpty = BooleanConverter.ToBoolean(markerValue.Text);
                }
                if (fieldIsEmpty || newInvoiceSmartConfigMarker)
                {
                    XElement rgMarkElements = new XElement("RGMARK");
                    rgMarkElements.Add(new XElement("FlagID", markerName));
                    rgMarkElements.Add(new XElement("Checked", fieldIsEmpty ? "X" : ""));
                    rgHeadNode.Add(rgMarkElements);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
            /// <summary>
        /// Assembles the Direct Invoice Control XML from the field mappings: the control nodes
        /// (ArchiveFile, Scan, Status, RGCONTROL), the invoice head RGHEAD with its VAT, bank,
        /// side-info and append nodes, then one RGPOS per row of the invoice line items.
        /// </summary>
        protected override XDocument WriteXDocument()
        {
            // The client number chooses client-specific or global profile settings for the FData
            // and RGAPPEND writers.
            var clientExternalNumber = GetClientExternalNumber(_documentContainer);
            // One resolver instance is shared by the FData and RGAPPEND writers of this document.
            var dataTableForCsvImportExportCreator = new DataTableForCsvImportExportCreator();

            var doc = new XDocument();
            doc.SetVALDERODeclaration();
            // The root element takes the node name of the first mapping whose parent is ROOT.
            // First throws InvalidOperationException when there is none, so the mapping list must
            // contain one.
            var rootNode = new XElement(_fieldMappings.First(x => x.ValderoParentNode.Equals("ROOT")).ValderoNode);
            doc.Add(rootNode);

            // The control blocks are appended in this fixed order. Each block is added even when
            // none of its mappings yields a value, which gives an empty element.
            foreach (var controlNodeName in new[] { ValderoConstants.ARCHIVEFILE_ELEMENTNAME, ValderoConstants.SCAN_ELEMENTNAME, ValderoConstants.STATUS_ELEMENTNAME, "RGCONTROL" })
            {
                rootNode.Add(WriteMappedNode(controlNodeName, name => _documentContainer.GetResultByInternalName(name)?.Text));
            }

            // Head values come from document results by internal name. A missing result yields
            // null, and that node is left out.
            var rgHeadNode = WriteMappedNode(ValderoConstants.RGHEAD_ELEMENTNAME, name => _documentContainer.GetResultByInternalName(name)?.Text);
            rgHeadNode.Add(WriteMappedNode(ValderoConstants.RGVAT_ELEMENTNAME, name => _documentContainer.GetResultByInternalName(name)?.Text));
            // The call order sets the output order of RGHEAD's children: mapped head fields,
            // RGVAT, RGBANK, FData, then RGAPPEND entries. RGHEAD is attached to the root only
            // after all of them are added.
            WriteNodeForRGBANK(rgHeadNode);
            WriteFDataNode(_profile, clientExternalNumber, rgHeadNode, _documentContainer, dataTableForCsvImportExportCreator);
            WriteRGAPPENDNode(_profile, clientExternalNumber, rgHeadNode, _documentContainer, dataTableForCsvImportExportCreator);
            rootNode.Add(rgHeadNode);

            // Only tables named Invoice Line Items are exported. Each row becomes a sibling RGPOS
            // directly under the root, after RGHEAD.
            foreach (var lineItemTable in _documentContainer.LineItemData.Values.Where(x => string.Equals("Invoice Line Items", x.TableName)))
            {
                foreach (var row in lineItemTable)
                {
                    // For each mapped field the row's first linked cell with that internal name
                    // and non-blank text is used, so a blank cell is passed over in favour of a
                    // later filled cell with the same name.
                    rootNode.Add(WriteMappedNode(ValderoConstants.RGPOS_ELEMENTNAME,
                        name => row.LinkedDataCells.FirstOrDefault(c => c.InternalNameOfField == name && !string.IsNullOrWhiteSpace(c.Text))?.Text));
                }
            }

            return doc;
        }

        /// <summary>
        /// One element for a parent node with a child per mapping: values the code computes
        /// (NODE_PERCODE), virtual values, or the text of the mapped field; empty values are left out.
        /// </summary>
        private XElement WriteMappedNode(string parentValderoNode, Func<string, string> getFieldText)
        {
            var parentNode = new XElement(parentValderoNode);
            foreach (var mapping in GetMappingsForValderoNode(parentValderoNode))
            {
                var node = new XElement(mapping.ValderoNode);
                // The source field decides how the value is found. NODE_PERCODE and NODE_VIRTUAL
                // are markers for values computed in code; any other string is a field name handed
                // to getFieldText.
                switch (mapping.ValrezaField)
                {
                    case "NODE_PERCODE":
                        // Only the four node names tested here are filled. Any other NODE_PERCODE
                        // node stays empty and is therefore dropped at the end of the loop.
                        if (mapping.ValderoNode == ValderoConstants.EXTID_ELEMENTNAME) SetExtId(node);
                        else if (mapping.ValderoNode == ValderoConstants.FILENAME_ELEMENTNAME) SetFileName(node, _lastProcessedFilename);
                        else if (mapping.ValderoNode == ValderoConstants.FILEDOKTYP_ELEMENTNAME) SetFiletype(node, _lastProcessedFilename);
                        else if (mapping.ValderoNode == "ID") node.Value = ArchiveId;
                        break;
                    case "NODE_VIRTUAL":
                        node.Value = ResolveVirtualNodeValues(mapping) ?? "";
                        break;
                    default:
                        var text = getFieldText(mapping.ValrezaField);
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            // Amount nodes go through the amount parser and discount nodes through
                            // the discount parser; if a node is both, the amount check is applied
                            // first and wins.
                            node.Value = IsAmountNode(mapping) ? ParseAmountValues(text) : IsDiscountNode(mapping) ? ParseDiscountValues(text) : text;
                        }
                        break;
                }
                // A node is added only when its text is non-empty. Two mappings to the same node,
                // such as the two sources of ItemText, therefore give one element for each filled
                // source.
                if (!string.IsNullOrEmpty(node.Value))
                {
                    parentNode.Add(node);
                }
            }
            return parentNode;
        }
    }
}
