/*
 * Creates five organisation-level text fields (levels 3 to 7) and a ReceiverRegion field, then
 * wires them to the doctypes whose internal name is "Rechnung" or "Gutschrift".
 * CreateNewReceiverFields resolves every service from the global IoC kernel, so the serviceFactory
 * passed to ExecuteUpdate is not used. The default profile's canUseQuanetro setting decides which
 * levels get German display names, are attached to those doctypes and are flagged for recognition.
 * Every created field becomes mandatory on those doctypes. Afterwards three existing fields, where
 * found, are set to display-only on the same doctypes.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 11, 1)]
    [VersionDescription("Organisationsebenenfelder erstellen")]
    public class UpdateV_4_11_01 : VersionUpdaterBase
    {
        public override string Module => "CaptureThis.Core";

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_11_01));

        /// <summary>
        /// Führt das konkrete Versions Update aus
        /// </summary>
        /// <param name="serviceFactory">ServiceFactory für Datenbanktransaktionen</param>
        /// <returns>Ergebnis des Updates</returns>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The update has only this one step, and the result reports Success = true whenever
            // CreateNewReceiverFields returns without throwing.
            CreateNewReceiverFields();
            return new StandardVersionUpdateResult { Success = true };
        }

        private void CreateNewReceiverFields()
        {
            Profile defaultProfile = IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetDefaultProfile();
            // canUseQuanetro gates every if block below, and false is the value passed as the
            // fallback for this setting.
            bool canUseQuanetro = defaultProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);

            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            IFieldTypeService fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
            ICompletionFieldBehaviorService completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            // allCreatedFields collects every new field, fieldsToObserve holds the ones attached
            // to the doctypes, and fieldsForRecognition holds the ones flagged UseForRecognition.
            // Example: with canUseQuanetro false the three lists end with 6, 1 and 1 entries
            // (level 3 alone in the last two). With true they end with 6, 5 and 2 entries (levels
            // 3 and 5 for recognition).
            List<Learning.Domain.Entities.Recognition.Field> allCreatedFields = new List<Learning.Domain.Entities.Recognition.Field>();
            List<Learning.Domain.Entities.Recognition.Field> fieldsForRecognition = new List<Learning.Domain.Entities.Recognition.Field>();
            List<Learning.Domain.Entities.Recognition.Field> fieldsToObserve = new List<Learning.Domain.Entities.Recognition.Field>();

            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            // Matching uses case-sensitive string.Equals on InternalName. If neither doctype
            // exists the array is empty and every doctype loop below does nothing, while the
            // fields are still created and flagged for recognition.
            Doctype[] invoiceDoctypes = doctypeService.GetDoctypes()
                .Where(d => d.InternalName.Equals("Rechnung") || d.InternalName.Equals("Gutschrift")).ToArray();

            // All five level fields and ReceiverRegion share this Text field type.
            FieldType fieldTypeString = fieldTypeService.GetFieldTypeByInternalName("Text");

            // Level 3 is always observed and used for recognition, whatever the profile says; the
            // other levels only join those lists when canUseQuanetro is true.
            var field = StandardBookingSettings.CreateField(fieldService, fieldTypeString, "CompanyOrganizationvalreZa3", TranslationKeys.CompanyOrganizationvalreZa3, FieldValueType.Value.Value);
            allCreatedFields.Add(field);
            fieldsForRecognition.Add(field);
            fieldsToObserve.Add(field);
            if(canUseQuanetro)
            {
                // Key 1031 receives a German label marked as new; without canUseQuanetro the label
                // stays as CreateField set it from the translation key.
                field.DisplayNameTranslationContainer.SetText(1031, "Mandant (neu)");
            }


            field = StandardBookingSettings.CreateField(fieldService, fieldTypeString, "CompanyOrganizationvalreZa4", TranslationKeys.CompanyOrganizationvalreZa4, FieldValueType.Value.Value);
            allCreatedFields.Add(field);
            if(canUseQuanetro)
            {
                fieldsToObserve.Add(field);
                field.DisplayNameTranslationContainer.SetText(1031, "Kreis (neu)");
            }

            field = StandardBookingSettings.CreateField(fieldService, fieldTypeString, "CompanyOrganizationvalreZa5", TranslationKeys.CompanyOrganizationvalreZa5, FieldValueType.Value.Value);
            allCreatedFields.Add(field);
            if(canUseQuanetro)
            {
                fieldsForRecognition.Add(field);
                fieldsToObserve.Add(field);
                field.DisplayNameTranslationContainer.SetText(1031, "Objekt (neu)");
            }


            field = StandardBookingSettings.CreateField(fieldService, fieldTypeString, "CompanyOrganizationvalreZa6", TranslationKeys.CompanyOrganizationvalreZa6, FieldValueType.Value.Value);
            allCreatedFields.Add(field);
            if(canUseQuanetro)
            {
                fieldsToObserve.Add(field);
                field.DisplayNameTranslationContainer.SetText(1031, "Mieteinheit (neu)");
            }


            field = StandardBookingSettings.CreateField(fieldService, fieldTypeString, "CompanyOrganizationvalreZa7", TranslationKeys.CompanyOrganizationvalreZa7, FieldValueType.Value.Value);
            allCreatedFields.Add(field);
            if(canUseQuanetro)
            {
                fieldsToObserve.Add(field);
                field.DisplayNameTranslationContainer.SetText(1031, "Mieter (neu)");
            }


            // This snapshot is taken before ReceiverRegion is created, so only the five level
            // fields are marked DoNotShowInTraining. Moving this step after the ReceiverRegion
            // creation would include that field as well.
            var doNewCompanyFields = allCreatedFields.Select(f => f.InternalName).ToArray();
            CreateFieldHelper.SetDoNotShowInTraining(SqlScriptRunner, true, doNewCompanyFields);

            // ReceiverRegion uses FieldValueType None and never joins fieldsToObserve or
            // fieldsForRecognition, so the only setting it receives is the mandatory display
            // setting below.
            field = StandardBookingSettings.CreateField(fieldService, fieldTypeString, "ReceiverRegion", TranslationKeys.Empfaengerregion, FieldValueType.Value.None);
            allCreatedFields.Add(field);

            // Every created field, ReceiverRegion included, becomes a MandatoryField on each
            // matched doctype; with both doctypes present that is 6 × 2 = 12 settings.
            foreach(var f in allCreatedFields)
            {
                foreach(var doctype in invoiceDoctypes)
                {
                    CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, f.Id, doctype.Id, f.DisplayName, CompletionFieldBehavior.MandatoryField);
                }
            }

            foreach(var f in fieldsToObserve)
            {
                foreach(var doctype in invoiceDoctypes)
                {
                    // Only the fields in fieldsToObserve are attached to the doctypes, so without
                    // canUseQuanetro only level 3 is attached.
                    doctypeService.AddFieldToDoctype(f.Id, doctype.Id, 0);
                }
            }

            // The flag is set on the in-memory field and then saved with one Update call per
            // field.
            foreach(var receiverField in fieldsForRecognition)
            {
                receiverField.UseForRecognition = true;
                fieldService.Update(receiverField);
            }

            // The list is reused for existing fields. The new fields have already received all
            // their settings above, so clearing it loses nothing that is still needed.
            allCreatedFields.Clear();

            // These three fields are looked up rather than created, and any lookup that yields
            // null is skipped in the loop below.
            field = fieldService.GetFieldByInternalName("Owner");
            allCreatedFields.Add(field);
            field = fieldService.GetFieldByInternalName("AccountingArea");
            allCreatedFields.Add(field);
            field = fieldService.GetFieldByInternalName("DepartmentAtReceiver");
            allCreatedFields.Add(field);

            foreach(var f in allCreatedFields)
            {
                if(f == null)
                {
                    continue;
                }
                foreach(var doctype in invoiceDoctypes)
                {
                    // These fields get DisplayField, whereas the new fields above were set to
                    // MandatoryField.
                    CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, f.Id, doctype.Id, f.DisplayName, CompletionFieldBehavior.DisplayField);
                }
            }
        }
    }
}
