/*
 * Runs a SQL script, creates five supplier text fields that each get a complete value list, adds
 * an admin tab to the default profile when canUseQuanetro is set, and then runs two more scripts,
 * in that order. Fields are created through
 * StandardBookingSettings.CreateFieldAndValueListIfNotExits, which receives
 * InitSuppliersValuelists as the callback that builds and stores the list for a field. That
 * callback gives every list the same Key and Value columns through AddOrUpdateValueListColumn.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 11, 13)]
    [VersionDescription("Absender (Supplier) SupplierValuelist hinzugefügt")]
    public class UpdateV_4_11_13 : VersionUpdaterBase
    {
        public override string Module => "CaptureThis.Core";

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_11_13));

        /// <summary>
        /// Führt das konkrete Versions Update aus
        /// </summary>
        /// <param name="serviceFactory">ServiceFactory für Datenbanktransaktionen</param>
        /// <returns>Ergebnis des Updates</returns>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_07);
            CreateSuppliersValueList(serviceFactory);
            ActivateQuanetroTab(serviceFactory);
            SqlScriptRunner.RunScriptFile(Resources.PerformanceAndLogEntries);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_BarcodeIsCounterActive);
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Reads the same canUseQuanetro setting as the field updates; when it is false, the
        /// profile is not touched.
        /// </summary>
        private void ActivateQuanetroTab(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<Learning.Core.IServices.IProfileService>();
            var profile = profileService.GetDefaultProfile();
            var canUseQuanetro = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);
            if(canUseQuanetro)
            {
                // The tab is identified by this assembly-qualified type name. Because of the
                // Contains check, a second run adds no duplicate and skips the profile Update.
                var tabText = "valreza.LearningTool.UI.Admin.Controls.Quanetro.QuanetroSettingsControl, LearningTool, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
                if(!profile.AdminTabControls.Contains(tabText))
                {
                    profile.AdminTabControls.Add(tabText);
                    profileService.Update(profile);
                }
            }
        }

        private void CreateSuppliersValueList(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<Learning.Core.IServices.IFieldService>();
            var fieldTypeService = serviceFactory.Get<Learning.Core.IServices.IFieldTypeService>();

            var fieldTypeString = fieldTypeService.GetFieldTypeByInternalName("Text");

            // All five calls pass null as the first argument, along with the same Text type, value
            // type and callback. Only the internal name and the translation key differ.
            StandardBookingSettings.CreateFieldAndValueListIfNotExits(null, serviceFactory, fieldService, fieldTypeString, "SupplierCostCentre1", TranslationKeys.SupplierCostCentre1, FieldValueType.Value.Value, InitSuppliersValuelists);
            StandardBookingSettings.CreateFieldAndValueListIfNotExits(null, serviceFactory, fieldService, fieldTypeString, "SupplierCostCentre2", TranslationKeys.SupplierCostCentre2, FieldValueType.Value.Value, InitSuppliersValuelists);
            StandardBookingSettings.CreateFieldAndValueListIfNotExits(null, serviceFactory, fieldService, fieldTypeString, "SupplierCostObject", TranslationKeys.SupplierCostObject, FieldValueType.Value.Value, InitSuppliersValuelists);
            StandardBookingSettings.CreateFieldAndValueListIfNotExits(null, serviceFactory, fieldService, fieldTypeString, "SupplierProject", TranslationKeys.SupplierProject, FieldValueType.Value.Value, InitSuppliersValuelists);
            StandardBookingSettings.CreateFieldAndValueListIfNotExits(null, serviceFactory, fieldService, fieldTypeString, "SupplierSubDoctype", TranslationKeys.SupplierSubDoctype, FieldValueType.Value.Value, InitSuppliersValuelists);
        }

        /// <summary>
        /// Expects a field that has already been stored: an Id of zero or below makes it throw
        /// OperationCanceledException before any list is touched.
        /// </summary>
        private static Learning.Domain.Entities.Recognition.ValueLists.IValueList InitSuppliersValuelists(Learning.Domain.Entities.Recognition.Field fieldForValueList, IServiceFactory serviceFactory, Learning.Core.IServices.IFieldService fieldService)
        {
            if(fieldForValueList.Id <= 0)
            { //neue fields müssen erst dingfest gemacht sein - sonst sehen wir nicht welches zur liste gehört!
                throw new System.OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            }
            var valueListService = serviceFactory.Get<Learning.Core.IServices.IValueListService>();
            // Returns the field's existing list or creates a CompleteValueList, and the columns
            // are added before anything is saved.
            var valueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, ValueListType.Value.CompleteValueList, true);
            AddOrUpdateValueListColumn(valueList, serviceFactory);
            // The list is attached only when the field has none, so a field that already owns a
            // list does not get a second one.
            if(fieldForValueList.ValueLists.Count == 0)
            {
                fieldForValueList.ValueLists.Add(valueList);
            }
            // InsertOrUpdate handles both new and existing lists. The field is updated after the
            // list, and the list is returned to the caller.
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
            return valueList;
        }

        /// <summary>
        /// Defines two columns: Key as the Value-type column with field type id 0, and Value as a
        /// Text-type column bound to the Text field type's id. "Schlüssel" and "Wert" are their
        /// display names.
        /// </summary>
        private static void AddOrUpdateValueListColumn(Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList, IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<Learning.Core.IServices.IProfileService>();
            var fieldTypeService = serviceFactory.Get<Learning.Core.IServices.IFieldTypeService>();
            var profile = profileService.GetDefaultProfile();
            var valueListColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", true, true, true, ValueListColumnType.Value, 0);
            valueListColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(valueList, "Value", "Wert", true, true, true, ValueListColumnType.Text, fieldTypeService.GetFieldTypeByInternalName("Text").Id);
        }
    }
}
