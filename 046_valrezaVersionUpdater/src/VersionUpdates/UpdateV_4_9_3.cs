/*
 * Applies the 4.9.3 update for the CaptureThis.Core module. ExecuteUpdate runs two embedded SQL
 * scripts, announcing the second in the UI. It then gets or creates the user-input text field
 * DocumentExportSource, sets its display name, and gives it a fresh list-type value list with
 * three fixed entries through InitDocumentExportSource. Finally, the lookup-table priorizer
 * resolved from the IoC kernel sorts the tables by priority, including inactive ones.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;
using System;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 9, 3)]
    [VersionDescription("Export Quelle im Export schreiben")]
    public class UpdateV_4_9_3 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_9_3));

        public override string Module => "CaptureThis.Core";

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // Die Datei muss als Embedded-Ressource in den Projekteigenschaften eingebunden werden!
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_9_3, false, false);

            // The status text is written before the matching script, so the UI shows which step is
            // running.
            WriteInfoToUI("Erstelle/Prüfe Normalisierungsspalten für Absender");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_9_3_NormalizedColumns, false, false);

            IProfileService profileService = serviceFactory.Get<IProfileService>();
            Profile profile = profileService.GetDefaultProfile();

            IFieldService fieldService = serviceFactory.Get<IFieldService>();
            IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            FieldType fieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            WriteInfoToUI("Erstelle/Prüfe Feld: Dokumentexport Quelle");
            Field fieldDocumentExportSource = CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService,
                "DocumentExportSource", "Exportquelle", true, true, FieldValueType.Value.UserInput);
            // Init followed by SetText changes the display name in memory only; no save follows
            // directly, and the field is next updated inside InitDocumentExportSource.
            fieldDocumentExportSource.DisplayNameTranslationContainer.Init("Exportquelle");
            fieldDocumentExportSource.DisplayNameTranslationContainer.SetText(1031, "Exportquelle");
            // Must follow field creation, because the helper throws when the field has no stored
            // Id.
            InitDocumentExportSource(fieldDocumentExportSource, serviceFactory, fieldService);

            // LookupTables mit inactive sortieren
            AF.Common.IoC_Kernel.Kernel.Instance.Get<ILookupTablePriorizer>().SortByPrioAndUpdateIfRequired(true);

            // Reached only when no step threw; failures surface as exceptions, never as Success =
            // false.
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Replaces the field's value lists with one list-type list that has a key column and a
        /// description column. It attaches the list to the field, saves both, reloads the list by
        /// Id, and adds three fixed rows before saving once more.
        /// </summary>
        private void InitDocumentExportSource(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // The field needs a stored, positive Id; otherwise the update aborts before any value
            // list is cleared.
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            IValueListService valueListService = serviceFactory.Get<IValueListService>();
            // The ref parameter can replace the field instance. The ValueLists.Add and
            // fieldService.Update calls below act on whatever instance comes back.
            ValueList valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList,
                valueListService, ValueListType.Value.List);

            // ValueList setzen, damit die IDE versteht, dass die Columns entfernt werden müssen
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false, ValueListColumnType.Key, 0, false, false);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung", true, true, true, ValueListColumnType.Description, 0, false, false);

            // The list is attached to the field and saved before the field itself is updated.
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);

            // Nochmal aus der DB holen, damit die Datenbank Vorgänge richtig ausgeführt werden
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);

            // Indices are looked up by column type on the reloaded list, not assumed, so the rows
            // land in the stored column positions.
            int columnIndexKey = valueList.GetColumnIndex(ValueListColumnType.Key);
            int columnIndexDescription = valueList.GetColumnIndex(ValueListColumnType.Description);

            // Each row uses the same text as key and description and carries Client.NonClientId.
            // The key column index is passed as the column checked for an existing row.
            ValueListHelper.AddRowIfNotExists(valueList, columnIndexKey, ValueListHelper.CreateValueListRow(columnIndexKey, "Erfassung", columnIndexDescription, "Erfassung", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, columnIndexKey, ValueListHelper.CreateValueListRow(columnIndexKey, "Volldurchlauf", columnIndexDescription, "Volldurchlauf", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, columnIndexKey, ValueListHelper.CreateValueListRow(columnIndexKey, "Dokumentmonitor", columnIndexDescription, "Dokumentmonitor", Client.NonClientId));

            // Valuelist speichern
            valueListService.InsertOrUpdate(valueList);
        }
    }
}
