/*
 * Adds four text columns (cost center, cost element, cost type and tax code) to every value list
 * attached to the field whose internal name is PostingAccount. The field, the Text field type and
 * each value list are read through services taken from the passed factory. Each list is changed in
 * memory and then written back with InsertOrUpdate. When no such field exists, nothing is changed
 * and the update still reports success.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
    [VersionDescription("Für Sachkonto die Spalten Kostenstelle, Kostenelement, Kostentyp und Steuerschlüssel hinzufügen")]
    [Version(4, 2, 5, 0, 0)]
    public class UpdateV_4_2_5 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_2_5));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            IFieldService fieldService = serviceFactory.Get<IFieldService>();
            Field postingAccountField = fieldService.GetFieldByInternalName("PostingAccount");

            if (postingAccountField != null)
            {
                IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();
                // Every column below stores this type's Id, so the Text field type must exist
                // whenever the posting account field does. It is looked up once, outside the loop.
                var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

                IValueListService valueListService = serviceFactory.Get<IValueListService>();
                // Each value list is loaded, changed in memory and saved
                // once after all four columns are set.
                foreach (int valueListId in postingAccountField.ValueListIds)
                {
                    // The cast assumes that GetValueList hands back the concrete ValueList that
                    // ValueListHelper works on.
                    ValueList valueList = (ValueList) valueListService.GetValueList(valueListId);

                    // All four calls pass the same flags, the column type String and the Text type
                    // id. Only the internal name and the German caption differ between them.
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "CostCenter", "Kostenstelle", false, true, false, ValueListColumnType.String, textFieldType.Id);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "CostElement", "Kostenelement", false, true, false, ValueListColumnType.String, textFieldType.Id);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "CostType", "Kostentyp", false, true, false, ValueListColumnType.String, textFieldType.Id);
                    ValueListHelper.AddOrUpdateValueListColumn(valueList, "TaxCode", "Steuerschlüssel", false, true, false, ValueListColumnType.String, textFieldType.Id);

                    valueListService.InsertOrUpdate(valueList);
                }
            }

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
