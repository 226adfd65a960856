/*
 * Brings the installation to 4.6.4. It runs the embedded SQL script, then creates several text
 * fields by internal name. For AccountingBusinessKey it creates a combo-box field whose value list
 * holds three keyed rows. Every field except SenderName is created only when a lookup by internal
 * name finds nothing. The value list helper needs the field to be saved first and follows the same
 * sequence as the 4.6.3 check-state list: clear and create, add columns, save the list, update the
 * field, reload, add rows, save again.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 6, 4, 0, 0)]
    [VersionDescription("Update auf 4.6.4")]
    public class UpdateV_4_6_4 : VersionUpdaterBase
    {
        #region Properties

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion //Properties

        #region Public Methods

        /// <summary>
        /// The script runs before any service call. Success is returned once every step has
        /// finished, and an exception from the script runner, a service or a helper propagates
        /// instead.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_6_4);

            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textField = fieldTypeService.GetFieldTypeByInternalName("Text");
            var senderNameFieldInternalName = "SenderName";
            // No existence check comes before this call, so what happens when SenderName already
            // exists depends entirely on GetOrCreateFieldByInternalName.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                senderNameFieldInternalName, "Sendername", false, true);

            var postingComment1FieldInternalName = "PostingComment1";
            if (fieldService.GetFieldByInternalName(postingComment1FieldInternalName) == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    postingComment1FieldInternalName, "Buchungskommentar1", false, true);
            }

            var postingComment2FieldInternalName = "PostingComment2";
            if (fieldService.GetFieldByInternalName(postingComment2FieldInternalName) == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    postingComment2FieldInternalName, "Buchungskommentar2", false, true);
            }

            var postingComment3FieldInternalName = "PostingComment3";
            if (fieldService.GetFieldByInternalName(postingComment3FieldInternalName) == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    postingComment3FieldInternalName, "Buchungskommentar3", false, true);
            }

            var PaymentType = "PaymentType";
            if (fieldService.GetFieldByInternalName(PaymentType) == null)
            {
                CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    PaymentType, "PaymentType", false, true);
            }

            // Only this field gets the Kombibox value type and a value list, and its list is
            // filled only when the field is created here.
            const string FieldInternalName = "AccountingBusinessKey";
            if (fieldService.GetFieldByInternalName(FieldInternalName) == null)
            {
                var field = CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    FieldInternalName, "Geschäftskennzeichen", false, true, FieldValueType.Value.Kombibox);
                InitAccountingBusinessKeys(serviceFactory, fieldService, field);
            }

            return new StandardVersionUpdateResult() { Success = true };
        }

        private static void InitAccountingBusinessKeys(IServiceFactory serviceFactory, IFieldService fieldService,
            Field fieldForValueList)
        {
            // A field without a positive Id makes this throw OperationCanceledException before any
            // list is created or cleared.
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList =
                ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false,
                ValueListColumnType.String);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung");
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
            // Reloaded so the column indexes come from the stored list: the key column is found by
            // type String and the description column by type Text.
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);
            var keyIndex = valueList.GetColumnIndex(ValueListColumnType.String);
            var descriptionIndex = valueList.GetColumnIndex(ValueListColumnType.Text);
            // Each of the keys ABR, TSR and SR is added only if the key column has no such row
            // yet, all with Client.NonClientId. The final InsertOrUpdate saves the rows.
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex,
                ValueListHelper.CreateValueListRow(keyIndex, "ABR", descriptionIndex,
                    "Anzahlungsanforderung", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex,
                ValueListHelper.CreateValueListRow(keyIndex, "TSR", descriptionIndex,
                    "Teilschlussrechnung", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex,
                ValueListHelper.CreateValueListRow(keyIndex, "SR", descriptionIndex, "Schlussrechnung",
                    Client.NonClientId));
            valueListService.InsertOrUpdate(valueList);
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_4));

        #endregion //Public Methods
    }
}
