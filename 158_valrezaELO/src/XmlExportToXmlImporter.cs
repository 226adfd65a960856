/*
 * Builds the XML that an ELO XML importer reads for one captured document: an eloupdatelist root
 * with a single obj element that holds the source GUID, description, type, date, index list, map
 * data, workflow and destination. CreateXmlDocument drives the whole run. Each header value starts
 * from a hard-coded default, can be replaced by a profile custom setting, and is then replaced by
 * a matching entry of the mapping list if one exists. Amounts are sign-corrected before the fields
 * are read. Deleted documents get a fixed rejection folder and a short set of map fields, while
 * other documents get index and map fields from the mapping list, including numbered table rows.
 * The mapping list and its load timestamp are static, so every instance in the process shares
 * them.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.ELO;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using static valreza.ELO.MappingList;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace valreza.ELO
{
    [Programmability("Export an ELO XML-Importer", 999999)]
    public partial class XmlExportToXmlImporter : EloExportBase, IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(XmlExportToXmlImporter));
        #region Fields

        //use a static time to decrease the risc of IO access on the file for each document
        private static DateTime _lastConfigLoad = DateTime.MinValue;
        //use a static list to decrease the risc of IO access on the file for each document
        private static readonly MappingList _mappingByConfigFile = new MappingList();
        #endregion
        #region Profile

        /// <summary>
        /// Profile whose custom settings override the defaults for type, workflow template,
        /// description, index profile and amount conditions. It is dereferenced without a null
        /// check, so it must be set before any builder method runs.
        /// </summary>
        private Profile _profile;

        #endregion Profile

        /// <summary>
        /// Assembles the complete eloupdatelist tree for the given container and returns its root.
        /// Some values come from the container parameter and others from the DocumentContainer
        /// property. Validation failures on the archive key or table mappings throw and abort the
        /// export. Amount sign handling runs after the header strings are computed but before index
        /// and map fields read amounts.
        /// </summary>
        private XElement CreateXmlDocument(valreza.Workflow.Core.DocumentContainer container)
        {
            // Fixed to true, so the explanatory XComment nodes (export note, "Kopfdaten", table
            // and row markers) are written into every generated XML.
            bool debugMode = true;
            string clientExternalNumber = GetClientExternalNumber(container);

            XElement root = new XElement("eloupdatelist");
            root.Add(new XAttribute("ver", "1.0"));

            XElement objElement = new XElement("obj");
            root.Add(objElement);

            if (debugMode)
            {
                objElement.Add(new XComment($"Export aus CaptureThis! {_profile.DisplayName} für ID:{container.ArchiveId} | {container.Barcode} M{clientExternalNumber} {container.SenderNumber}"));
            }

            // "source" muss die ID des Belegs in ELO haben. Einzige Information in der Richtung, die wir zur Verfügung haben,
            // ist die externe GUID im Archiv
            XElement source = new XElement("source");
            // The value is "#" followed by the validated key, so a key "(abc)" becomes "#(abc)".
            // An invalid key throws here, before any other element is built.
            source.Add(new XAttribute("value", "#" + GetAndValidateExternalArchiveKeyForElo(container)));
            objElement.Add(source);

            // These texts feed the description and workflow name. They are read before the amount
            // sign handling below changes any values.
            string senderNo = GetAsText(DocumentContainer, "PersonalAccount");
            string sendername = GetAsText(DocumentContainer, "PersonalAccountNameData");
            string documentNumber = GetDocumentNumber(DocumentContainer);
            string documentDate = GetDocumentDate(DocumentContainer, "dd.MM.yyyy");
            string doctypeNameForExport = GetDoctypeNameForExport(DocumentContainer);
            // The type is resolved before the destination because the destination folder is chosen
            // from the type text.
            string eloDocType = GetTypeValue(clientExternalNumber);
            string workflow_template = GetWorkflowTemplateValue();
            string eloWorkflowName = GetWorkflowText(doctypeNameForExport, documentNumber, sendername, senderNo, documentDate);
            string eloDestinationPath = GetDestinationPathValue(eloDocType);

            //bevor wir die Beträge anpassen mit der ACTION, sorgen wir hier für bereinigte Daten
            ClearSollHaben(container);

            //Manipulation der Beträge auf Grund der PROFILECONFIG
            AdjustAmountsForDoctype(container);

            // The desc value and the workflow name further down use the same resolved text.
            XElement desc = new XElement("desc");
            desc.Add(new XAttribute("value", eloWorkflowName));
            objElement.Add(desc);

            XElement type = new XElement("type");
            type.Add(new XAttribute("value", eloDocType));
            objElement.Add(type);

            // Uses the overload that returns a nullable date. The xdate element is left out
            // entirely when no date is known. Otherwise it is written as eight digits: year,
            // month, day.
            var docDate = GetDocumentDate(container);
            if (docDate != null)
            {
                XElement xdate = new XElement("xdate");
                xdate.Add(new XAttribute("value", docDate.Value.ToString("yyyyMMdd"))); //AnpassenRechnungsdatum
                objElement.Add(xdate);
            }

            // The indexlist and map elements are attached now so that their position among the obj
            // children is fixed. They are filled in the steps that follow.
            XElement indexlist = new XElement("indexlist");
            objElement.Add(indexlist);

            XElement mapElement = new XElement("map");
            objElement.Add(mapElement);

            // These three index entries are always written first. A later AddIndexField with the
            // same name updates an entry instead of adding a second one. If the setting is
            // missing, a placeholder text is passed as its default.
            AddIndexField(indexlist, "ELODOKINFONUMMER", container.ArchiveId);
            AddIndexField(indexlist, "ELODOKINFOPROFIL", _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_EXPORT_DOKINFOPROFIL, "ToDo-Config: ELO_EXPORT_DOKINFOPROFIL"));
            AddIndexField(indexlist, "ELODOKINFOMANDANT", "undefined");

            // A deleted document takes a separate path. The mapping list is not consulted for its
            // index and map fields.
            var _isDeleted = IsDocumentDeleted(container);
            if (_isDeleted)
            {
                // Overrides whatever folder was derived from the type or the mapping file. Every
                // deleted document lands in the same rejection folder.
                eloDestinationPath = "[¶Zur automatischen Ablage¶CaptureThis¶Ausgesteuerte Belege]";

                AddIndexField(indexlist, "BELEGART", doctypeNameForExport);
                // ELODOKINFOPROFIL already exists from above, so AddIndexField replaces its value
                // with ZURÜCKGEWIESEN instead of duplicating it.
                AddIndexField(indexlist, "ELODOKINFOPROFIL", "ZURÜCKGEWIESEN");

                // Each of these map fields is skipped when its value is blank. The change date is
                // formatted as yyyyMMdd and limited to 8 characters.
                AddMapFieldByInternalName(mapElement, "CT_UEBERGABEDATUM_M", "LastChangeOn", maxLength: 8, format: "yyyyMMdd");
                AddMapFieldByInternalName(mapElement, "CT_KOMMENTAR", "DocumentDeletedComment");
                AddMapFieldByInternalName(mapElement, "CT_EXPORTQUELLE", "DataSourceToExport");
                AddMapFieldByInternalName(mapElement, "CT_BENUTZER", "ExportedByUser");



            }
            else
            {
                // BELEGART is added before the mapped index fields. A mapping whose ExportName is
                // BELEGART therefore overwrites this value.
                AddIndexField(indexlist, "BELEGART", doctypeNameForExport);

                if (_mappingByConfigFile.Any())
                {
                    // Header index mappings are the entries with no source table whose parent
                    // element name contains "INDEX".
                    var mappedFields = _mappingByConfigFile.Where(x => string.IsNullOrWhiteSpace(x.SourceTableName) && IsIndexElement(x)).ToArray();
                    if (mappedFields.Any())
                    {
                        ProcessMappingForIndexFields(mappedFields, indexlist);
                    }

                    // Any index mapping that names a source table stops the export with
                    // NotSupportedException. This happens even if header index fields were already
                    // added.
                    var mappedTables = _mappingByConfigFile.Where(x => !string.IsNullOrWhiteSpace(x.SourceTableName) && IsIndexElement(x)).ToArray();
                    if (mappedTables.Any())
                    {
                        //comma-Shit ... bei mehr tabellen in Index, Komma als Trenner,bzw kommt auf die ELO-Index-Keys an, die man braucht. keine Ahnung was hier am sinnvollsten wäre
                        throw new NotSupportedException("Es werden bei Index-Feldern keine Tabellen unterstützt");
                    }
                }
                if (_mappingByConfigFile.Any())
                {
                    // Header map mappings are the entries with no source table whose parent
                    // element name contains "MAP".
                    var mappedHeaderFields = _mappingByConfigFile.Where(x => string.IsNullOrWhiteSpace(x.SourceTableName) && IsMapElement(x)).ToArray();
                    if (mappedHeaderFields.Any())
                    {
                        if (debugMode)
                        {
                            mapElement.Add(new XComment("Kopfdaten"));
                        }

                        ProcessMappingForMapFields(mappedHeaderFields, mapElement);
                    }
                    // Table rows are added whenever the mapping list has entries, even if it has
                    // no header map fields.
                    AddTables(mapElement, debugMode);
                }
            }

            // workflow ... name ist Anzeige im ELO-Client (SmartView)
            XElement workflowlist = new XElement("workflowlist");
            // The template comes from GetWorkflowTemplateValue. The name repeats the desc text and
            // is the label shown in the ELO client.
            XElement workflow = new XElement("workflow");
            workflow.Add(new XAttribute("template", workflow_template));
            workflow.Add(new XAttribute("name", eloWorkflowName));
            workflowlist.Add(workflow);
            objElement.Add(workflowlist);


            // A single destination entry. Its value is either the type-based folder, a mapped
            // path, or the rejection folder for deleted documents.
            XElement destlist = new XElement("destlist");
            destlist.Add(new XElement("destination", new XAttribute("value", eloDestinationPath)));
            objElement.Add(destlist);

            return root;
        }

        /// <summary>
        /// Builds the default text "Doctype Number Sendername (SenderNo), Date", for example
        /// "Rechnung 4711 Muster (70001), dd.MM.yyyy". The profile setting
        /// ELO_EXPORT_DESCRIPTION_VALUE replaces it when not blank, and a non-blank "desc_value"
        /// mapping replaces both. The mapping file therefore has the highest priority.
        /// </summary>
        private string GetWorkflowText(string doctypeNameForExport, string documentNumber, string sendername, string senderNo, string documentDate)
        {
            string eloWorkflowName = doctypeNameForExport + " " + documentNumber + " " + sendername + " (" + senderNo + "), " + documentDate;
            string value = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_EXPORT_DESCRIPTION_VALUE, eloWorkflowName);
            if (!string.IsNullOrWhiteSpace(value))
            {
                eloWorkflowName = value;
            }
            // The field is static readonly and initialised, so this check passes; an empty list
            // simply yields no mapped value.
            if (_mappingByConfigFile != null)
            {
                var mapped = GetMappingByExportElement(_mappingByConfigFile, "desc_value", DocumentContainer);
                if (!string.IsNullOrWhiteSpace(mapped))
                {
                    eloWorkflowName = mapped;
                }
            }

            return eloWorkflowName;
        }

        /// <summary>
        /// Resolves the workflow template in three steps of rising priority: the built-in template
        /// name, then the profile setting ELO_EXPORT_WORKFLOW_TEMPLATE, then a non-blank
        /// "workflow_template" entry from the mapping list.
        /// </summary>
        private string GetWorkflowTemplateValue()
        {
            string workflow_template = @"sidestep.captureThis.output.base";
            string value = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_EXPORT_WORKFLOW_TEMPLATE, workflow_template);
            if (!string.IsNullOrWhiteSpace(value))
            {
                workflow_template = value;
            }

            if (_mappingByConfigFile != null)
            {
                var mapped = GetMappingByExportElement(_mappingByConfigFile, "workflow_template", DocumentContainer);
                if (!string.IsNullOrWhiteSpace(mapped))
                {
                    workflow_template = mapped;
                }
            }

            return workflow_template;
        }

        /// <summary>
        /// Resolves the ELO type shown in the client, starting from "Einkaufsbelege". The setting
        /// is looked up for the client number first and then globally. A non-blank "type_value"
        /// mapping has the last word. Log lines are written only when a step actually changes the
        /// value.
        /// </summary>
        private string GetTypeValue(string clientExternalNumber)
        {
            // type wird angezeigt im ELO-Client, ggf. nach Typ filtern
            string eloDocType = "Einkaufsbelege";
            string value = _profile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.ELO_EXPORT_TYPE, eloDocType, clientExternalNumber);

            if (!string.IsNullOrWhiteSpace(value))
            {
                if (eloDocType != value)
                {
                    _log.InfoFormatOrConsole($"Use {ProfileCustomSettingConstants.ELO_EXPORT_TYPE}={value} from Profile");
                    eloDocType = value;
                }
            }

            if (_mappingByConfigFile != null)
            {
                var mapped = GetMappingByExportElement(_mappingByConfigFile, "type_value", DocumentContainer);
                if (!string.IsNullOrWhiteSpace(mapped))
                {
                    if (eloDocType != mapped)
                    {
                        _log.InfoFormatOrConsole($"Use {mapped}={value} from MappingFile");
                        eloDocType = mapped;
                    }
                }
            }

            return eloDocType;
        }

        /// <summary>
        /// Picks the folder below the fixed CaptureThis profile path. Any type containing
        /// "Belastung" goes to "Belastungen"; every other type goes to "Eingangsrechnung". A
        /// non-blank "destination_value" mapping replaces the whole path.
        /// </summary>
        private string GetDestinationPathValue(string type)
        {
            string BaseFolderType = "Eingangsrechnung";
            if (type.Contains("Belastung"))
            {
                BaseFolderType = "Belastungen";
            }

            var currentELOPath = "[¶Zur automatischen Ablage¶CaptureThis¶Verbuchungsprofile¶" + BaseFolderType + "¶Belege bearbeitet]";

            //ankern im erzeugten WorkflowName/Referenz
            if (_mappingByConfigFile != null)
            {
                var mapped = GetMappingByExportElement(_mappingByConfigFile, "destination_value", DocumentContainer);
                if (!string.IsNullOrWhiteSpace(mapped))
                {
                    currentELOPath = mapped;
                }
            }

            return currentELOPath;
        }

        /// <summary>
        /// Negates amounts in line-item rows marked as debit ("S"), in place in the container.
        /// AdjustAmountsForDoctype then works on these already sign-corrected values.
        /// </summary>
        private void ClearSollHaben(valreza.Workflow.Core.DocumentContainer container)
        {
            try
            {
                foreach (var table in container.LineItemData.Values)
                {
                    // Tables that have no DebitAndCreditSign column are left unchanged.
                    LineItemDataColumn debitAndCreditSignColumn = (LineItemDataColumn)table.GetColumnByInternalName("DebitAndCreditSign");
                    if (debitAndCreditSignColumn == null)
                    {
                        continue;
                    }

                    foreach (LineItemDataRow row in table.Rows)
                    {
                        bool isDebit = false;
                        LineItemDataCell signCell = row[debitAndCreditSignColumn.ColumnName];
                        // The sign can be stored as a value row, in which case its Key is
                        // compared, or as plain text or raw internal value. Only exactly "S"
                        // counts as debit.
                        var debitAndCreditSign = signCell.InternalValue as IValueRow;
                        if (debitAndCreditSign != null)
                        {
                            isDebit = debitAndCreditSign.Key == @"S";
                        }
                        else
                        {
                            isDebit = signCell.Text == @"S" || @"S".Equals(signCell.InternalValue);
                        }
                        if (isDebit)
                        {
                            foreach (LineItemDataCell item in row.LinkedDataCells)
                            {
                                // Only amount cells are flipped. Tax-rate cells are skipped
                                // because a rate keeps its sign. Values that are not decimals are
                                // left as they are. Example: 119.00 becomes -119.00.
                                if (item.IsAmountResult() && !InternalNameFieldMapper.IsTaxRate(item.InternalNameOfField))
                                {
                                    object val = item.InternalValue;
                                    if (val is decimal amount)
                                    {
                                        decimal invertedAmount = amount * -1;
                                        DebugCTTools.WriteLine4Debug($"Invert {item.InternalNameOfField} set {amount} to {invertedAmount}", true);
                                        item.Set(invertedAmount);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are passed to HandleException rather than rethrown here, so whether the
                // export continues depends on that handler.
                HandleException(ex);
            }
        }

        /// <summary>
        /// Reads two optional condition expressions from the profile and evaluates each against the
        /// container. The resulting flags are passed to CreditDebitColumnTableSetter.UpdateAmounts.
        /// A blank setting means its flag stays false.
        /// </summary>
        private void AdjustAmountsForDoctype(valreza.Workflow.Core.DocumentContainer container)
        {
            try
            {
                //Hier: Beträge für S-Konten im Soll, H-Konten negativ, aber immer nur das was tatsächlich erkannt wurde, nicht Negativ suchen
                //.. letztlich ist meine Denke, wenn der Export das Soll/Hat-Netto Beträge sendet, ist es hoffentlich übernehmbar
                string positive = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_EXPORT_AMOUNTS_POSITIVE_FOR_CONDITION, string.Empty);
                string negative = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_EXPORT_AMOUNTS_NEGATIVE_FOR_CONDITION, string.Empty);

                var cond = new DocumentContainerConditionCheck();
                bool makePositiveAmounts = string.IsNullOrWhiteSpace(positive) == false && cond.IsConditionOK(positive, container, null);
                bool makeNegativeAmounts = string.IsNullOrWhiteSpace(negative) == false && cond.IsConditionOK(negative, container, null);

                // If both conditions hold, the configuration is contradictory. An error is logged
                // and no amounts are changed.
                if (makePositiveAmounts & makeNegativeAmounts)
                {
                    _log.Error($"Wrong Configuration for {ProfileCustomSettingConstants.ELO_EXPORT_AMOUNTS_POSITIVE_FOR_CONDITION} or {ProfileCustomSettingConstants.ELO_EXPORT_AMOUNTS_NEGATIVE_FOR_CONDITION}");
                }
                else
                {
                    CreditDebitColumnTableSetter.UpdateAmounts(container, makePositiveAmounts, makeNegativeAmounts);
                }
            }
            catch (Exception exc)
            {
                HandleException(exc);
            }
        }

        /// <summary>
        /// Fills the shared mapping list from the CSV path in the profile, falling back to
        /// "ELO-XML-Importer-Config.csv". A blank path leaves the list untouched. A name shorter
        /// than 7 characters only logs a warning. A missing file throws FileNotFoundException.
        /// </summary>
        private void LoadMappingByConfigFile()
        {
            string configFilePath = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.ELO_Export_Configfile_for_XML_Importer_Layout, "ELO-XML-Importer-Config.csv");
            if (string.IsNullOrWhiteSpace(configFilePath))
            {
                //Configfile not set ... using default behavior. This method has no function then
            }
            else if (configFilePath.Length < 7)
            {
                _log.Warn(configFilePath + " is not a valid FileName");
            }
            else if (File.Exists(configFilePath) == false)
            {
                _log.Error(configFilePath + " not exists");
                throw new FileNotFoundException(configFilePath);
            }
            else
            {
                if (_lastConfigLoad < DateTime.Now.AddMinutes(5)) //5 min sheme to absorb changes without IIS-Restart
                {
                    try
                    {
                        WriteLog("Load " + configFilePath, "Debug");

                        ExportMappingLoader exportMappingLoader = new ExportMappingLoader();
                        // Loads into the static list that every instance reads from. The file is
                        // therefore read for the process, not per document.
                        exportMappingLoader.LoadMapping(configFilePath, _mappingByConfigFile);

                        // A file that yields no mappings is treated as a failure. The timestamp is
                        // not updated, and the exception propagates.
                        if (_mappingByConfigFile.Count <= 0)
                        {
                            throw new OperationCanceledException("At least one mapping is required");
                        }

                        // Set only after a successful load, so a failed load is not recorded as
                        // done.
                        _lastConfigLoad = DateTime.Now; //just on success
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        // Rethrown after logging, so callers see the load failure.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the container's external archive key only if it is non-blank, differs from the
        /// ArchiveId, and is wrapped in parentheses, as in "(guid)". Each failed check throws
        /// OperationCanceledException, which aborts CreateXmlDocument.
        /// </summary>
        private string GetAndValidateExternalArchiveKeyForElo(valreza.Workflow.Core.DocumentContainer container)
        {
            string exaKey = container.ExternalArchiveKey;

            if (string.IsNullOrWhiteSpace(exaKey))
            {
                // On one specific development machine with a debugger attached, execution breaks
                // and a fresh parenthesised GUID is assigned. The exception below is still thrown
                // afterwards.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.RolandLaptop) && System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                    container.ExternalArchiveKey = string.Format("({0})", System.Guid.NewGuid());
                }

                throw new OperationCanceledException("ExternalArchiveKey nicht mit ELO-GUID befüllt!");
            }
            //Wenn external= archiveId dann hat die guid nicht funktioniert, bzw. die holen nebenbei ime vorherigen if die DB3-Beleg-ID als EXA heran, huste, selbst wenn wir das früher gesetzt hätten (leer) wäre hier die ID = EXA
            if (container.ArchiveId == exaKey)
            {
                string errMsg = "ExterneId ist identisch zur DocumentId: " + exaKey;
                WriteLog(errMsg, "Error");

                throw new OperationCanceledException(errMsg);
            }

            if (!exaKey.StartsWith("(") || !exaKey.EndsWith(")"))
            {
                string warnMsg = "ExterneId hat das falsche Format: " + exaKey;
                WriteLog(warnMsg, "Error");

                throw new OperationCanceledException(warnMsg);
            }

            return exaKey;
        }

        /// <summary>
        /// Exports line-item rows for map mappings that name a source table. Mappings are first
        /// filtered by their condition at document level. All remaining mappings must name the same
        /// table; two names, for example "A,B", throw NotSupportedException.
        /// </summary>
        private void AddTables(XElement mapElement, bool writeCommentsToXml)
        {
            var mappedTables = _mappingByConfigFile.Where(x => !string.IsNullOrWhiteSpace(x.SourceTableName) && IsMapElement(x)).ToArray();
            if (mappedTables.Any())
            {
                var cond = new DocumentContainerConditionCheck();
                var mappedColumns = mappedTables.Where(x => cond.IsConditionOK(x.Condition, DocumentContainer)).ToArray();
                if (mappedColumns.Any())
                {
                    var sourceTableNames = mappedColumns.Select(x => x.SourceTableName).Distinct().ToList();
                    if (sourceTableNames.Any() == false)
                    {
                        sourceTableNames.Add("AccountingItems");
                    }
                    if (sourceTableNames.Count > 1)
                    {
                        string tableNames = string.Join(",", sourceTableNames); //wie lautet der/die default/-Tabellenname/n??
                        throw new NotSupportedException("Es wird aktuell nur eine Tabelle für den EXPORT unterstützt. Es wurden aber folgende Tabellen konfiguriert: " + tableNames);
                    }

                    // Only one table name can reach this point.
                    ProcessMappingForMapTables(mappedColumns, mapElement, sourceTableNames.FirstOrDefault(), writeCommentsToXml);
                }
                else
                {
                    // If every table mapping was filtered out by its condition, nothing is written
                    // and only a debug line is logged.
                    WriteLog($"Keine Tabellen mehr durch 'Export-Bedingungen' für den Export ausgewählt (Vorher: {mappedTables.Length})", "Debug");
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring test on the parent element name. A null parent element counts
        /// as not matching.
        /// </summary>
        private bool IsMapElement(Mapping mapping)
        {
            return mapping.ParentElement?.ToUpper().Contains("MAP") ?? false;
        }

        /// <summary>
        /// Same test as IsMapElement, but for "INDEX". A name such as "indexlist" matches.
        /// </summary>
        private static bool IsIndexElement(Mapping mapping)
        {
            return mapping.ParentElement?.ToUpper().Contains("INDEX") ?? false;
        }

        /// <summary>
        /// Adds an index element, or updates the value of an existing one with the same name.
        /// Because this method never adds a duplicate name, the lookup finds at most one element.
        /// </summary>
        private static void AddIndexField(XElement indexListElement, string name, string value)
        {
            var nodes = indexListElement.Elements().SingleOrDefault(x => x.Attributes().Any(y => y.Name == "name" && y.Value == name));
            if (nodes != null)
            {
                var attribute = nodes.Attributes().Single(x => x.Name == "value");
                attribute.Value = value;
                return;
            }

            indexListElement.Add(new XElement("index",
                  new XAttribute("mode", "new"),
                  new XAttribute("name", name),
                  new XAttribute("value", value)));
        }

        /// <summary>
        /// Always appends a data element, so repeated keys produce repeated entries. The element
        /// passed in is the map element, despite the parameter name.
        /// </summary>
        private static void AddMapField(XElement indexListElement, string name, string value)
        {
            indexListElement.Add(new XElement("data",
                  new XAttribute("key", name),
                  new XAttribute("value", value)));
        }

        /// <summary>
        /// Reads the internal field as text, with optional length limit, row and format. Blank
        /// values are skipped rather than written empty.
        /// </summary>
        private void AddIndexFieldByInternalName(XElement indexListElement, string exportName, string internalFieldName, int? maxLength = null,
            LineItemDataRow row = null, string format = null)
        {
            string value = GetAsText(DocumentContainer, internalFieldName, maxLength, row, format);
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }
            AddIndexField(indexListElement, exportName, value);
        }

        /// <summary>
        /// Same as AddIndexFieldByInternalName, but writes to the map element.
        /// </summary>
        private void AddMapFieldByInternalName(XElement indexListElement, string exportName, string internalFieldName, int? maxLength = null,
            LineItemDataRow row = null, string format = null)
        {
            string value = GetAsText(DocumentContainer, internalFieldName, maxLength, row, format);
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }
            AddMapField(indexListElement, exportName, value);
        }

        /// <summary>
        /// Writes header index fields. Mappings whose Value is "Custom", whose condition fails, or
        /// whose value GetValue cannot produce are skipped. Because AddIndexField updates by name,
        /// a later mapping with the same ExportName overwrites an earlier one.
        /// </summary>
        private void ProcessMappingForIndexFields(Mapping[] mappedFields, XElement indexListElement)
        {
            if (mappedFields.Any())
            {
                var cond = new DocumentContainerConditionCheck();

                foreach (var mapping in mappedFields)
                {
                    if (mapping.Value == "Custom")
                    {
                        continue;
                    }
                    if (cond.IsConditionOK(mapping.Condition, DocumentContainer))
                    {
                        if (!GetValue(mapping, null, out string stringValue))
                        {
                            continue;
                        }
                        AddIndexField(indexListElement, mapping.ExportName, stringValue);
                    }
                }
            }
        }

        /// <summary>
        /// Same filtering as ProcessMappingForIndexFields, but writes to the map element. Map
        /// entries are appended, so equal ExportNames appear more than once.
        /// </summary>
        private void ProcessMappingForMapFields(Mapping[] mappedFields, XElement indexListElement)
        {
            if (mappedFields.Any())
            {
                var cond = new DocumentContainerConditionCheck();

                foreach (var mapping in mappedFields)
                {
                    if (mapping.Value == "Custom")
                    {
                        continue;
                    }
                    if (cond.IsConditionOK(mapping.Condition, DocumentContainer))
                    {
                        if (!GetValue(mapping, null, out string stringValue))
                        {
                            continue;
                        }
                        AddMapField(indexListElement, mapping.ExportName, stringValue);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one numbered set of map entries per row of the named table, checking each
        /// mapping's condition against that row. The key is ExportName plus the row counter.
        /// </summary>
        private void ProcessMappingForMapTables(Mapping[] mappedColumns, XElement indexListElement, string sourceTableName, bool writeCommentsToXml)
        {
            if (mappedColumns.Any())
            {
                var dataTable = DocumentContainer.GetTableByInternalName(sourceTableName);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    if (writeCommentsToXml)
                    {
                        indexListElement.Add(new XComment("Start " + dataTable.TableName));
                    }
                    // The counter advances only for rows that produced at least one entry. If rows
                    // 1 and 3 produce values and row 2 produces none, their keys end in 1 and 2. A
                    // "Zeile" comment is still written for every row, so the same number can
                    // appear twice.
                    int i = 1;
                    foreach (LineItemDataRow row in dataTable.Rows)
                    {
                        if (writeCommentsToXml)
                        {
                            indexListElement.Add(new XComment("Zeile " + i.ToString()));
                        }
                        bool additionWasMade = false;
                        var cond = new DocumentContainerConditionCheck();
                        foreach (var mapping in mappedColumns)
                        {
                            if (mapping.Value == "Custom")
                            {
                                continue;
                            }
                            if (cond.IsConditionOK(mapping.Condition, DocumentContainer, row))
                            {
                                if (!GetValue(mapping, row, out string stringValue))
                                {
                                    continue;
                                }
                                AddMapField(indexListElement, mapping.ExportName + i.ToString(), stringValue);
                                additionWasMade = true;
                            }
                        }

                        if (additionWasMade)
                            i++;
                    }

                    // This end marker is added whether or not the other debug comments are
                    // written.
                    indexListElement.Add(new XComment("End " + dataTable.TableName));
                }
                else
                {
                    //kein Abbruch vom Export ...  Alternativ geht Layout-Informationen aus DocumentContainer nutzen
                    string warning = $"No Data for Table: {sourceTableName} write Data from Document";
                    // A missing or empty table does not stop the export. Each mapping is written
                    // once with suffix 1, using document-level values and conditions because no
                    // row is passed.
                    _log.Warn(warning);

                    if (writeCommentsToXml)
                    {
                        indexListElement.Add(new XComment(warning));
                    }

                    var cond = new DocumentContainerConditionCheck();
                    foreach (var mapping in mappedColumns)
                    {
                        if (mapping.Value == "Custom")
                        {
                            continue;
                        }
                        if (cond.IsConditionOK(mapping.Condition, DocumentContainer))
                        {
                            if (!GetValue(mapping, null, out string stringValue))
                            {
                                continue;
                            }
                            AddMapField(indexListElement, mapping.ExportName + 1.ToString(), stringValue);
                        }
                    }
                }
            }
        }
    }
}
