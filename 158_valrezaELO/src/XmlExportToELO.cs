/*
 * Exports a DocumentContainer as an ELO DocXtractor stack made of three files: the document file,
 * an XML file with the same base name that describes the stack, and a trigger text file. Process
 * sets the order. It refreshes a static mapping list from a CSV configuration file, prepares the
 * base-class state, writes the document, builds and saves the XML through CreateXmlDocument and
 * CreateDocumentXElement, and writes the trigger file last. For a document that is not deleted,
 * the FIELDGROUP combines hard-coded default field mappings with configured mappings that have no
 * target table. TABLE elements are filled row by row from default and configured column mappings.
 * The mapping list and its load time are static and shared by all instances; _profile is per
 * instance and is set by Process before anything reads it.
 */
namespace valreza.ELO
{
    using global::valreza.AF.Common.Tools;
    using global::valreza.CaptureThis.Common.Assemblies;
    using global::valreza.CaptureThis.Common.Extensions;
    using global::valreza.CaptureThis.Common.Profiles;
    using global::valreza.CaptureThis.Common.Recognition.LineItems;
    using global::valreza.CaptureThis.Common.Tools;
    using global::valreza.ImportExport.DocumentContainerExport.StandardExport;
    using global::valreza.Learning.Core.IServices.Programmability;
    using global::valreza.Learning.Domain.Entities.Profiles;
    using global::valreza.Workflow.Core;
    using valreza.AF.Common.Logging;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    [Programmability("ELO DocXtractor XML - Export", 999999)]
    public class XmlExportToELO : EloExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlExportToELO));

        /// <summary>
        /// Starting at MinValue makes the first call in the process load the mapping, because
        /// MinValue plus five minutes is always earlier than now. It is set only after a load
        /// succeeds.
        /// </summary>
        private static DateTime _lastConfigLoad = DateTime.MinValue;
        /// <summary>
        /// Filled in place by ExportMappingLoader and read by AddTables and AddFieldGroup. It is
        /// static, so every export in the process sees the same mapping until the next reload.
        /// </summary>
        private static readonly MappingList _mappingByConfigFile = new MappingList();

        /// <summary>
        /// Assigned at the start of Process. LoadMappingByConfigFile reads it, so Process must set
        /// it before loading the mapping.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// Writes the document file as &lt;ExternalArchiveKey&gt;.pdf, the DocXtractor XML beside it and,
        /// last, the trigger file by which the importer picks the stack up; the normal export is
        /// skipped.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // The as-cast combined with a throw expression means a null argument and an argument
            // of the wrong type both end in the same ArgumentException.
            var container = documentContainer as DocumentContainer ?? throw new ArgumentException("Parameter documentContainer is no DocumentContainer");
            _profile = profile;
            // Assigned before any step that can throw, so every path that returns normally reports
            // that the normal export was skipped.
            skipNormalExport = true;
            // Runs before any file is written, so a failing mapping load aborts the export with
            // nothing on disk.
            LoadMappingByConfigFile();

            // These base-class preparation calls run before any file is written. Later steps read
            // DocumentFilePath, ArchiveId and Barcode, which are base members.
            Setup(container, "ELO XML Export");
            GetExternalArchiveKey();
            Setup(directoryName, profile, container);
            // The null-conditional passes null content when the container has no document file.
            new DocumentFileExportHelper(profile, container).WriteDocument(DocumentFilePath, container.GetFirstDocumentFile()?.FileContent, WriteLog);

            // The XML path is the document path with its extension swapped, e.g. K123.pdf becomes
            // K123.xml in the same directory. The importer can therefore pair the two files by
            // base name.
            MetaFilePath = System.IO.Path.ChangeExtension(DocumentFilePath, "xml");
            ClearOldFiles(MetaFilePath);
            XElement root = CreateXmlDocument(container);
            root.Save(MetaFilePath);
            // The copy is made from the same in-memory tree that was just saved, so it matches the
            // file on disk.
            WriteCopyToLogPath(root);

            // Written last, so the trigger appears only after the document and the XML exist. Its
            // name reuses the document's base name, e.g. K123.sf_export_finished next to K123.pdf
            // and K123.xml.
            WriteTriggerFileForImporterApplication(System.IO.Path.GetDirectoryName(DocumentFilePath), container,
                System.IO.Path.GetFileNameWithoutExtension(DocumentFilePath));
        }

        /// <summary>
        /// The XML is built from the mapping file; no configuration files go to the base export.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>();
        }

        /// <summary>
        /// Refreshes _mappingByConfigFile from the CSV file named in the profile. A reload happens
        /// at most once per five minutes. A blank setting or a missing file leaves whatever mapping
        /// is already loaded in place.
        /// </summary>
        private void LoadMappingByConfigFile()
        {
            // The setting defaults to a bare file name. A relative path like this is resolved by
            // File.Exists against the process's current directory.
            string configFile = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.ELO_Export_Configfile_for_DocXtractor_XML_Layout, "ELO-Export-Config.csv");
            if (!string.IsNullOrWhiteSpace(configFile))
            {
                if (System.IO.File.Exists(configFile))
                {
                    // Throttle example: after a successful load at 10:00, calls up to 10:05 reuse
                    // the list, and the first call after 10:05 reloads it. A failed load does not
                    // move the timestamp, so the next call tries again.
                    if (_lastConfigLoad.AddMinutes(5) < DateTime.Now)
                    {
                        try
                        {
                            new ExportMappingLoader().LoadMapping(configFile, _mappingByConfigFile);
                            _lastConfigLoad = DateTime.Now;
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            // The rethrow keeps the original stack trace and aborts the export
                            // after logging.
                            throw;
                        }
                    }
                }
                else
                {
                    _log.Info($"{configFile} not exists");
                }
            }
        }
        /// <summary>
        /// Writes a plain-text marker that the ELO importer watches for. The content is
        /// informational; the presence and extension of the file are the signal.
        /// </summary>
        private void WriteTriggerFileForImporterApplication(string rootDirectoryName, DocumentContainer container, string fileNameWithoutExtension)
        {
            string triggerFileName = fileNameWithoutExtension + ".sf_export_finished";
            string triggerFilePath = System.IO.Path.Combine(rootDirectoryName, triggerFileName);

            // The file records container identifiers and the host, user, process and version that
            // produced the export, for tracing a stack back to its source.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"Export aus CaptureThis! {DateTime.Now}");
            sb.AppendLine("ArchiveId: " + container.ArchiveId);
            sb.AppendLine("Barcode: " + container.Barcode);
            sb.AppendLine("ExternalArchiveKey: " + container.ExternalArchiveKey);
            sb.AppendLine("MachineName: " + EnvironmentTools.MachineName);
            sb.AppendLine("FullUserName: " + EnvironmentTools.FullUserName);
            sb.AppendLine("ProcessName: " + System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            sb.AppendLine("ApplicationFileName: " + EnvironmentTools.ApplicationFileName);
            sb.AppendLine("FullApplicationPath: " + EnvironmentTools.FullApplicationPath);
            sb.AppendLine("Version: " + VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat());
            sb.AppendLine();
            // These two lines tell a reader of the file that the importer renames its extension to
            // mark success or failure.
            sb.AppendLine("Nach dem erfolgreichen Import in ELO wird die Datei Endung geändert von '*.sf_export_finished' in '*.elo_import_finished'");
            sb.AppendLine("Nach dem fehlerhaften Import in ELO wird die Datei Endung geändert von '*.sf_export_finished' in '*.ELO_ERROR_finished'");
            string txt = sb.ToString();

            // WriteAllText overwrites a trigger left by an earlier export of the same key.
            System.IO.File.WriteAllText(triggerFilePath, txt);
            WriteLog("Datei: " + triggerFilePath + " wurde geschrieben", "Debug");
        }

        /// <summary>
        /// Builds the root STACK element. It holds fixed stack attributes, an ATTRIBUTES block of
        /// KeyValuePair entries and a PROCESS element that wraps the single DOCUMENT.
        /// </summary>
        private XElement CreateXmlDocument(DocumentContainer container)
        {
            // Computed once here and reused for $RecipientNo and as the fallback value of RE_NAME.
            string clientExternalNumber = GetClientExternalNumber(container);

            XElement content = new XElement("STACK");
            content.Add(new XAttribute("Priority", "5"));
            content.Add(new XAttribute("SubSystem", "Invoice"));
            content.Add(new XAttribute("StackID", ArchiveId));
            content.Add(new XAttribute("Category", "Invoice"));

            var atributes = new XElement("ATTRIBUTES");
            atributes.Add(CreateKeyValuePair("$ArchivId-VALREZA", ArchiveId));
            atributes.Add(CreateKeyValuePair("$Barcode-VALREZA", Barcode));

            // The external archive key is mandatory. A blank key aborts with
            // OperationCanceledException. By then Process has already written the document file,
            // but not the XML or the trigger.
            string archivKey = GetAsText(DocumentContainer, "ExternalArchiveKey", maxLength: 50);
            if (string.IsNullOrWhiteSpace(archivKey))
            {
                throw new OperationCanceledException($"ArchivId - ExternalArchiveKey not set!");
            }

            atributes.Add(CreateKeyValuePair("$ArchivId", archivKey));
            atributes.Add(CreateKeyValuePair("$RecipientNo", clientExternalNumber));

            var directoryName = System.IO.Path.GetDirectoryName(DocumentFilePath);
            atributes.Add(CreateKeyValuePair("$StackDir", directoryName));

            // RE_NAME falls back to the external client number when GetClient returns null or its
            // Name is null. An empty name is kept as it is.
            string rezipName = GetClient()?.Name ?? clientExternalNumber;
            atributes.Add(CreateKeyValuePair("RE_NAME", rezipName));

            string senderName = GetAsText(DocumentContainer, "SenderName", maxLength: 255) ?? "";
            atributes.Add(CreateKeyValuePair("VE_NAME", senderName));

            // Formats the last change time as eight digits, year then month then day.
            atributes.Add(CreateKeyValuePair("CT_UEBERGABEDATUM_M", container.PropLastChangeOn.ToString("yyyyMMdd")));
            atributes.Add(CreateKeyValuePair("CT_EXPORTQUELLE", container.DocumentExportSource));
            atributes.Add(CreateKeyValuePair("CT_BENUTZER", GetAsText(DocumentContainer, "ExportedByUser", maxLength: 255)));
            // The deletion comment takes priority. If it is blank, the general Comment field fills
            // CT_FEEDKOMMENTAR.
            string feedkommentar = GetAsText(DocumentContainer, "DocumentDeletedComment", maxLength: 255);
            if (string.IsNullOrWhiteSpace(feedkommentar))
            {
                feedkommentar = GetAsText(DocumentContainer, "Comment", maxLength: 255);
            }
            atributes.Add(CreateKeyValuePair("CT_FEEDKOMMENTAR", feedkommentar));

            content.Add(atributes);

            // The DOCUMENT element is built separately and nested inside PROCESS, which carries
            // the fixed ProcessID and Rescan attributes.
            var doc = CreateDocumentXElement(container);
            XElement process = new XElement("PROCESS", doc);
            process.Add(new XAttribute("ProcessID", "NONE"));
            process.Add(new XAttribute("Rescan", "FALSE"));

            content.Add(process);

            return content;
        }

        /// <summary>
        /// A null value becomes an empty string, because the XAttribute constructor throws on a
        /// null value. This way every key is always written.
        /// </summary>
        private static XElement CreateKeyValuePair(string key, string value)
        {
            XElement xElement = new XElement("KeyValuePair");
            xElement.Add(new XAttribute("Key", key));
            xElement.Add(new XAttribute("Value", value ?? ""));

            return xElement;
        }
        /// <summary>
        /// Builds the DOCUMENT element. A deleted document becomes a minimal Trash entry. Any other
        /// document gets a page, the full field group and the line-item tables.
        /// </summary>
        private XElement CreateDocumentXElement(DocumentContainer container)
        {
            bool deleted = IsDocumentDeleted(container);

            XElement content = new XElement("DOCUMENT");
            content.Add(new XAttribute("Comment", ""));
            content.Add(new XAttribute("DocID", "0"));
            content.Add(new XAttribute("Rescan", "FALSE"));
            content.Add(new XAttribute("AlteredBy", "System"));

            // A deleted document gets only a PAGE and a FIELDGROUP with a comment and DOC_TYPE_ID
            // 99. No mapped fields or tables are produced, and the method returns early.
            if (deleted)
            {
                content.Add(new XAttribute("ExportName", "Trash"));
                content.Add(new XAttribute("DocClass", "Aussteuerung/aussteuern"));
                AddPage(content);

                XElement fieldGroup = new XElement("FIELDGROUP");
                fieldGroup.Add(new XAttribute("Name", "default"));

                string comment = GetAsText(DocumentContainer, "DocumentDeletedComment", maxLength: 255);
                if (string.IsNullOrWhiteSpace(comment))
                {
                    // A fallback text that includes the barcode ensures INV_COMMENT is never empty
                    // for a deleted document.
                    comment = $"Document {DocumentContainer.Barcode} deleted in CaptureThis!";
                }

                fieldGroup.Add(CreateFieldElement("INV_COMMENT", comment));
                fieldGroup.Add(CreateFieldElement("DOC_TYPE_ID", "99"));

                content.Add(fieldGroup);

                return content;
            }

            content.Add(new XAttribute("ExportName", "Invoice"));
            content.Add(new XAttribute("DocClass", "Invoice/Default"));
            AddPage(content);
            AddFieldGroup(content);
            AddTables(content);

            return content;
        }

        /// <summary>
        /// Adds one PAGE that points at the exported document file through its Path attribute. All
        /// other page attributes are fixed values.
        /// </summary>
        private void AddPage(XElement content)
        {
            XElement page = new XElement("PAGE");
            page.Add(new XAttribute("LocationID", GetImageFileName()));
            page.Add(new XAttribute("Attached", "FALSE"));
            page.Add(new XAttribute("Path", DocumentFilePath));
            page.Add(new XAttribute("LocationColorID", ""));
            page.Add(new XAttribute("BackSide", "FALSE"));
            page.Add(new XAttribute("Empty", "FALSE"));
            page.Add(new XAttribute("ImageID", ""));
            page.Add(new XAttribute("Skipped", "FALSE"));
            content.Add(page);
        }

        /// <summary>
        /// Emits one TABLE element per distinct target table named in the configuration. With no
        /// table mappings, it falls back to one AccountingItems table read from AccountingTable.
        /// </summary>
        private void AddTables(XElement content)
        {
            //Tables
            var mappingByTableName = _mappingByConfigFile.Where(x => !string.IsNullOrWhiteSpace(x.TargetTableName)).ToArray();
            // Distinct collapses several column mappings with the same target, e.g. three mappings
            // with target Pos produce a single Pos table.
            List<string> mappingTargetTables = mappingByTableName.Select(x => x.TargetTableName).Distinct().ToList();
            //Defaulttabelle wenn keine Zieltabellen definiert sind
            if (!mappingTargetTables.Any())
            {
                // When this default target is used, the filter on the following lines matches no
                // mapping. The source name is therefore null and becomes AccountingTable.
                mappingTargetTables.Add("AccountingItems");
            }

            foreach (var targetTable in mappingTargetTables)
            {
                var mapping = mappingByTableName.Where(x => x.TargetTableName == targetTable).ToArray();
                // The source table for a target is taken from the first mapping that names it.
                // Other mappings for that target may give a different source, and their columns
                // are then filtered out per row in AddRows.
                string mappedSourceTableName = mapping.Select(x => x.SourceTableName).FirstOrDefault();
                if (string.IsNullOrWhiteSpace(mappedSourceTableName))
                {
                    mappedSourceTableName = "AccountingTable";
                }

                //Rechnungstabelle auslesen
                LineItemDataTable table = DocumentContainer.GetTableByInternalName(mappedSourceTableName);
                // A missing or empty source table produces no TABLE element, only a warning, so
                // the XML can have no tables at all.
                if (table != null && table.Rows.Count > 0)
                {
                    // A new default list is built for each table, so appending the configured
                    // mappings never changes the static list. The defaults come first, then the
                    // configured columns, in that order within each ROW. Only the AccountingTable
                    // source counts as the booking table, which maps the total net price to
                    // PostingNet.
                    MappingList mappedColumns = GetMappedColumnList(mappedSourceTableName == "AccountingTable");
                    mappedColumns.AddRange(mapping);
                    var tableElement = new XElement("TABLE", new XAttribute("Name", targetTable));
                    content.Add(tableElement);
                    AddRows(table, mappedColumns, tableElement);
                }
                else
                {
                    _log.Warn($"No Data for {mappedSourceTableName}");
                }
            }
        }

        /// <summary>
        /// Builds the default FIELDGROUP in this order: document type, client name, the hard-coded
        /// field mappings, configured mappings without a target table, net and tax parts,
        /// DOC_TYPE_ID, and the composed summary fields. Duplicate names are not removed. A
        /// configured mapping with the same export name as a default adds a second FIELD.
        /// </summary>
        private void AddFieldGroup(XElement content)
        {
            XElement fieldGroup = new XElement("FIELDGROUP");
            fieldGroup.Add(new XAttribute("Name", "default"));

            fieldGroup.Add(CreateFieldElement("ELO_BELEGART", GetDoctypeNameForExport(DocumentContainer)));

            //Felder
            string clientName = GetClient()?.Name;
            // ELO_MANDANT_NAME is written only when the client name is not blank. Unlike RE_NAME,
            // it has no fallback.
            if (!string.IsNullOrWhiteSpace(clientName))
            {
                fieldGroup.Add(CreateFieldElement("ELO_MANDANT_NAME", clientName));
            }
            MappingList mappedFields = GetMappedFieldList();
            ProcessMapping(mappedFields, fieldGroup);

            //Informationen die im ConfigFile vorkommen
            if (_mappingByConfigFile.Any())
            {
                var mappingWithoutTable = _mappingByConfigFile.Where(x => string.IsNullOrWhiteSpace(x.TargetTableName)).ToArray();
                if (mappingWithoutTable.Any())
                {
                    ProcessMapping(mappingWithoutTable, fieldGroup);
                }
            }


            AddPartAmountsForNetAndTax(fieldGroup);

            // These values are read without a length limit and only feed the composed
            // ELO_KURZBEZEICHNUNG and ELO_SIBARCODE fields.
            string clientExternalNumber = GetClientExternalNumber(DocumentContainer);
            string SupplierRefId = GetAsText(DocumentContainer, "SupplierRefId");
            string SenderName = GetAsText(DocumentContainer, "SenderName");
            string InvoiceNumber = GetAsText(DocumentContainer, "InvoiceNumber");
            string InvoiceDate = GetAsText(DocumentContainer, "InvoiceDate", format: "dd.MM.yyyy");

            string documentTypeForDisplay;
            // A credit note gets DOC_TYPE_ID 12; anything else is treated as an incoming invoice
            // with 11.
            if (!IsCreditNote(DocumentContainer))
            {
                documentTypeForDisplay = "Eingangsrechnung";
                fieldGroup.Add(CreateFieldElement("DOC_TYPE_ID", "11"));
            }
            else
            {
                documentTypeForDisplay = "Gutschrift";
                fieldGroup.Add(CreateFieldElement("DOC_TYPE_ID", "12"));
            }

            //Kurzbezeichnung "ELO_KURZBEZEICHNUNG"
            var kurzbezeichnung = $"{documentTypeForDisplay} {InvoiceNumber} {SenderName} ({SupplierRefId}), {InvoiceDate}";
            fieldGroup.Add(CreateFieldElement("ELO_KURZBEZEICHNUNG", kurzbezeichnung));
            fieldGroup.Add(CreateFieldElement("ELO_DOKINFOPROFIL", "DocXVerbuchungEingangsRechnung"));
            // Joins the four values with '#', e.g. C1#S1#R-1# followed by the date. The separators
            // stay even when a value is empty.
            fieldGroup.Add(CreateFieldElement("ELO_SIBARCODE", clientExternalNumber + "#" + SupplierRefId + "#" + InvoiceNumber + "#" + InvoiceDate));
            fieldGroup.Add(CreateFieldElement("SI_UNIQUE_IDENTIFIER", DocumentContainer.ArchiveId));
            content.Add(fieldGroup);
        }

        /// <summary>
        /// Adds a FIELD for each document-level mapping whose condition holds. The condition is
        /// checked with a null row, because these fields are not tied to a line item.
        /// </summary>
        private void ProcessMapping(IEnumerable<MappingList.Mapping> mappedFields, XElement fieldGroupElement)
        {
            if (mappedFields.Any())
            {
                var checker = new DocumentContainerConditionCheck();

                foreach (var mapping in mappedFields)
                {
                    // Mappings marked Custom are skipped in both field and row processing, so they
                    // never produce an element here.
                    if (mapping.Value == "Custom")
                    {
                        continue;
                    }

                    if (checker.IsConditionOK(mapping.Condition, DocumentContainer, null))
                    {
                        // A null result means the value was blank and the field is left out rather
                        // than written empty.
                        var element = this.CreateFieldElement(DocumentContainer, mapping);
                        if (element != null)
                            fieldGroupElement.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// Writes up to three net, tax and rate triples. The counter advances only for triples that
        /// are written, so the numbering stays gap-free: if Net is empty but Net2 is set, Net2 is
        /// written as INV_NET_AMOUNT1.
        /// </summary>
        private void AddPartAmountsForNetAndTax(XElement fieldGroupElement)
        {
            int counter = 1;
            string[][] parts = new[] { new[] { "Net", "VAT", "TaxRate1" }, new[] { "Net2", "VAT2", "TaxRate2" }, new[] { "Net3", "VAT3", "TaxRate3" } };

            foreach (var part in parts)
            {
                string net_1 = GetAsText(DocumentContainer, part[0]);
                string tax_1 = GetAsText(DocumentContainer, part[1]);
                string taxRate_1 = GetAsText(DocumentContainer, part[2]);

                // Only the exact text "0,00" counts as zero here. Any other spelling of zero is
                // written as a part.
                if (!string.IsNullOrWhiteSpace(net_1) && net_1 != "0,00")
                {
                    fieldGroupElement.Add(CreateFieldElement("INV_NET_AMOUNT" + counter, net_1));
                    fieldGroupElement.Add(CreateFieldElement("INV_TAX_AMOUNT" + counter, tax_1));
                    fieldGroupElement.Add(CreateFieldElement("INV_TAX_RATE" + counter, taxRate_1));
                    counter++;
                }
            }
        }

        /// <summary>
        /// Writes one ROW for every source row, even when no mapping yields a value, so a ROW can
        /// be empty. Conditions are evaluated per row.
        /// </summary>
        private void AddRows(LineItemDataTable tableByInternalName, MappingList mappedColumns, XElement tableElement)
        {
            var checker = new DocumentContainerConditionCheck();

            foreach (LineItemDataRow row in tableByInternalName.Rows)
            {
                XElement fieldGroup = new XElement("ROW");
                foreach (var mapping in mappedColumns)
                {
                    if (mapping.Value == "Custom")
                    {
                        continue;
                    }

                    // A mapping with no source table applies to whichever table is being written.
                    // A mapping that names a source is used only for the table with that internal
                    // name.
                    var isColumnDefinitionForBothTables = string.IsNullOrWhiteSpace(mapping.SourceTableName);// zB bei INVI_QUANTITY == Quantity, HardcodeMapping

                    if (isColumnDefinitionForBothTables || mapping.SourceTableName == tableByInternalName.InternalName)
                    {
                        if (checker.IsConditionOK(mapping.Condition, DocumentContainer, row))
                        {
                            var element = this.CreateFieldElement(DocumentContainer, mapping, row);
                            if (element != null)
                                fieldGroup.Add(element);
                        }
                    }
                }

                tableElement.Add(fieldGroup);
            }
        }

        /// <summary>
        /// Builds a FIELD for a mapping, optionally in the context of a line-item row. A missing
        /// ExportName aborts the whole export. A FixedValue is used verbatim without looking at the
        /// document.
        /// </summary>
        private XElement CreateFieldElement(DocumentContainer documentContainer, MappingList.Mapping mapping, LineItemDataRow lineItemDataRow = null)
        {
            string elementName = mapping.ExportName;
            if (string.IsNullOrWhiteSpace(elementName))
            {
                throw new OperationCanceledException($"ExportName for XML-Element not set!");
            }

            if (!string.IsNullOrWhiteSpace(mapping.FixedValue))
            {
                return CreateFieldElement(elementName, mapping.FixedValue);
            }

            // The value is read with the mapping's length limit and format, from the given row
            // when one is passed.
            string content = GetAsText(documentContainer, mapping.InternalName, mapping.MaxLength, lineItemDataRow, mapping.Format);
            
            // A blank value returns null so that callers skip the field instead of writing an
            // empty one.
            if (string.IsNullOrWhiteSpace(content))
            {
                return null;
            }

            XElement xElement = CreateFieldElement(elementName, content);

            return xElement;
        }

        /// <summary>
        /// Every FIELD carries the same fixed status attributes; only Name and Value vary.
        /// </summary>
        private static XElement CreateFieldElement(string targetField, object content)
        {
            XElement xElement = new XElement("FIELD");
            xElement.Add(new XAttribute("Name", targetField));
            xElement.Add(new XAttribute("Comment", ""));
            xElement.Add(new XAttribute("Checks", "OK"));
            xElement.Add(new XAttribute("AlteredBy", "System"));
            xElement.Add(new XAttribute("Rating", "OCR_RESULT"));
            xElement.Add(new XAttribute("VerifierAction", "NoAction"));
            xElement.Add(new XAttribute("Value", content));
            return xElement;
        }

        /// <summary>
        /// Default column mappings for line items. Several export names read the same source
        /// column, e.g. Quantity feeds INVI_QUANTITY, INVI_TOTAL_QUANTITY and FIBU_MENGE. The
        /// isBookingTable flag switches both total price columns between PostingNet and TotalPrice.
        /// </summary>
        private MappingList GetMappedColumnList(bool isBookingTable)
        {
            MappingList defaultMappedColumns = new MappingList();
            defaultMappedColumns.Add("INVI_ARTICLE_NO", "ArticleNo");
            defaultMappedColumns.Add("INVI_CHARGE_AMOUNT1", "AdditionalCharge1");
            defaultMappedColumns.Add("INVI_CHARGE_AMOUNT2", "AdditionalCharge2");
            defaultMappedColumns.Add("INVI_CHARGE_AMOUNT3", "AdditionalCharge3");
            defaultMappedColumns.Add("INVI_DISCOUNT_AMOUNT1", "Discount");
            defaultMappedColumns.Add("INVI_DISCOUNT_AMOUNT2", "Discount2");
            defaultMappedColumns.Add("INVI_DISCOUNT_AMOUNT3", "Discount3");
            defaultMappedColumns.Add("INVI_DISCOUNT_PERCENT1", "DiscountRate");
            defaultMappedColumns.Add("INVI_FIBU_KONTO", "PostingAccount");
            defaultMappedColumns.Add("INVI_KOSTENSTELLE", "CostCentre");
            defaultMappedColumns.Add("INVI_ORI_ARTICLE_NO", "ArticleNo2");
            defaultMappedColumns.Add("INVI_ORI_DESCRIPTION", "Description");
            defaultMappedColumns.Add("INVI_POS_NO", "PositionNumber");
            defaultMappedColumns.Add("INVI_DELIVERY_NO", "DeliveryNoteNumber");
            defaultMappedColumns.Add("INVI_DELIVERY_DATE", "ServiceDate");

            // The ERP dates here are formatted as day.month.year, while INVI_DELIVERY_DATE takes
            // ServiceDate with no explicit format.
            defaultMappedColumns.Add("ERP_LEISTUNGSDATUM", "ServiceDate", format: "dd.MM.yyyy");
            defaultMappedColumns.Add("ERP_LEISTUNGSDATUMENDE", "ServiceDateEnd", format: "dd.MM.yyyy");
            defaultMappedColumns.Add("ERP_LEISTUNGSZEITRAUM", "ServicePeriod");

            defaultMappedColumns.Add("INVI_QUANTITY", "Quantity");
            defaultMappedColumns.Add("INVI_QUANTITY_UNIT", "Unit");

            defaultMappedColumns.Add("INVI_SINGLE_NET_PRICE", "UnitPrice");
            defaultMappedColumns.Add("INVI_TOTAL_EX_CHARGE", "TotalPriceNetBeforeDiscount");

            if (isBookingTable)
            {
                defaultMappedColumns.Add("INVI_TOTAL_NET_PRICE", "PostingNet");
            }
            else
            {
                defaultMappedColumns.Add("INVI_TOTAL_NET_PRICE", "TotalPrice");
            }


            defaultMappedColumns.Add("INVI_TOTAL_QUANTITY", "Quantity");
            defaultMappedColumns.Add("INVI_VAT_KEY", "TaxRateKey");
            defaultMappedColumns.Add("INVI_VAT_RATE", "TaxRate");

            defaultMappedColumns.Add("FIBU_KOSTENSTELLE", "CostCentre");
            defaultMappedColumns.Add("FIBU_SACHKONTO", "PostingAccount");
            defaultMappedColumns.Add("FIBU_MENGE", "Quantity");
            defaultMappedColumns.Add("FIBU_EINZELPREIS", "UnitPrice");

            if (isBookingTable)
            {
                defaultMappedColumns.Add("FIBU_GESAMTPREIS", "PostingNet");
            }
            else
            {
                defaultMappedColumns.Add("FIBU_GESAMTPREIS", "TotalPrice");
            }

            return defaultMappedColumns;
        }

        /// <summary>
        /// Default document-level field mappings. Most dates appear twice, once as dd.MM.yyyy and
        /// once as the ISO-style yyyyMMdd, and ExternalClientNumber feeds five different export
        /// names.
        /// </summary>
        private MappingList GetMappedFieldList()
        {
            MappingList defaultMappedFields = new MappingList();
            //Lieferant
            defaultMappedFields.Add("ELO_LIEFERANT_NAME", "SenderName");
            //Mandant
            defaultMappedFields.Add("ELO_DOKINFOMANDANT", "ExternalClientNumber");

            defaultMappedFields.Add("ELO_NET_SUM", "NetTotal");
            defaultMappedFields.Add("INV_AMOUNT", "Gross");
            defaultMappedFields.Add("INV_COMMENT", "Comment");
            defaultMappedFields.Add("INV_CURRENCY", "CurrencyUnit");
            defaultMappedFields.Add("INV_DATE", "InvoiceDate", format: "dd.MM.yyyy");
            defaultMappedFields.Add("INV_DATE_ISO", "InvoiceDate", format: "yyyyMMdd");
            defaultMappedFields.Add("INV_DELIVERY_DATE", "ServiceDate", format: "dd.MM.yyyy");
            defaultMappedFields.Add("INV_DELIVERY_DATE_ISO", "ServiceDate", format: "yyyyMMdd");
            defaultMappedFields.Add("ERP_LEISTUNGSDATUM", "ServiceDate", format: "dd.MM.yyyy");
            defaultMappedFields.Add("ERP_LEISTUNGSDATUMENDE", "ServiceDateEnd", format: "dd.MM.yyyy");
            defaultMappedFields.Add("ERP_LEISTUNGSDATUM_ISO", "ServiceDate", format: "yyyyMMdd");
            defaultMappedFields.Add("ERP_LEISTUNGSDATUMENDE_ISO", "ServiceDateEnd", format: "yyyyMMdd");
            defaultMappedFields.Add("ERP_LEISTUNGSZEITRAUM", "ServicePeriod");
            defaultMappedFields.Add("INV_DISCOUNT_AMOUNT1", "Discount");
            defaultMappedFields.Add("INV_DISCOUNT_AMOUNT2", "Discount2");
            defaultMappedFields.Add("INV_FRACHTSUM", "InvoiceValueOfGoods");
            defaultMappedFields.Add("INV_FREIGHT_CHARGE", "PackagingAndShipping");
            defaultMappedFields.Add("INV_NUMBER", "InvoiceNumber");
            defaultMappedFields.Add("INV_ORDERNO", "OrderNo");
            defaultMappedFields.Add("INV_DELIVERY_NO", "DeliveryNoteNumber");
            defaultMappedFields.Add("INV_RABATTSUM", "DiscountTotal");
            defaultMappedFields.Add("RE_CITY", "ReceiverCity");
            defaultMappedFields.Add("RE_NAME", "ReceiverName");
            defaultMappedFields.Add("RE_RECIPIENT_NO", "ExternalClientNumber");
            defaultMappedFields.Add("RE_STREET", "ReceiverStreet");
            defaultMappedFields.Add("RE_VAT_ID_NO", "ReceiverVatId");
            defaultMappedFields.Add("RE_ZIPCODE", "ReceiverZip");
            defaultMappedFields.Add("VE_CITY", "SenderCity");
            defaultMappedFields.Add("VE_IBAN", "SenderBankDataFoundOnDocument");
            defaultMappedFields.Add("VE_NAME", "SenderName");
            defaultMappedFields.Add("VE_COUNTRY", "SenderCountry");
            defaultMappedFields.Add("VE_STREET", "SenderStreet");
            defaultMappedFields.Add("VE_VAT_ID_NO", "VatIdOfSender");
            defaultMappedFields.Add("VE_VENDOR_NO", "SupplierRefId");
            defaultMappedFields.Add("VE_RECIPIENT_NO", "ExternalClientNumber");
            defaultMappedFields.Add("VE_ZIPCODE", "SenderZip");
            defaultMappedFields.Add("stat_lieferant", "SupplierRefId");
            defaultMappedFields.Add("stat_mandant", "ExternalClientNumber");
            defaultMappedFields.Add("stat_verifier_datum", "CreationTime");
            return defaultMappedFields;
        }
    }
}
