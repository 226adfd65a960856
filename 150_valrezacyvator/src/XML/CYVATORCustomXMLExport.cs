///CUSTOMSETTING.CUSTOM_CYVATOR_XML_EXPORT_CONFIG_FILE

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.cyvator.XML
{
    /// <summary>
    /// Exports the documents to XML format within a custom XML structure, 
    /// separating document, invoice and invoiceposition information.
    /// The collecting of the information takes place via the read in 
    /// of the configuration file with the defined field names.
    /// </summary>
    [Programmability("CYVATOR", "CYVATOR - Über CSV-Konfigurierbarer XML-Export -> CUSTOMSETTING.CUSTOM_CYVATOR_XML_EXPORT_CONFIG_FILE", 999999)]
    public class CYVATORCustomXMLExport : YAMBSXMLExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(YAMBSXMLExport));

        /// <summary>
        /// Called by the base export for each container; all the work happens in CreateXmlDocument,
        /// which builds the whole tree in memory and writes it once at the end.
        /// </summary>
        protected override void WriteXMLDocument(DocumentContainer container, string exportFile)
        {
            CreateXmlDocument(container, exportFile);
        }

        /// <summary>
        /// Builds a "cyvator" root holding one "invo" element for header fields and then one "invp"
        /// sibling per line-item row. Fields come from the CSV configuration, split by whether a
        /// field has a TableName.
        /// </summary>
        private void CreateXmlDocument(DocumentContainer container, string exportFile) 
        {
            var configFile = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.CUSTOM_CYVATOR_XML_EXPORT_CONFIG_FILE, "");
            // A missing or whitespace-only setting aborts the export with
            // OperationCanceledException before anything is read or written.
            if (string.IsNullOrWhiteSpace(configFile))
                throw new OperationCanceledException("Keine Konfigurationsdateien angegeben!");

            // Runs before any value is read, so every later GetAsText call sees whatever this step
            // changed in the container.
            InvertAmountsIfNegative(container);

            var doctype = GetDoctype(container);
            // With no doctype, the document is treated as not being a credit note.
            var isCredit = doctype?.StandardDoctype.IsCreditNote() ?? false;

            var csvimportexport = new CsvImportExportSettingsCreator();
            var settings = csvimportexport.CreateFromConfigurationFile(configFile);
            // Defaults when the settings are absent: no empty nodes, no comments, and the tax
            // table is written.
            var writeEmptyNodes = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.CUSTOM_CYVATOR_XML_EXPORT_WRITE_EMPTY_NODES, false);
            var writeComments = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.CUSTOM_CYVATOR_XML_EXPORT_WRITE_COMMENTS, false);
            var writeSteuerTable = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.CUSTOM_CYVATOR_XML_EXPORT_WRITE_STEUER_TABLE, true);

            XName rootName = "cyvator";
            var root = new XElement(rootName);

            if (writeComments)
                root.Add(new XComment($"Document: {container.ArchiveId} / {container.Barcode}"));

            var invoiceRootNode = new XElement("invo");
            // Fields with an empty TableName are header fields and go under "invo".
            var itemsInvoice = settings.FieldSettings.Fields.Where(x => string.IsNullOrWhiteSpace(x.TableName)).ToArray();

            // Initialize the Sum of the Taxes
            var steuerList = new List<tySteuer>();
            // steuerList is filled from three groups of header fields, one group per call, and is
            // written later only if writeSteuerTable is set.
            AddTaxValues(container, steuerList, "Net", "VAT", "TaxRate1", "Gross1");
            AddTaxValues(container, steuerList, "Net2", "VAT2", "TaxRate2", "Gross2");
            AddTaxValues(container, steuerList, "Net3", "VAT3", "TaxRate3", "Gross3");

            //Write to the XMl File the Invoice Fields
            foreach (var item in itemsInvoice) 
            {
                // When the tax table is generated, configured fields aimed at a "/steuer/" path
                // are skipped so tax data is not written twice. The check ignores case.
                if (writeSteuerTable && item.DestinationFieldname.ToLower().Contains("/steuer/"))
                {
                    continue;
                }

                // Passing a null row reads the header-level value of the source field.
                var value = GetAsText(container, item.SourceFieldname, item.Length, item.DecimalDigits, null, item.Format, item.FieldType);
                if (string.IsNullOrWhiteSpace(value))
                    value = item.DefaultValue;

                // Blank values with no default produce no element unless empty nodes are
                // requested.
                if (!string.IsNullOrWhiteSpace(value) || writeEmptyNodes) 
                {
                    var destination = item.DestinationFieldname.Replace("/invo/", "");
                    // For example, "/invo/lifaddr/name" becomes "lifaddr/name" and then the path
                    // parts "lifaddr" and "name". Note that Replace removes "/invo/" wherever it
                    // occurs, not only at the start.
                    var names = destination.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    var current = invoiceRootNode;

                    // Walks the path and reuses the first existing child with each name, so fields
                    // sharing a parent path are grouped under one element. A second field with the
                    // exact same path overwrites the earlier value.
                    foreach (var childName in names) 
                    {
                        XElement next = null;
                        if (current.HasElements)
                        {
                            next = current.Elements().FirstOrDefault(x => x.Name == childName);
                        }

                        if (next == null) 
                        {
                            next = new XElement(childName);
                            current.Add(next);
                        }
                        current = next;
                    }

                    if (item.DestinationFieldname.Contains("lifaddr/name")) 
                    {
                        // Each returned line goes into its own element with the same name, added
                        // as a sibling under the same parent.
                        var lines = SplitToSingleRows(value, 35, 140, 4);
                        for (int i = 0; i < lines.Length; i++) 
                        {
                            var textValue = lines[i];
                            current.Value = textValue;

                            // A new sibling is created only between lines, so no empty element is
                            // left after the last one.
                            if (i + 1 < lines.Length)
                            {
                                var next = new XElement(current.Name);
                                current.Parent.Add(next);
                                current = next;
                            }
                        }
                    }
                    else if (item.DestinationFieldname.Contains("abild"))
                    {
                        // Only the file name is kept, so "C:\scan\a.pdf" is written as "a.pdf".
                        current.Value = Path.GetFileName(value);
                    }
                    else
                    {
                        current.Value = value ?? "";
                    }
                }
            }

            // Write the acumukated total Steuer information
            if (writeSteuerTable)
            {
                // Each collected tax entry becomes one "steuer" element. These are appended after
                // all field elements, directly under "invo".
                foreach (var steuer in steuerList)
                {
                    var destination = XName.Get("steuer");
                    var current = new XElement(destination);

                    current.Add(new XElement(XName.Get("netto"), steuer.netto));
                    current.Add(new XElement(XName.Get("brutto"), steuer.brutto));
                    current.Add(new XElement(XName.Get("sttyp"), steuer.sttyp));
                    current.Add(new XElement(XName.Get("stbet"), steuer.stbet));
                    current.Add(new XElement(XName.Get("stsatz"), steuer.stsatz));

                    invoiceRootNode.Add(current);
                }
            }

            root.Add(invoiceRootNode);

            // Only the first table name found is used. Every position field is read from that one
            // table, even if it names a different table.
            var itemsPositions = settings.FieldSettings.Fields.Where(x => !string.IsNullOrWhiteSpace(x.TableName)).ToArray();
            var nameOfTable = itemsPositions.Select(x => x.TableName).FirstOrDefault();
            var lineItemData = container.GetTableByInternalName(nameOfTable);

            // If the table is not found, no "invp" elements are written. A warning lists the table
            // names the container does have.
            if (lineItemData != null)
            {
                //Write to the XMl File the Invoice Position Fields - Aber alle
                foreach (var row in lineItemData.Rows)
                {
                    //Debug
                    var rowAsText = row.PrintRowWithoutMetaInfo(true);
                    this.WriteLog(rowAsText, "Debug");

                    // The sign is decided once per row and applies to every field of that row.
                    var isNegative = IsNegative(row);

                    var invoiceChildNode = new XElement("invp");
                    if (writeComments)
                        invoiceChildNode.Add(new XComment($"Row: #{row.Index + 1}/{lineItemData.Rows.Count} from Table {lineItemData.InternalName}"));

                    foreach (var item in itemsPositions)
                    {
                        var value = GetAsText(container, item.SourceFieldname, item.Length, item.DecimalDigits, row, item.Format, item.FieldType);

                        // With TryFieldAfterTable set, an empty cell falls back to the
                        // header-level value of the same field.
                        if (string.IsNullOrWhiteSpace(value) && item.TryFieldAfterTable)
                        {
                            value = GetAsText(container, item.SourceFieldname, item.Length, item.DecimalDigits, null, item.Format, item.FieldType);
                        }
                        if (string.IsNullOrWhiteSpace(value))
                            value = item.DefaultValue;

                        if (!string.IsNullOrWhiteSpace(value) || writeEmptyNodes)
                        {
                            var destination = item.DestinationFieldname.Replace("/invp/", "");
                            var names = destination.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                            var current = invoiceChildNode;

                            foreach (var childName in names)
                            {
                                XElement next = null;
                                if (current.HasElements)
                                {
                                    next = current.Elements().FirstOrDefault(x => x.Name == childName);
                                }

                                if (next == null)
                                {
                                    next = new XElement(childName);
                                    current.Add(next);
                                }
                                current = next;
                            }

                            // The configured sign value is replaced by the result of GetKtbsl,
                            // which takes both the row sign and the credit-note flag into account.
                            if (item.SourceFieldname == "DebitAndCreditSign")
                            {
                                var formerValue = value;
                                value = GetKtbsl(formerValue, isNegative, isCredit);
                            }

                            current.Value = value ?? "";

                            // For negative rows, all leading '-' characters are stripped from
                            // every written value, text included. For example "-12.50" becomes
                            // "12.50".
                            if (isNegative) 
                            {
                                current.Value = current.Value.TrimStart(new char[]{ '-' });
                            }
                        }
                    }
                    root.Add(invoiceChildNode);
                }
            }
            else
            {
                this.WriteLog($"Tabelle '{nameOfTable}' nicht gefunden (Possible: {string.Join(",", container.LineItemData.Values.Select(x => x.InternalName))})", "Warning");
            }

            // The file is written only after the header, tax and all rows have been built.
            WriteXmlFile(exportFile, root);

            // Validation runs only on a developer PC. Any exception there is logged and swallowed,
            // so the export itself still succeeds.
            try
            {
                //Debug only
                if (AF.Common.Tools.DebugTools.IsDeveloperPC(null))
                {
                    var xmlTools = new CaptureThis.Common.Tools.XmlTools();
                    xmlTools.IsXmlFileValid(MetaFilePath);
                }
            }
            catch (Exception ex) 
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Checks five amount cells in a fixed order and returns true at the first negative one. A
        /// missing cell, or a value that is not a boxed decimal, becomes null through "as decimal?"
        /// and is ignored. Any exception is logged, and the method then returns false.
        /// </summary>
        private bool IsNegative(LineItemDataRow lineItemDataRow)
        {
            try
            {
                var unitPrice = lineItemDataRow.GetCellByInternalName("UnitPrice")?.InternalValue as decimal?;
                if (unitPrice.HasValue && unitPrice.Value < 0M) return true;

                var totalPriceGross = lineItemDataRow.GetCellByInternalName("TotalPriceGross")?.InternalValue as decimal?;
                if (totalPriceGross.HasValue && totalPriceGross.Value < 0M) return true;

                var totalPrice = lineItemDataRow.GetCellByInternalName("TotalPrice")?.InternalValue as decimal?;
                if (totalPrice.HasValue && totalPrice.Value < 0M) return true;

                var postingGross = lineItemDataRow.GetCellByInternalName("PostingGross")?.InternalValue as decimal?;
                if (postingGross.HasValue && postingGross.Value < 0M) return true;

                var postingNet = lineItemDataRow.GetCellByInternalName("PostingNet")?.InternalValue as decimal?;
                if (postingNet.HasValue && postingNet.Value < 0M) return true;
            }
            catch (Exception ex) 
            { 
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Serializes the tree with indentation into a string rather than straight to disk, then
        /// hands the text to UpdateXmlForExport.
        /// </summary>
        private void WriteXmlFile(string exportFile, XElement invoiceRootNode)
        {
            var output = new StringBuilder();
            using (var tr = new StringWriter(output))
            {
                var settings = new XmlWriterSettings()
                {
                    Encoding = Encoding.UTF8,
                    NewLineChars = Environment.NewLine,
                    Indent = true,
                };

                // Disposing the XmlWriter flushes it into the StringBuilder, so output is read
                // only after this block ends.
                using (var xw = XmlWriter.Create(tr, settings))
                {
                    invoiceRootNode.WriteTo(xw);
                }
            }

            var xmlContent = output.ToString();
            UpdateXmlForExport(exportFile, xmlContent);
        }

    }
}
