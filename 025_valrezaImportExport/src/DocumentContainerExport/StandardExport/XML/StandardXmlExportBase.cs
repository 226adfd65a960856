/*
 * Writes a document container's files and an XML meta file describing it into an output directory.
 * Process checks the container and doc type, copies each non-ignored document file, then has
 * ExportToFile build a Documents/Document tree. Its Fields and Tables come from the CSV export
 * configuration files returned by GetConfigFiles, and a post-export action runs last. Process sets
 * _profile, _exportFieldHelper and _doNotWriteEmptyElements, and the private helpers read them, so
 * the helpers only work once Process has assigned them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using Ninject;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport.XML
{
    /// <summary>
    /// Subclasses supply the configuration file list; this class does the whole XML export and
    /// replaces the normal export through IPreExportFileProcessing.
    /// </summary>
    public abstract class StandardXmlExportBase : StandardExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardXmlExportBase));
        /// <summary>
        /// Created anew for each Process call from the current profile and container; it provides
        /// field lookup and value formatting to every helper below.
        /// </summary>
        private ExportFieldHelperService _exportFieldHelper;
        /// <summary>
        /// Kept for GetDocumentField, which reads the recognition-source priority list from it.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// After the loop in Process this holds the path of the last document file written, not the
        /// first.
        /// </summary>
        public string DocumentFilePath { get; private set; }
        /// <summary>
        /// Path of the XML meta file, built with the profile's file name suffix.
        /// </summary>
        public string MetaFilePath { get; private set; }

        /// <summary>
        /// Writes the document files, then the meta XML, then runs the post-export action, in that
        /// order; on any exception the error is logged and rethrown.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);

            // Set before the doc-type check, so an unsupported document also suppresses the normal
            // export and produces no output at all.
            skipNormalExport = true; //StandardXmlExportBase überschreibt den Normalexport
            _profile = profile;
            var document = documentContainer as DocumentContainer;
            // Anything other than a DocumentContainer, including null, is rejected before any file
            // is written.
            if (document == null)
                throw new ArgumentException($"Parameter {nameof(documentContainer)} is no {nameof(DocumentContainer)}");
            _exportFieldHelper = new ExportFieldHelperService(profile, document);

            try
            {
                // Returns silently for unsupported doc types; no file and no log entry is produced
                // here.
                if (!IsDocumentDoctypeSupportedByThisExport(document))
                    return;

                Stopwatch stopwatch = Stopwatch.StartNew();

                Setup(document, "Standard XML Export");

                // Defaults to true when the profile has no value; AddFields and AddTable then drop
                // elements whose value is blank.
                _doNotWriteEmptyElements =
                    profile.GetCustomSettingValue<bool>(
                        ProfileCustomSettingConstants.XML_EXPORT_DO_NOT_WRITE_EMPTY_ELEMENTS,
                        true);

                // From here on the returned directory is used for both the document files and the
                // meta file.
                directoryName = PrepareOutputDirectory(directoryName, profile, document);

                PrepareContainer(document, profile);

                DocumentFileExportHelper documentFileExportHelper = new DocumentFileExportHelper(profile, document);

                // Export Document Files:

                var firstDocumentFile = string.Empty;
                {
                    ResetFieldNames(document);

                    foreach (DocumentContainerFile documentFile in document.DocumentFiles)
                    {
                        // Ignored files are only logged at Debug level and are neither written nor
                        // counted as the first file.
                        if (documentFile.IgnoreInExport())
                        {
                            WriteLog("Ignore: " + documentFile.FullDetails + " in Export", "Debug");
                            continue;
                        }


                        DocumentFilePath = documentFileExportHelper.WriteDocument(
                            directoryName,
                            this.WriteLog,
                            documentFile);

                        // Each written file is registered under its file type, so the last file of
                        // a given type wins.
                        SetFileNameByFileType(document, DocumentFilePath, documentFile.GetFileType());

                        // Only the first written file goes to SetFileName and to the post-export
                        // action; if every file is ignored, an empty string is passed on.
                        if (string.IsNullOrEmpty(firstDocumentFile))
                        {
                            SetFileName(document, DocumentFilePath);
                            firstDocumentFile = DocumentFilePath;
                        }
                    }
                }

                // ---

                // Export Meta File:
                {
                    // Uses "xml" as the meta file suffix unless the profile configures another
                    // one.
                    string exportedXmlFileExtension = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_DataExport_ExportXml_FileNameSuffix, "xml");
                    MetaFilePath = documentFileExportHelper.CreateFileName(directoryName, exportedXmlFileExtension);

                    // Runs after the document files are written, so the paths passed to
                    // SetFileName and SetFileNameByFileType are already known when the meta file
                    // is built.
                    ExportToFile(profile, MetaFilePath, document);
                    WriteLog(string.Format("Dokument wurde exportiert nach: {0}", MetaFilePath), "Info");
                }
                // ---

                {
                    // Receives the first document file and the meta file path, both written by the
                    // steps above.
                    PostExportAction postExportAction = new PostExportAction();
                    postExportAction.Run(profile, firstDocumentFile, MetaFilePath, WriteLog);
                }

                stopwatch.Stop();
                WriteLog("XML-Export in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed), "Debug");
            }
            catch (Exception e)
            {
                // The full exception text is logged before it is rethrown, so callers still see
                // the failure.
                WriteLog(e.ToString(), "Error");
                throw;
            }
        }

        /// <summary>
        /// Builds and saves a tree of the form Documents/Document/(Fields, Tables); without
        /// configuration files the Document element stays empty but is still saved.
        /// </summary>
        private void ExportToFile(
            Profile profile,
            string targetMetaFileName,
            DocumentContainer document)
        {
            // Removes any previous meta file before the new one is written.
            if (File.Exists(targetMetaFileName))
                File.Delete(targetMetaFileName);
            _log.InfoFormat("Write to: '{0}'", targetMetaFileName);

            var documentElement = new XElement("Document");

            ICollection<string> configFiles = GetConfigFiles(profile);
            configFiles = FilterConfigFilesByProfile(profile, configFiles);

            if (configFiles.Any())
            {
                CsvImportExportSettingsCreator settingsCreator = new CsvImportExportSettingsCreator();

                XElement effectiveFieldsElement = new XElement("Fields");

                // ArchiveId holds the document id and is added before any configured field, so
                // HasDoublette later drops a configured field that is also named ArchiveId.
                var fieldElem = new XElement("Field", document.Header.DocumentId);
                effectiveFieldsElement.Add(fieldElem);

                {
                    fieldElem.Add(new XAttribute("Name", "ArchiveId"));

                    // The diagnostic attributes appear only on developer, test or automated test
                    // machines, as in ExtendFieldElemetForCompareTests.
                    if (DebugTools.IsDeveloperPC() || DebugTools.IsTestPC() ||
                        DebugTools.IsAutomatedTestServer())
                    {
                        fieldElem.Add(new XAttribute("InternalName", string.Empty));
                        fieldElem.Add(new XAttribute("RecognitionSource", RecognitionSource.Automatic));
                        fieldElem.Add(new XAttribute("ValidationState", ValidityState.Unknown));
                        fieldElem.Add(new XAttribute("AddedByExport", true.ToString()));
                    }
                }

                var effectiveTablesElement = new XElement("Tables");

                bool writeDisplayName = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_WRITE_DISPLAYNAME_TO_XML, false);
                // All configuration files add into the same Fields and Tables elements. Fields are
                // deduplicated by Name across files, but tables are appended once per matching
                // configuration without such a check.
                foreach (string configFile in configFiles)
                {
                    CSVImportExportSettings exportSettings = settingsCreator.CreateFromConfigurationFile(configFile);

                    AddFields(
                        effectiveFieldsElement,
                        document,
                        exportSettings,
                        writeDisplayName);

                    AddTables(
                        effectiveTablesElement,
                        document,
                        exportSettings);
                }

                var fieldsElement = new XElement("Fields");
                // Copies the collected field elements into the Fields element that goes into the
                // document.
                fieldsElement.Add(effectiveFieldsElement.Elements());

                documentElement.Add(fieldsElement);
                documentElement.Add(effectiveTablesElement);
            }
            else
            {
                var message = "No config Files for Export!";
                _log.ErrorFormat(message);
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
            }

            var documentsElement = new XElement("Documents");
            documentsElement.Add(documentElement);

            FileInfo targetMetaFile = new FileInfo(targetMetaFileName);
            // Creates the target directory when it is missing, because XElement.Save does not
            // create directories.
            if (targetMetaFile.Directory != null && (!targetMetaFile.Directory.Exists))
            {
                targetMetaFile.Directory.Create();
            }

            documentsElement.Save(targetMetaFileName);
        }

        /// <param name="exportSettings">CSV-Exportvorlage</param>
        /// <param name="container">aktueller Beleg</param>
        private XElement AddTables(
            XElement tablesElement,
            DocumentContainer container,
            CSVImportExportSettings exportSettings)
        {
            return AddTables(tablesElement, container.LineItemData.Values, exportSettings);
        }

        private XElement AddTables(
            XElement tablesElement,
            ICollection<LineItemDataTable> tables,
            CSVImportExportSettings exportSettings)
        {
            if (tables == null) throw new ArgumentNullException(nameof(tables));

            // Sorting by TableId keeps the order of the tables in the output the same from run to
            // run.
            foreach (var lineItemDataTable in tables.OrderBy(x => x.TableId))
            {
                // A table is exported only when it has a name, at least one row, and at least one
                // configuration field carries exactly that table name; otherwise it is just logged
                // at Debug.
                if (!string.IsNullOrEmpty(lineItemDataTable.TableName) && lineItemDataTable.Rows.Count > 0 &&
                    exportSettings.FieldSettings.Fields.Any(x => x.TableName == lineItemDataTable.TableName))
                {
                    XElement linesElement = AddTable(lineItemDataTable, exportSettings);
                    XElement tableElement = new XElement("Table", linesElement);

                    // Single throws if the configuration has no "Zeilentyp" entry or more than
                    // one. That entry's DefaultValue becomes the Name attribute, so the exported
                    // table name comes from the configuration and not from the recognised table.
                    string newTableName = exportSettings.FieldSettings.Fields
                        .Single(x => x.DestinationFieldname == "Zeilentyp").DefaultValue;

                    tableElement.Add(new XAttribute("Name", newTableName));
                    tablesElement.Add(tableElement);
                }
                else
                {
                    _log.DebugFormat(
                        "Tabelle {0} passt nicht zu dieser Konfiguration",
                        lineItemDataTable.TableName);
                }
            }

            return tablesElement;
        }

        private static string GetTableNameForExport(LineItemDataTable lineItemDataTable)
        {
            return lineItemDataTable.TableName;
        }

        /// <summary>
        /// Builds one Line element per row, each holding a LineItem for every table-bound
        /// configuration entry.
        /// </summary>
        private XElement AddTable(
            LineItemDataTable table,
            CSVImportExportSettings exportSettings)
        {
            var tableLinesElement = new XElement("Lines");

            if (table.Rows != null)
            {
                // Rows are written in ascending Index order, whatever order they are stored in.
                foreach (LineItemDataRow row in table.Rows.OrderBy(x=>x.Index))
                {
                    XElement lineElement = new XElement("Line");
                    // A row without linked cells still produces an empty Line element, which is
                    // added below.
                    if (row.LinkedDataCells != null)
                    {
                        foreach (CSVImportExportField fieldConfiguration in exportSettings.FieldSettings.Fields)
                        {
                            // Configuration entries without a TableName are header fields and are
                            // handled by AddFields instead.
                            if (!string.IsNullOrWhiteSpace(fieldConfiguration.TableName))
                            {
                                LineItemDataCell cell = null;

                                string sourceFieldNameExpectedInternalName = fieldConfiguration.SourceFieldname;
                                // SourceFieldname may list alternatives separated by ',' or ';'.
                                // For "Menge;Anzahl" the code tries the internal name "Menge",
                                // then the column name "Menge", then both lookups for "Anzahl",
                                // and the first cell found wins.
                                string[] sourceFieldNamesExpectedInternalName =
                                    sourceFieldNameExpectedInternalName.Split(
                                        new[] {',', ';'},
                                        StringSplitOptions.RemoveEmptyEntries);

                                // If the source name is blank, cell stays null and the formatter
                                // is still called with it.
                                if (sourceFieldNamesExpectedInternalName.Any())
                                {
                                    {
                                        foreach (var fieldNameExpectedInternalName in
                                            sourceFieldNamesExpectedInternalName)
                                        {
                                            cell = row.GetCellByInternalName(fieldNameExpectedInternalName);

                                            if (cell == null)
                                                cell = row
                                                    .GetCellByColumnName(
                                                        fieldNameExpectedInternalName);

                                            if (cell != null)
                                                break;
                                        }
                                    }
                                }

                                XElement lineItemElement =
                                    CreateLineItemElement(cell, fieldConfiguration);

                                // When empty elements are suppressed, a blank LineItem is omitted,
                                // but its Line is kept.
                                if (_doNotWriteEmptyElements && string.IsNullOrWhiteSpace(lineItemElement.Value))
                                    continue;

                                lineElement.Add(lineItemElement);
                            }
                        }
                    }

                    tableLinesElement.Add(lineElement);
                }
            }

            return tableLinesElement;
        }

        /// <summary>
        /// Formats the cell with the configuration (as a string when FieldType is string), turns a
        /// null result into "", and names the element after DestinationFieldname.
        /// </summary>
        private XElement CreateLineItemElement(LineItemDataCell cell,
            CSVImportExportField conf)
        {
            bool toString = conf.FieldType == typeof(string);
            string value = (_exportFieldHelper.FormatterService.GetFormattedValue(
                cell,
                conf, false, toString)?.ToString() ?? "");

            var lineItemElement = new XElement("LineItem", value);
            lineItemElement.Add(new XAttribute("ColumnName", conf.DestinationFieldname));

            return lineItemElement;
        }

        /// <summary>
        /// Adds one Field per configuration entry, unless it is skipped, empty or a duplicate. It
        /// tries the matching document field first and then the helper's computed value, then
        /// applies defaults and the empty-element rule.
        /// </summary>
        private XElement AddFields(
            XElement fieldsElement,
            DocumentContainer document,
            CSVImportExportSettings exportSettings,
            bool writeDisplayName)
        {
            try
            {
                foreach (var fieldConfiguration in exportSettings.FieldSettings.Fields)
                {
                    XElement fieldElement = null;

                    var columnName = fieldConfiguration.SourceFieldname;

                    // "Zeilentyp" and "ReferenzTabellenname" entries describe tables, not header
                    // fields; AddTables reads "Zeilentyp" as the table name.
                    if (IgnoreConfigForFields(columnName) || IgnoreConfigForFields(fieldConfiguration.DestinationFieldname))
                        continue;

                    DocumentField documentField = null;
                    if (!string.IsNullOrWhiteSpace(columnName))
                    {
                        documentField = GetDocumentField(document, columnName);

                        if (documentField != null)
                        {
                            fieldElement = CreateFieldElement(
                                documentField,
                                fieldConfiguration,
                                writeDisplayName);
                        }
                    }

                    // Used when no source name is given or no document field was found; the value
                    // then comes from GetValueFromField.
                    if (fieldElement == null)
                        fieldElement = CreateFieldElement(
                            document,
                            fieldConfiguration,
                            writeDisplayName);

                    // Diagnostic attributes are added before the emptiness check, so they do not
                    // count toward Value.
                    ExtendFieldElemetForCompareTests(
                        fieldElement,
                        document,
                        fieldConfiguration,
                        documentField);

                    // For a blank value, table-bound entries are dropped unless TryFieldAfterTable
                    // is set. Others fall back to DefaultValue, and they are dropped only if that
                    // is blank too and empty elements are suppressed.
                    if (string.IsNullOrWhiteSpace(fieldElement.Value))
                    {
                        if (!string.IsNullOrWhiteSpace(fieldConfiguration.TableName) &&
                            !fieldConfiguration.TryFieldAfterTable)
                        {
                            continue;
                        }

                        fieldElement.Value = fieldConfiguration.DefaultValue;
                        if (string.IsNullOrWhiteSpace(fieldElement.Value))
                        {
                            if (_doNotWriteEmptyElements)
                                continue;
                        }
                    }

                    // Deduplication is by the Name attribute, so the first configuration file that
                    // yields a field keeps it. With the V12 list, a name in both Buchungsdaten and
                    // Positionsdaten keeps the Buchungsdaten value.
                    if (!HasDoublette(fieldElement, fieldsElement))
                    {
                        _log.InfoFormatOrConsole(
                            $"Found {fieldElement} by {columnName} from {exportSettings.Description}");
                        fieldsElement.Add(fieldElement);
                    }
                    else
                    {
                        _log.DebugFormatOrConsole(
                            $"Skipped {fieldElement} by {columnName} from {exportSettings.Description}");
                    }
                }

                return fieldsElement;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                    _log.Error(
                        "Fehler beim Erstellen des XML Knoten Index-Datensatzes (" +
                        document.Header.DocumentId + "): " + ex);
            }

            return null;
        }

        /// <summary>
        /// Resolves a source name to a document field. A list of names is resolved by
        /// recognition-source priority, a single name by direct lookup.
        /// </summary>
        private DocumentField GetDocumentField(
            DocumentContainer document,
            string columnName)
        {
            DocumentField documentField = null;

            string[] otherColumNames = columnName.Split(
                new[] {',', ';'},
                StringSplitOptions.RemoveEmptyEntries);

            // With several names, only fields with non-blank text count, and for each recognition
            // source the first such name in the list is kept.
            if (otherColumNames.Length > 1)
            {
                var sourcesFromAllFields =
                    new Dictionary<RecognitionSource, DocumentField>();

                foreach (string otherColumnName in otherColumNames)
                {
                    var field = _exportFieldHelper.GetField(
                        document,
                        otherColumnName.Trim());

                    if (field != null)
                        documentField =
                            document.GetDocumentField(field);
                    if (documentField != null && !string.IsNullOrWhiteSpace(documentField.Text))
                    {
                        RecognitionSource documentFieldRecognitionSource =
                            documentField.RecognitionSource;
                        if (!sourcesFromAllFields.ContainsKey(
                                documentFieldRecognitionSource))
                        {
                            sourcesFromAllFields[
                                    documentFieldRecognitionSource]
                                = documentField;
                        }
                    }
                }

                // No candidate with text yields null, so AddFields falls back to the computed
                // value.
                if (sourcesFromAllFields.Count == 0)
                {
                    return null;
                }

                if (sourcesFromAllFields.Count == 1)
                {
                    return sourcesFromAllFields.FirstOrDefault().Value;
                }
                else
                {
                    // The profile's ordered source list, or the default order, decides among
                    // several candidates. For "A;B" with A recognised by source X and B by source
                    // Y, the order "Y,X" returns B; entries that do not parse as RecognitionSource
                    // are skipped.
                    var prioritiesFromProfile =
                        _profile
                            .GetCustomSettingValues(
                                ProfileCustomSettingConstants
                                    .OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());
                    foreach (string recognitionSourceString in prioritiesFromProfile)
                    {
                        if (Enum.TryParse(
                            recognitionSourceString,
                            out RecognitionSource prioritizedSource))
                        {
                            DocumentField freeText;
                            if (sourcesFromAllFields.TryGetValue(
                                prioritizedSource,
                                out freeText))
                            {
                                {
                                    _log.InfoFormatOrConsole(
                                        $"Select {freeText} by {freeText.RecognitionSource} out of {columnName}");
                                    return freeText;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A single name is used as given, without the Trim applied to list entries.
                var field =
                    _exportFieldHelper.GetField(document, columnName);

                if (field != null)
                    documentField =
                        document.GetDocumentField(field);
            }

            return documentField;
        }

        /// <summary>
        /// Adds InternalName, RecognitionSource, ValidationState and AddedByExport for comparison
        /// tests, only on developer, test or automated test machines. AddedByExport is true only
        /// when the configuration has no source name.
        /// </summary>
        private void ExtendFieldElemetForCompareTests(XElement fieldElement, DocumentContainer document,
            CSVImportExportField config, DocumentField documentField)
        {
            if (!DebugTools.IsDeveloperPC() && !DebugTools.IsTestPC() && !DebugTools.IsAutomatedTestServer())
                return;

            if (string.IsNullOrWhiteSpace(config.SourceFieldname))
            {
                fieldElement.Add(new XAttribute("InternalName", string.Empty));
                fieldElement.Add(new XAttribute("RecognitionSource", RecognitionSource.Unknown));
                fieldElement.Add(new XAttribute("ValidationState", ValidityState.Unknown));
                fieldElement.Add(new XAttribute("AddedByExport", true.ToString()));
                return;
            }

            // Looks the field up by SourceFieldname when it was not found via GetDocumentField,
            // for example when a list of names yielded nothing.
            if (documentField == null)
            {
                documentField =
                    document.GetDocumentField(config.SourceFieldname);
            }

            if (documentField == null)
            {
                fieldElement.Add(new XAttribute("InternalName", config.SourceFieldname));
                fieldElement.Add(new XAttribute("RecognitionSource", RecognitionSource.Unknown));
                fieldElement.Add(new XAttribute("ValidationState", ValidityState.Unknown));
                fieldElement.Add(new XAttribute("AddedByExport", false.ToString()));
            }
            else
            {
                fieldElement.Add(new XAttribute("InternalName", documentField.InternalNameOfField ?? string.Empty));
                fieldElement.Add(new XAttribute("RecognitionSource", documentField.RecognitionSource.ToString()));
                fieldElement.Add(new XAttribute("ValidationState", documentField.Validity.State.ToString()));
                fieldElement.Add(new XAttribute("AddedByExport", false.ToString()));
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive.
        /// </summary>
        private static bool IgnoreConfigForFields(string columnName)
        {
            var result = columnName.Equals("Zeilentyp") ||
                         columnName.Equals("ReferenzTabellenname");
            return result;
        }

        private static bool IgnoreInExport(DocumentField documentField)
        {
            if (documentField.InternalNameOfField.IsFullText())
                return true;

            return false;
        }

        /// <summary>
        /// Reports whether fieldsElement already holds an element with the same Name. On a
        /// developer PC with a debugger attached it breaks once when the stored and new values
        /// differ.
        /// </summary>
        private static bool HasDoublette(XElement fieldElement, XElement fieldsElement)
        {
            bool hasFound = false;

            XAttribute fieldAttributeName =
                fieldElement.Attributes().FirstOrDefault(a => a.Name == "Name");
            if (fieldAttributeName != null)
            {
                string fieldName = fieldAttributeName.Value;
                var doublettes = fieldsElement.Elements().Where(x =>
                {
                    XAttribute columnAttributeName = x.Attributes().FirstOrDefault(a => a.Name == "Name");
                    if (columnAttributeName != null)
                    {
                        var elementName = columnAttributeName.Value;
                        return elementName == fieldName;
                    }

                    return true;
                }).ToList();

                if (doublettes.Any())
                {
                    if (DebugTools.IsDeveloperPC())
                    {
                        foreach (var doublette in doublettes)
                        {
                            if (doublette.Value != fieldElement.Value)
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Feldwerte sind nicht identisch!");
                            }
                        }
                    }

                    hasFound = true;
                }
            }

            return hasFound;
        }

        /// <summary>
        /// Formats a recognised document field, as a string when FieldType is string, and turns a
        /// null result into "".
        /// </summary>
        private XElement CreateFieldElement(DocumentField documentField, CSVImportExportField config, bool writeDisplayName)
        {
            bool toString = config.FieldType == typeof(string);
            string value = (_exportFieldHelper.FormatterService.GetFormattedValue(documentField,
                    config, false, toString)?.ToString() ?? "");

            return CreateFieldElement(config, value, writeDisplayName);
        }

        /// <summary>
        /// Builds the value through the helper from the whole container when no single document
        /// field supplied it; a null result becomes "".
        /// </summary>
        private XElement CreateFieldElement(DocumentContainer document, CSVImportExportField config, bool writeDisplayName)
        {
            bool toString = config.FieldType == typeof(string);
            string value = (_exportFieldHelper.GetValueFromField(document, config, config.SourceFieldname, true, toString, true)?.ToString() ?? "");

            return CreateFieldElement(config, value, writeDisplayName);
        }

        /// <summary>
        /// The element is named after DestinationFieldname. With writeDisplayName set, the field
        /// service is resolved from the kernel on each call and searched by internal name, then by
        /// GetField. When neither finds the field, DestinationFieldname is also used as the display
        /// name.
        /// </summary>
        private static XElement CreateFieldElement(
            CSVImportExportField config,
            string exportValue, bool writeDisplayName)
        {
            var field = new XElement("Field", exportValue);
            field.Add(new XAttribute("Name", config.DestinationFieldname));
            if (writeDisplayName)
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var fieldForDisplayName = fieldService.GetFieldByInternalName(config.SourceFieldname) ?? fieldService.GetField(config.SourceFieldname);
                if (fieldForDisplayName != null)
                {
                    field.Add(new XAttribute("Displayname", fieldForDisplayName.DisplayName));
                }
                else
                {
                    field.Add(new XAttribute("Displayname", config.DestinationFieldname));
                }
            }

            return field;
        }
        /// <summary>
        /// Overwritten from the profile in each Process call before any helper reads it.
        /// </summary>
        private bool _doNotWriteEmptyElements = true;
    }
}
