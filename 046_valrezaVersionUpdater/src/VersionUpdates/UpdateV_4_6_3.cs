/*
 * Brings a CaptureThis.Core installation to 4.6.3. It runs the embedded SQL script, then adds two
 * combo-box text fields with value lists when they are missing. It then recomputes AllowMultiLine
 * on each field returned by GetFields and assigns a .NET value type name to each field type. The
 * steps run in that order, so the multi-line pass also sees the two fields just created, and its
 * Kombibox rule sets them to false. Both Init helpers follow one sequence: check that the field is
 * saved, create a fresh value list with key and description columns, save the list, then update
 * the field that holds it.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// The Version attribute places this update at 4.6.3.0.0, and VersionDescription carries its
    /// German summary text.
    /// </summary>
    [Version(4, 6, 3, 0, 0)]
    [VersionDescription(
        "Update auf 4.6.3 - Neue Standard Felder, Muliline im Feld einstellbar. dotNet-Typ für Feldtypen auswählen können")]
    public class UpdateV_4_6_3 : VersionUpdaterBase
    {
        #region Properties

        /// <summary>
        /// Names the module this update belongs to; each update in these files returns
        /// CaptureThis.Core.
        /// </summary>
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion //Properties

        #region Public Methods

        /// <summary>
        /// The script runs before any service call, so the service reads below see its changes.
        /// Success is returned only after every step has finished, and an exception from the script
        /// runner, a service or a helper propagates instead of producing a result.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_6_3);

            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textField = fieldTypeService.GetFieldTypeByInternalName("Text");
            var accessGroupFieldInternalName = "WorkflowAccessGroup";
            // The create call and the value list setup run only when no field with this internal
            // name exists, so running the update again leaves an existing field and its list as
            // they are.
            if (fieldService.GetFieldByInternalName(accessGroupFieldInternalName) == null)
            {
                var accessGroupField = CreateFieldHelper.GetOrCreateFieldByInternalName(textField, fieldService,
                    accessGroupFieldInternalName, "Zugriffsgruppe", true, true,
                    FieldValueType.Value.Kombibox);
                InitAccessGroup(serviceFactory, fieldService, accessGroupField);
            }
            var checkStatusFieldInternalName = "CheckStatus";
            if (fieldService.GetFieldByInternalName(checkStatusFieldInternalName) == null)
            {
                var checkStatusField = CreateFieldHelper.GetOrCreateFieldByInternalName(textField,
                    fieldService, checkStatusFieldInternalName, "Prüfstatus", true, true,
                    FieldValueType.Value.Kombibox);
                InitCheckStates(serviceFactory, fieldService, checkStatusField);
            }

            // Overwrites AllowMultiLine on each field with the value from
            // CanBeMultiLineDefaultFromOldLogic, including fields configured earlier, and saves
            // each field separately.
            var allFields = fieldService.GetFields();
            foreach (var field in allFields)
            {
                field.AllowMultiLine =
                    CanBeMultiLineDefaultFromOldLogic(field);
                fieldService.Update(field);
            }

            var fieldTypes = fieldTypeService.GetFieldtypes();
            foreach (var field in fieldTypes)
            {
                // The IsText check comes first, so a text field type gets String whatever its
                // internal name. For example, a type named Percent gets Double only if IsText is
                // false for it, and any type that matches no branch falls through to String.
                if (field.IsText())
                    field.ValueTypeName =
                        SimpleDotNetType.String.ToString();
                else if (field.InternalName == "Date")
                    field.ValueTypeName =
                        SimpleDotNetType.DateTime.ToString();
                else if (field.InternalName == "Currency" || field.InternalName == "Number" ||
                         field.InternalName == "Length"
                         || field.InternalName == "Percent")
                    field.ValueTypeName =
                        SimpleDotNetType.Double.ToString();
                else
                    field.ValueTypeName = SimpleDotNetType.String.ToString();
                fieldTypeService.UpdateFieldtype(field);
            }
            return new StandardVersionUpdateResult() { Success = true };
        }

        /// <summary>
        /// Starts from true and clears it on the first matching rule. The rules are: amount types;
        /// the internal names Quantity, ArticleNo, OrderNo and DeliveryNoteNumber; date or number
        /// types; a display name containing rechnungsnummer in any letter case; or a Kombibox value
        /// type. For example, a text field named Rechnungsnummer Extern hits the name rule and
        /// returns false, while a plain text field named Bemerkung matches nothing and returns
        /// true.
        /// </summary>
        public bool CanBeMultiLineDefaultFromOldLogic(Field field)
        {
            bool allowMultiLine = true;

            if (field.IsAmountType() || field.InternalName == "Quantity" || field.InternalName == "ArticleNo" ||
                field.InternalName == "OrderNo" || field.InternalName == "DeliveryNoteNumber")
            {
                allowMultiLine = false;
            }
            else if (field.IsDateType() || field.IsNumberType())
            {
                allowMultiLine = false;
            }
            else if (field.Name.ToLower().Contains("rechnungsnummer"))
            {
                allowMultiLine = false;
            }
            else if (field.ValueType.ValueType == FieldValueType.Value.Kombibox)
            {
                allowMultiLine = false;
            }

            return allowMultiLine;
        }

        /// <summary>
        /// Fills the combo-box list of the check status field. The field must already carry a
        /// positive Id; otherwise OperationCanceledException is thrown before anything is written.
        /// </summary>
        private static void InitCheckStates(IServiceFactory serviceFactory, IFieldService fieldService,
            Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            // The field is passed by ref, so after this call fieldForValueList may refer to
            // whatever field object the helper hands back, and every later step uses that
            // reference.
            var valueList =
                ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false,
                ValueListColumnType.String);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung");
            fieldForValueList.ValueLists.Add(valueList);
            // The list is saved before the field that holds it is updated.
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
            // Reloads the stored list by Id and takes the column indexes from it by column type.
            // The key column was added with type String, which is what the String lookup relies
            // on.
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);
            var keyIndex = valueList.GetColumnIndex(ValueListColumnType.String);
            var descriptionIndex = valueList.GetColumnIndex(ValueListColumnType.Text);
            // AddRowIfNotExists compares on the key column, so the rows keyed 1 and 3 are added
            // only once even if the update runs again; both rows use Client.NonClientId.
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex,
                ValueListHelper.CreateValueListRow(keyIndex, "1", descriptionIndex,
                    "Manuelle Nachprüfung erforderlich", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, keyIndex,
                ValueListHelper.CreateValueListRow(keyIndex, "3", descriptionIndex, "Beleg abschließend geprüft",
                    Client.NonClientId));
            valueListService.InsertOrUpdate(valueList);
        }

        /// <summary>
        /// Follows the same steps as InitCheckStates but adds two StringList columns, Synonyms and
        /// Group, and no rows. The list is saved with its columns only, after the same positive-Id
        /// check.
        /// </summary>
        private void InitAccessGroup(IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList =
                ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false,
                ValueListColumnType.String);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung");
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Synonyms", "Synonyme", true, true, true,
                ValueListColumnType.StringList);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Group", "Abteilung", true, true, true,
                ValueListColumnType.StringList);
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_3));

        #endregion //Public Methods
    }
}
