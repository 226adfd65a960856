/*
 * Brings the stored line item tables, their line item types and the doctype assignments into line
 * with the table definitions from TableDefinitionHelper. The main entry point runs a fixed
 * sequence: it creates tables for definitions that have none, then updates the tables that exist,
 * assigns tables to doctypes, deletes types that no table references, splits types shared by
 * several tables into per-table copies, and finally adds or renames the types each definition
 * lists. One list of tables is loaded once at the start and is shared and changed along the way,
 * so created tables and cloned types are visible to later steps. The forceUpdate flag reaches the
 * update step through a field, not a parameter. A separate public method removes doctype table
 * assignments that no definition allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Translation.Domain;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems
{
    public class TableStandardizer : ServiceBase.ServiceBase, ITableStandardizer
    {
        private readonly ILineItemService _lineItemService;
        private readonly IDoctypeService _doctypeService;
        private readonly ITranslationService _translationService;
        /// <summary>
        /// Set at the start of each AddOrUpdateTablesToStandardTableDefinitions call and read only
        /// in UpdateLineItemTable, so it keeps the value from the last call.
        /// </summary>
        private bool _forceUpdate;

        public TableStandardizer(ILineItemService lineItemService,
            ITranslationService translationService, IDoctypeService doctypeService)
        {
            _lineItemService = lineItemService;
            // Only the translation service has a fallback: when null is passed it is resolved from
            // the IoC kernel, while the other two services are stored as given.
            _translationService = translationService ??
                                  AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            _doctypeService = doctypeService;
        }

        /// <summary>
        ///     Prüft für jede StandardizedLineItem ob dazugehörige Line.LineItems vorhanden sind und legt diese ggf. neu an.
        /// </summary>
        public void AddOrUpdateTablesToStandardTableDefinitions(bool forceUpdate = false)
        {
            _forceUpdate = forceUpdate;
            // This list is shared by the later steps; CreateLineItemTable appends new tables to
            // it, and DuplicateSeveralTimesUsedLineItemTypes edits the Types of its entries.
            var existingTables = _lineItemService.GetTables();
            var tableDefinitions = TableDefinitionHelper.GetAllTableDefinitions();
            var tableDefinitionsThatNotExist = GetTableDefinitionsThatNotExist(tableDefinitions, existingTables);
            LogMissingTables(tableDefinitionsThatNotExist);
            CreateLineItemTablesThatNotExists(tableDefinitionsThatNotExist, existingTables);
            // Because the tables created on the line before were appended to existingTables, this
            // returns the new tables too, so freshly created tables also pass through
            // UpdateLineItemTables.
            var tableDefinitionsThatExists = GetTableDefinitionsThatExist(tableDefinitions, existingTables);
            UpdateLineItemTables(tableDefinitionsThatExists);
            AssignTablesToDoctypesByTableDefinition(tableDefinitions);
            // One entry per table reference, so a type used on three tables appears three times;
            // this snapshot decides both which types get deleted and which get duplicated.
            var usedLineItemTypes = existingTables.SelectMany(table => table.Types).ToList();
            // Deletion runs before duplication and before the types are added, so types created
            // afterwards in this call are not candidates here.
            DeleteNotAssignedLineItemTypes(usedLineItemTypes);
            DuplicateSeveralTimesUsedLineItemTypes(existingTables, usedLineItemTypes);
            // Runs last so that tables whose shared types were just replaced by per-table clones
            // are matched against their own copies.
            AddOrUpdateLineItemTypesForTables(tableDefinitions);
        }

        public void RemoveNonAllowedTablesFromDoctypes()
        {
            var tableDefinitions = TableDefinitionHelper.GetAllTableDefinitions();
            var doctypes = _doctypeService.GetDoctypes();
            foreach (var doctypeForTable in doctypes)
            {
                // Collects every definition that lists this doctype, once per matching doctype
                // entry; duplicates are harmless because the list is only used with Any. Matching
                // here uses exact string equality.
                var tableDefinitionsForDoctype = new List<TableDefinition>();
                foreach (var tableDefinition in tableDefinitions)
                {
                    tableDefinitionsForDoctype.AddRange(tableDefinition.Doctypes
                        .Where(tableDefinitionDoctype => doctypeForTable.InternalName == tableDefinitionDoctype)
                        .Select(tableDefinitionDoctype => tableDefinition));
                }

                var tablesForDoctype = doctypeForTable.ActiveTableIds.Select(x => _lineItemService.GetTable(x))
                    .ToList();
                foreach (var lineItemTable in tablesForDoctype)
                {
                    // A table stays on the doctype when any definition for this doctype has the
                    // same InternalName; every other active table is removed, both in the store
                    // and in the local doctype object.
                    if (tableDefinitionsForDoctype.Any(x => x.InternalName == lineItemTable.InternalName)) continue;
                    _doctypeService.RemoveTableFromDoctype(lineItemTable.Id, doctypeForTable.Id);
                    doctypeForTable.ActiveTableIds.Remove(lineItemTable.Id);
                    _log.InfoFormatOrConsole($"Tabelle '{lineItemTable}' wurde vom Doctype '{doctypeForTable}' entfernt.");
                }
            }
        }


        public void AssignTablesToDoctypesByTableDefinition(List<TableDefinition> tableDefinitions = null)
        {
            // When called without a list, for example from outside the main sequence, the
            // definitions are loaded here.
            tableDefinitions = tableDefinitions ?? TableDefinitionHelper.GetAllTableDefinitions();

            var doctypes = _doctypeService.GetDoctypes();
            foreach (var tableDefinition in tableDefinitions)
            {
                // The table with this internal name is never assigned to doctypes by this method,
                // whatever its definition lists.
                if (tableDefinition.InternalName == "CommoditiesManagementDelivered")
                {
                    continue;
                }

                var lineItemTable = _lineItemService.GetTableByInternalName(tableDefinition.InternalName);

                foreach (var tableDefinitionDoctype in tableDefinition.Doctypes)
                {
                    // Doctype names are matched case-insensitively; definition doctypes that match
                    // no existing doctype are silently skipped.
                    var doctypeForTable = doctypes.Find(doctype =>
                        doctype.InternalName.Equals(tableDefinitionDoctype, StringComparison.OrdinalIgnoreCase));
                    // A table is only added when it is not already active, so repeated runs do not
                    // add it a second time. The local ActiveTableIds is not updated after
                    // AddTableToDoctype.
                    if (doctypeForTable != null && !doctypeForTable.ActiveTableIds.Contains(lineItemTable.Id))
                    {
                        _doctypeService.AddTableToDoctype(lineItemTable.Id, doctypeForTable.Id);
                        _log.InfoFormatOrConsole(
                            $"Tabelle '{lineItemTable}' wurde dem Doctype '{doctypeForTable}' hinzugefügt.");
                    }
                }
            }
        }

        private void CreateLineItemTablesThatNotExists(List<TableDefinition> tableDefinitionsThatNotExist,
            List<LineItemTable> lineItemTables)
        {
            foreach (var tableDefinition in tableDefinitionsThatNotExist)
            {
                CreateLineItemTable(tableDefinition, lineItemTables);
            }
        }

        /// <summary>
        /// The result list is also passed to the existence check, so a definition whose internal
        /// name repeats an earlier missing one (ignoring case) is reported and created only once.
        /// </summary>
        private List<TableDefinition> GetTableDefinitionsThatNotExist(List<TableDefinition> tableDefinitions,
            List<LineItemTable> lineItemTables)
        {
            var tableDefinitionsThatNotExist = new List<TableDefinition>();
            foreach (var tableDefinition in tableDefinitions)
            {
                if (!CheckLineItemTableExistence(
                        tableDefinition,
                        lineItemTables,
                        tableDefinitionsThatNotExist))
                {
                    tableDefinitionsThatNotExist.Add(tableDefinition);
                }
            }

            return tableDefinitionsThatNotExist;
        }

        /// <summary>
        /// Returns each definition whose table is found in lineItemTables or whose name is already
        /// in the result, so duplicate definitions of an existing table each appear in the result.
        /// </summary>
        private List<TableDefinition> GetTableDefinitionsThatExist(List<TableDefinition> tableDefinitions,
            List<LineItemTable> lineItemTables)
        {
            var tableDefinitionsThatExist = new List<TableDefinition>();
            foreach (var tableDefinition in tableDefinitions)
            {
                if (CheckLineItemTableExistence(
                        tableDefinition,
                        lineItemTables,
                        tableDefinitionsThatExist))
                {
                    tableDefinitionsThatExist.Add(tableDefinition);
                }
            }

            return tableDefinitionsThatExist;
        }

        private static void LogMissingTables(List<TableDefinition> tableDefinitionsThatNotExist)
        {
            // Writes straight to the console, not to _log, listing each missing definition by its
            // ToString.
            if (tableDefinitionsThatNotExist.Count == 0) Console.WriteLine("Keine fehlenden Tabellen");
            if (tableDefinitionsThatNotExist.Count > 0)
            {
                Console.WriteLine("Fehlenden Tabellen:");
                foreach (var tableDefinition in tableDefinitionsThatNotExist)
                {
                    Console.WriteLine(tableDefinition);
                }
            }
        }

        private void AddOrUpdateLineItemTypesForTables(List<TableDefinition> tableInternalName)
        {
            foreach (var tableDefinition in tableInternalName)
            {
                AddOrUpdateLineItemTypesForTables(tableDefinition);
            }
        }

        private void AddOrUpdateLineItemTypesForTables(TableDefinition tableDefinition)
        {
            var lineItemTable = _lineItemService.GetTableByInternalName(tableDefinition.InternalName);
            // Definitions whose table cannot be found by internal name are skipped without any
            // message.
            if (lineItemTable == null)
            {
                return;
            }

            // An empty Types list is taken to mean the types were not loaded yet, so they are
            // loaded before matching.
            if (lineItemTable.Types.Count == 0)
            {
                _lineItemService.LoadTypes(lineItemTable);
            }

            // The four global types are looked up once by their fixed internal names and shared by
            // all tables; any of them may be null if no such type is stored.
            var lineItemTypes = _lineItemService.GetLineItemTypes();
            var startLineItemType =
                lineItemTypes.FirstOrDefault(lineItemType => lineItemType.InternalName == "Start");
            var headlineLineItemType =
                lineItemTypes.FirstOrDefault(lineItemType => lineItemType.InternalName == "Headline");
            var footerLineItemType =
                lineItemTypes.FirstOrDefault(lineItemType => lineItemType.InternalName == "Footer");
            var endLineItemType =
                lineItemTypes.FirstOrDefault(lineItemType => lineItemType.InternalName == "End");

            var somethingHaveToBeUpdated = false;
            foreach (var tableLineType in tableDefinition.TableLineTypes)
            {
                // FirstOrDefault stops at the first match, so the side effect of writing
                // TableLineType onto each visited type reaches only the types before and including
                // that match.
                var existingLineItemType = lineItemTable.Types.FirstOrDefault(lineItemType =>
                {
                    var current = TableLineTypeHelper.GetTableLineType(lineItemType.InternalName, lineItemTable.InternalName);
                    lineItemType.TableLineType = current;
                    return current == tableLineType;
                });
                if (existingLineItemType == null)
                {
                    LineItemType lineItemType = null;
                    // A missing global line type reuses the single shared type instead of creating
                    // a table-specific one.
                    if (IsGlobalLineItemType(tableLineType))
                    {
                        switch (tableLineType)
                        {
                            case TableLineType.GlobalStart:
                                lineItemType = startLineItemType;
                                break;
                            case TableLineType.GlobalHeadline:
                                lineItemType = headlineLineItemType;
                                break;
                            case TableLineType.GlobalFooter:
                                lineItemType = footerLineItemType;
                                break;
                            case TableLineType.GlobalEnd:
                                lineItemType = endLineItemType;
                                break;
                        }
                    }

                    // Reached for non-global line types, and also for a global line type whose
                    // shared type was not found. In that second case SetNameAndDisplayName returns
                    // early, so the new type keeps only the name and display name set here.
                    if (lineItemType is null)
                    {
                        var lineItemTypeInternalName = TableLineTypeHelper.GetLineItemTypeInternalName(tableLineType);
                        var lineItemTypeTranslationKey = "Zeilentyp " + lineItemTypeInternalName;
                        var translation = _translationService.Translate(lineItemTypeTranslationKey);
                        // Example: a table with DisplayName "Invoice" and a translation "Position"
                        // gives the name "Invoice Position".
                        var lineItemTypeName = lineItemTable.DisplayName + " " + translation;
                        var displayNameDE = translation;

                        var newLineItemType = new LineItemType
                        {
                            InternalName = lineItemTypeInternalName,
                            Name = lineItemTypeName,
                            DisplayNameTranslationContainer = new DisplayNameTranslationContainer(displayNameDE)
                        };

                        SetNameAndDisplayName(lineItemTable, newLineItemType, tableLineType);
                        // The new type is stored before it is attached to the table; the table
                        // itself is saved once after the loop.
                        _lineItemService.Insert(newLineItemType);
                        lineItemType = newLineItemType;
                        DebugCTTools.WriteLine4Debug($@"Der Zeilentyp '{lineItemType}' wurde neu angelegt");
                    }

                    lineItemTable.Types.Add(lineItemType);
                    somethingHaveToBeUpdated = true;
                    DebugCTTools.WriteLine4Debug(
                        $@"Für die Tabelle '{lineItemTable}' wurde der Zeilentyp '{lineItemType}' hinzugefügt");
                }
                else
                {
                    // Existing types are renamed to follow the current table name and
                    // translations, and are saved only when a value actually changed.
                    var somethingChanged = SetNameAndDisplayName(lineItemTable, existingLineItemType, tableLineType);
                    if (somethingChanged)
                    {
                        DebugCTTools.WriteLine4Debug($@"Der Zeilentyp '{existingLineItemType}' wurde aktualisiert");
                        _lineItemService.Update(existingLineItemType);
                    }
                }
            }

            // Tables are written only when a type was added to them; changes to existing types
            // alone are saved through the type updates above.
            if (somethingHaveToBeUpdated)
            {
                _lineItemService.Update(lineItemTable);
            }
        }

        private bool SetNameAndDisplayName(LineItemTable lineItemTable, LineItemType lineItemType,
            TableLineType tableLineType)
        {
            // Global types are shared by all tables, so they are never renamed per table; both the
            // requested line type and the type's own internal name are checked.
            if (IsGlobalLineItemType(tableLineType)) return false;
            if (IsGlobalLineItemType(lineItemType.InternalName)) return false;

            bool somethingHaveToBeUpdated = false;

            var languageCultureInfos = TranslationSession.Instance.Available_LCIDs;
            var lineItemTypeInternalName = TableLineTypeHelper.GetLineItemTypeInternalName(tableLineType);
            var lineItemTypeTranslationKey = "Zeilentyp " + lineItemTypeInternalName;
            // Works on a clone so the old and new containers can be compared afterwards; the
            // change flag is raised only when the texts differ.
            var lineItemDisplayNameContainer = lineItemType.DisplayNameTranslationContainer.Clone() as DisplayNameTranslationContainer;
            var translation = _translationService.Translate(lineItemTypeTranslationKey);
            var tableDisplayName = lineItemTable.DisplayName;

            // For each available LCID the text is the table's text in that language, a space, and
            // the line type's translation in that language. When no translation is found in that
            // language, the default-language translation is used.
            foreach (var lcid in languageCultureInfos)
            {
                var lineItemTranslation = _translationService.Translate(lineItemTypeTranslationKey, lcid, translation);
                var tableTranslation = lineItemTable.DisplayNameTranslationContainer.GetText(lcid);
                var translationText = tableTranslation + " " + lineItemTranslation;
                lineItemDisplayNameContainer.SetText(lcid, translationText);
            }

            if (!lineItemType.DisplayNameTranslationContainer.Equals(lineItemDisplayNameContainer))
            {
                lineItemType.DisplayNameTranslationContainer = lineItemDisplayNameContainer;
                somethingHaveToBeUpdated = true;
            }

            // Unlike the display name container, Name always uses the table's DisplayName and the
            // default-language translation.
            var newName = tableDisplayName + " " + translation;
            if (lineItemType.Name != newName)
            {
                lineItemType.Name = newName;
                somethingHaveToBeUpdated = true;
            }

            // Links the type to its table by internal name; a type that moved to another table
            // gets this updated as well.
            if (lineItemType.InternalNameOfTable != lineItemTable.InternalName)
            {
                lineItemType.InternalNameOfTable = lineItemTable.InternalName;
                somethingHaveToBeUpdated = true;
            }

            return somethingHaveToBeUpdated;
        }

        private bool IsGlobalLineItemType(string internalNameOfLineItemType)
        {
            // Decides by the type's internal name through InternalNameLineItemTypeMapper, unlike
            // the overload below, which decides by TableLineType.
            return InternalNameLineItemTypeMapper.IsGlobalLineItemType(internalNameOfLineItemType);
        }

        // weil es diese LineItemTypes für jede tabelle gibt, die werden nicht verändert
        private bool IsGlobalLineItemType(TableLineType tableLineType)
        {
            // Every other TableLineType, including GenericLine, returns false.
            switch (tableLineType)
            {
                case TableLineType.GlobalStart:
                case TableLineType.GlobalHeadline:
                case TableLineType.GlobalFooter:
                case TableLineType.GlobalEnd:
                    return true;
            }

            return false;
        }

        private void DuplicateSeveralTimesUsedLineItemTypes(List<LineItemTable> lineItemTables,
            List<LineItemType> usedLineItemTypes)
        {
            // Types with more fields are handled first. Because a type appears once per table
            // using it, later passes over the same type find it on only one table and skip it.
            var orderedUsedLineItemTypes = usedLineItemTypes.OrderByDescending(x => x.Fields.Count).ToList();
            foreach (var lineItemType in orderedUsedLineItemTypes)
            {
                // Global types are meant to be shared by all tables, so they are never split.
                if (IsGlobalLineItemType(lineItemType.InternalName)) continue;
                var lineItemTablesWithLineItemType = new List<LineItemTable>();
                foreach (var lineItemTable in lineItemTables)
                {
                    foreach (var lineType in lineItemTable.Types)
                    {
                        if (lineType.Id == lineItemType.Id)
                        {
                            // Each table is collected at most once, even when it lists the same
                            // type more than once.
                            if (!lineItemTablesWithLineItemType.Any(x => x.Id == lineItemTable.Id))
                            {
                                lineItemTablesWithLineItemType.Add(lineItemTable);
                            }
                        }
                    }
                }

                if (lineItemTablesWithLineItemType.Count <= 1) continue;
                var tableNameString =
                    string.Join(",", lineItemTablesWithLineItemType.Select(x => x.InternalName));
                _log.InfoFormatOrConsole(
                    $@"Zeilentyp '{lineItemType}' wird auf den Tabellen '{tableNameString}' verwendet.");

                var isFirst = true;

                // The first table in the order of lineItemTables keeps the original type; every
                // other table gets its own copy.
                foreach (var lineItemTable in lineItemTablesWithLineItemType)
                {
                    if (isFirst)
                    {
                        isFirst = false;
                        continue;
                    }

                    var clonedLineItemType = (LineItemType)lineItemType.Clone();
                    clonedLineItemType.Name = lineItemTable.TableName + " " + clonedLineItemType.Name + " Clone";
                    // Id 0 marks the clone as a new record for InsertOrUpdate unless an existing
                    // type is found below.
                    clonedLineItemType.Id = 0;

                    // For a non-global type this always ends with Name set to the table's
                    // DisplayName plus the generic line translation, so the " Clone" name from
                    // above does not last. The display names and InternalNameOfTable are aligned
                    // to this table.
                    SetNameAndDisplayName(lineItemTable, clonedLineItemType, TableLineType.GenericLine);

                    // When the table already has a different type with the clone's internal name,
                    // the clone takes over that record's Id. That type's field entries then
                    // overwrite the copied ones under the same keys, so its own field settings
                    // win.
                    var findExistingLineItemType =
                        lineItemTable.Types.Find(type =>
                            type.Id != lineItemType.Id &&
                            type.InternalName == clonedLineItemType.InternalName);
                    if (findExistingLineItemType != null)
                    {
                        clonedLineItemType.Id = findExistingLineItemType.Id;
                        foreach (var field in findExistingLineItemType.Fields)
                        {
                            clonedLineItemType.Fields[field.Key] = field.Value;
                        }
                    }

                    _lineItemService.InsertOrUpdate(clonedLineItemType);
                    // Both the shared original and the type whose Id was reused are removed from
                    // this table before the clone is attached, so the table ends with exactly one
                    // of them.
                    lineItemTable.Types.RemoveAll(type =>
                        type.Id == lineItemType.Id || type == findExistingLineItemType);
                    lineItemTable.Types.Add(clonedLineItemType);
                    _lineItemService.Update(lineItemTable);
                    _log.InfoFormatOrConsole(
                        $@"Zeilentyp '{lineItemType}' wurde von der Tabelle '{lineItemTablesWithLineItemType.FirstOrDefault()}' auf die Tabelle '{lineItemTable}' kopiert.");
                }
            }
        }

        private void DeleteNotAssignedLineItemTypes(List<LineItemType> usedLineItemTypes)
        {
            var existing = _lineItemService.GetLineItemTypes();
            foreach (var lineItemType in existing)
            {
                // Only types with a positive Id are candidates; a type is kept when any table in
                // the snapshot references its Id. Global types get no exemption here, so the Id
                // test alone decides.
                if (lineItemType.Id > 0)
                {
                    var isUsed = usedLineItemTypes.Any(usedLineItemType => usedLineItemType.Id == lineItemType.Id);
                    if (!isUsed)
                    {
                        try
                        {
                            _lineItemService.DeleteLineItemTypeWithoutDeletingTrainedData(lineItemType);
                            _log.Info($@"Nicht verwendeter Zeilentyp '{lineItemType}' wurde entfernt");
                        }
                        catch (Exception)
                        {
                            _log.Error($"Zeilentyp " + lineItemType.DisplayName +
                                       " wird noch in Trainingsregeln verwendet und kann nicht gelöscht werden");
                        }
                    }
                }
            }
        }

        private void CreateLineItemTable(TableDefinition tableDefinition, List<LineItemTable> lineItemTables)
        {
            // A null definition is skipped. Otherwise the table is stored and appended to the
            // shared list, so later existence checks and the used-types snapshot see it.
            if (tableDefinition == null) return;
            var lineItemTable = CreateLineItemTable(tableDefinition);
            _lineItemService.InsertOrUpdate(lineItemTable);
            lineItemTables.Add(lineItemTable);
        }

        private void UpdateLineItemTables(List<TableDefinition> tableInternalName)
        {
            foreach (var tableDefinition in tableInternalName)
            {
                UpdateLineItemTable(tableDefinition);
            }
        }

        private void UpdateLineItemTable(TableDefinition tableDefinition)
        {
            var lineItemTable = _lineItemService.GetTableByInternalName(tableDefinition.InternalName);
            if (lineItemTable == null)
            {
                return;
            }

            var somethingChanged = false;

            var displayNameTranslationContainer = GetDisplayNameTranslationContainer(tableDefinition);
            // The container is rebuilt from the definition's translations and replaced only when
            // it differs from the stored one.
            if (!lineItemTable.DisplayNameTranslationContainer.Equals(displayNameTranslationContainer))
            {
                lineItemTable.DisplayNameTranslationContainer = displayNameTranslationContainer;
                somethingChanged = true;
            }

            // TableName, FFSkriptName and InternalName are all kept equal to the definition's
            // internal name, including its exact casing.
            if (lineItemTable.TableName != tableDefinition.InternalName)
            {
                lineItemTable.TableName = tableDefinition.InternalName;
                somethingChanged = true;
            }

            if (lineItemTable.FFSkriptName != tableDefinition.InternalName)
            {
                lineItemTable.FFSkriptName = tableDefinition.InternalName;
                somethingChanged = true;
            }

            if (lineItemTable.InternalName != tableDefinition.InternalName)
            {
                lineItemTable.InternalName = tableDefinition.InternalName;
                somethingChanged = true;
            }
            if (lineItemTable.IsTrainable != tableDefinition.IsTrainable)
            {
                lineItemTable.IsTrainable = tableDefinition.IsTrainable;
                somethingChanged = true;
            }

            // A forced update always saves, even when nothing else changed, and restores
            // ShowInTraining and ExportName to their defaults for new tables.
            if (_forceUpdate)
            {
                lineItemTable.ShowInTraining = true;
                lineItemTable.ExportName = tableDefinition.InternalName;
                somethingChanged = true;
            }

            if (somethingChanged)
            {
                // The change stamp is written only when something was saved.
                lineItemTable.ChangedBy = "Updater";
                lineItemTable.LastChangeOn = DateTime.Now;
                _lineItemService.InsertOrUpdate(lineItemTable);
            }
        }

        private bool CheckLineItemTableExistence(TableDefinition tableDefinition,
            List<LineItemTable> existingTables,
            List<TableDefinition> tableDefinitions)
        {
            var lineItemTable = existingTables.Find(table =>
                table.InternalName.Equals(tableDefinition.InternalName, StringComparison.OrdinalIgnoreCase));
            // Returns true when a table with this internal name exists (ignoring case) or when the
            // given list already holds a definition with that name. Callers use that list to avoid
            // adding duplicates.
            if (lineItemTable != null || tableDefinitions.Any(tableDefinitionThatNotExists =>
                    tableDefinitionThatNotExists.InternalName.Equals(tableDefinition.InternalName,
                        StringComparison.OrdinalIgnoreCase))) return true;
            return false;
        }

        private LineItemTable CreateLineItemTable(TableDefinition tableDefinition)
        {
            var displayNameTranslationContainer = GetDisplayNameTranslationContainer(tableDefinition);

            // Only IsVirtual is derived from IsTrainable here. New tables then pass through
            // UpdateLineItemTable in the same run, which compares IsTrainable itself.
            var lineItemTable = new LineItemTable
            {
                TableName = tableDefinition.InternalName,
                ChangedBy = "Updater",
                CreatedBy = "Updater",
                DisplayNameTranslationContainer = displayNameTranslationContainer,
                ShowInTraining = true,
                ExportName = tableDefinition.InternalName,
                FFSkriptName = tableDefinition.InternalName,
                InternalName = tableDefinition.InternalName,
                IsVirtual = !tableDefinition.IsTrainable
            };

            return lineItemTable;
        }

        private DisplayNameTranslationContainer GetDisplayNameTranslationContainer(TableDefinition tableDefinition)
        {
            // Each lookup uses the key itself as the fallback text, so a missing translation shows
            // the key.
            var de = _translationService.Translate(tableDefinition.DisplayNameKey, 1031,
                tableDefinition.DisplayNameKey);
            var en = _translationService.Translate(tableDefinition.DisplayNameKey, 2057,
                tableDefinition.DisplayNameKey);
            var displayNameTranslationContainer = new DisplayNameTranslationContainer(de);
            // The first text is the one passed to Translate with the value 1031, and the second is
            // the one passed with the value 2057. UpdateLineItemTable compares the stored
            // container against this result with Equals.
            displayNameTranslationContainer.SetTexts(text0: de, text1: en);
            return displayNameTranslationContainer;
        }

        /// <summary>
        /// One static logger keyed by this type, used for all _log messages here; the missing-table
        /// listing writes to the console instead.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(TableStandardizer));
    }
}
