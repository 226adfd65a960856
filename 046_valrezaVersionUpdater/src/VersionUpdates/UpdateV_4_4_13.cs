/*
 * Brings the data to the 4.4.13 level by running the SQL resources UpdateV_4_4_13, UpdateV_4_4_14
 * and UpdateV_4_4_17 in that order, then setting up six text fields for order and delivery note
 * checks. OrderNo and DeliveryNoteNumber are created with the ValueList value type. Each is handed
 * to an init method that gets a fresh recognition value list from ValueListHelper, fills in its
 * columns, stores the list and updates the field. Both init methods follow the same steps and
 * differ only in their key column and their extra columns.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Dokumenttypen können jetzt einzeln ausgeblendet werden wie auch Felder und Tabellen.
    /// </summary>
    [Version(4, 4, 13, 0, 0, false)]
    [VersionDescription("Dokumenttypen, Felder und Tabellen ausblenden können & Felder für Bestellabgleich hinzufügen")]
    public class UpdateV_4_4_13 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_13));

        public override string Module
        {
            get
            {
                return "CaptureThis.Core";
            }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The three scripts run one after another before any field work; an exception in one
            // stops the remaining scripts and the whole update.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_13);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_14);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_17);

            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            // OrderNoOK

            var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            // OrderNoOK and OrderCheckText use the plain Value type and get no value list; only
            // OrderNo below gets ValueList.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "OrderNoOK", false, true, FieldValueType.Value.Value);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "OrderCheckText", false, true, FieldValueType.Value.Value);
            // The field returned here is what InitOrderNoField works on, so it must carry a stored
            // Id above zero or the init throws.
            var orderNoField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "OrderNo", false, true, FieldValueType.Value.ValueList);
            InitOrderNoField(serviceFactory, fieldService, fieldTypeService, orderNoField);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "DeliveryNoteNumberOK", false, true, FieldValueType.Value.Value);
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "DeliveryCheckText", false, true, FieldValueType.Value.Value);
            var deliveryNoteNumberField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "DeliveryNoteNumber", false, true, FieldValueType.Value.ValueList);
            InitDeliveryNoteNumberField(serviceFactory, fieldService, fieldTypeService, deliveryNoteNumberField);

            // Success is always true; the guards in the init methods report failure by throwing
            // OperationCanceledException, which nothing here catches.
            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        private void InitDeliveryNoteNumberField(IServiceFactory serviceFactory, IFieldService fieldService, IFieldTypeService fieldTypeService, Learning.Domain.Entities.Recognition.Field deliveryNoteNumberField)
        {
            // An Id of zero or less means the field has no stored row yet, so no value list can be
            // tied to it; the exception aborts the whole update.
            if (deliveryNoteNumberField.Id <= 0)
            {
                throw new System.OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            }

            var valueListService = serviceFactory.Get<IValueListService>();

            // The field is passed by ref, so the helper may replace the reference; the Add and
            // Update calls at the end use whatever object it leaves in deliveryNoteNumberField.
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref deliveryNoteNumberField, valueListService, ValueListType.Value.Recognition);
            var stringFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var currencyFieldType = fieldTypeService.GetFieldTypeByInternalName("Currency");
            // Both stringFieldType and textareaFieldType are resolved from the internal name
            // "Text"; their Id values serve as the field type of the typed columns below.
            var textareaFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            // "Lieferscheinnummer" is the only Recognition column and the only one with the first
            // flag set; it and the ManualAfterSelect columns "Mandant" and "Absender" pass 0 as
            // field type.
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Lieferscheinnummer", "Lieferscheinnummer", true, true, true, ValueListColumnType.Recognition, 0);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Mandant", "Mandant", false, true, false, ValueListColumnType.ManualAfterSelect, 0);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Absender", "Absender", false, true, false, ValueListColumnType.ManualAfterSelect, 0);

            // These two columns carry a real field type: the Text type for "Reklamation vorhanden"
            // and the Currency type for "Gesamt Netto".
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Reklamation vorhanden", "Reklamation vorhanden", false, true, true, ValueListColumnType.ManualAfterSelect, stringFieldType.Id);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Gesamt Netto", "Gesamt Netto", false, true, true, ValueListColumnType.ManualAfterSelect, currencyFieldType.Id);

            // The list is attached to the field, then saved, then the field is updated, so the
            // list is stored before the field that references it is written.
            deliveryNoteNumberField.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(deliveryNoteNumberField);
        }

        /// <summary>
        /// Same steps as InitDeliveryNoteNumberField, but with "Bestellnummer" as the Recognition
        /// column and ten columns in all.
        /// </summary>
        private static void InitOrderNoField(IServiceFactory serviceFactory, IFieldService fieldService, IFieldTypeService fieldTypeService, Learning.Domain.Entities.Recognition.Field orderNoField)
        {
            if (orderNoField.Id <= 0)
            {
                throw new System.OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            }

            var valueListService = serviceFactory.Get<IValueListService>();

            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref orderNoField, valueListService, ValueListType.Value.Recognition);
            var stringFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var currencyFieldType = fieldTypeService.GetFieldTypeByInternalName("Currency");
            var textareaFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Bestellnummer", "Bestellnummer", true, true, true, ValueListColumnType.Recognition, 0);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Mandant", "Mandant", false, true, false, ValueListColumnType.ManualAfterSelect, 0);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Absender", "Absender", false, true, false, ValueListColumnType.ManualAfterSelect, 0);
            // Of the typed columns, five use the Currency type, while "WKZ" and "Wareneingang
            // gebucht" both get the Text type through textareaFieldType and stringFieldType.
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Gesamt Netto", "Gesamt Netto", false, true, true, ValueListColumnType.ManualAfterSelect, currencyFieldType.Id);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Gesamt Brutto", "Gesamt Brutto", false, true, true, ValueListColumnType.ManualAfterSelect, currencyFieldType.Id);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "WKZ", "WKZ", false, true, true, ValueListColumnType.ManualAfterSelect, textareaFieldType.Id);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Nettowarenwert", "Nettowarenwert", false, true, true, ValueListColumnType.ManualAfterSelect, currencyFieldType.Id);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Versandkosten", "Versandkosten", false, true, true, ValueListColumnType.ManualAfterSelect, currencyFieldType.Id);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Verpackungskosten", "Verpackungskosten", false, true, true, ValueListColumnType.ManualAfterSelect, currencyFieldType.Id);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Wareneingang gebucht", "Wareneingang gebucht", false, true, true, ValueListColumnType.ManualAfterSelect, stringFieldType.Id);
            // As for delivery notes, the list is added, saved and then the field is updated, in
            // that order.
            orderNoField.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(orderNoField);
        }
    }
}
