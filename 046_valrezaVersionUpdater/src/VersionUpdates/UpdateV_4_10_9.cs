/*
 * Runs two SQL scripts and makes sure four bank-data fields exist: two text fields created only if
 * missing, one boolean field and one field from InitBankDataCheckStatesHelper. If the default
 * profile's sender database validation type is not the disabled value, each field is added to
 * every invoice and credit note doctype with completion behavior Disabled. In that case the two
 * IBAN found-on-document fields are also removed from those doctypes. Otherwise the fields exist
 * but no doctype changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 9)]
    [VersionDescription("Erweiterter Bankdatenabgleich")]
    public class UpdateV_4_10_9 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_9));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_9);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_9_SP_InsertAddressWithMapping);
            var fields = new List<Field>();
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            // Despite the variable name, this is the "Text" field type, and it is used for both
            // text fields below.
            var intTypeField = fieldTypeService.GetFieldTypeByInternalName("Text");
            // The doctype service comes from the IoC kernel, while the other services come from
            // serviceFactory.
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

            var completionFieldBehaviorService = serviceFactory.Get<ICompletionFieldBehaviorService>();
            
            var field = CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(intTypeField, fieldService, "SenderBankDataFoundOnDocument", "Gefundene Bankdaten", true, true, default(FieldValueType.Value));
            fields.Add(field);

            CreateFieldHelper.GetOrCreateBooleanField("SenderBankDataFromDbFoundOnDocument", "Bankdaten auf Dokument gefunden", serviceFactory);
            // The result of GetOrCreateBooleanField is not used. The field is read back by
            // internal name so that the list holds it.
            field = fieldService.GetFieldByInternalName("SenderBankDataFromDbFoundOnDocument");
            fields.Add(field);
            
            field = CreateFieldHelper.CreateFieldByInternalNameOnlyIfNotExists(intTypeField, fieldService, "BankDataCheckText", "Bankdaten Prüfung Text", true, true, default(FieldValueType.Value));
            fields.Add(field);

            field = InitBankDataCheckStatesHelper.Init(serviceFactory);
            fields.Add(field);


            var profile = serviceFactory.Get<IProfileService>().GetDefaultProfile();
            // A profile without this setting falls back to the disabled value and is treated as
            // having validation disabled.
            var dbValidationTyp = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_DISABLED);
            if (dbValidationTyp != ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_DISABLED)
            {
                // The list is built once with ToList, so both loops below work on the same set of
                // doctypes.
                var doctypes = doctypeService.GetDoctypes().Where(x => x.StandardDoctype.IsInvoice() || x.StandardDoctype.IsCreditNote()).ToList();
                if (doctypes.Any())
                {
                    foreach (var newfield in fields)
                    {
                        // Each field is first added to all matching doctypes. Its display setting
                        // is then set per doctype, using the field's own display name as the
                        // caption.
                        CreateFieldHelper.AddFieldToDoctypes(newfield, doctypeService, doctypes);

                        foreach (var doctype in doctypes)
                        {
                            CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, newfield.Id,
                                doctype.Id, newfield.DisplayName, CompletionFieldBehavior.Disabled);
                        }
                    }


                    foreach (var doctype in doctypes)
                    {
                        // Runs after the new fields are added and removes only fields whose
                        // internal names match these two exactly.
                        var ibansFields = doctype.ActiveFields.Where(f => f.InternalName.Equals("SenderIbanFoundOnDocument") || f.InternalName.Equals("SenderIbanFromDbFoundOnDocument"));
                        foreach (var iban in ibansFields)
                        {
                            doctypeService.RemoveFieldFromDoctype(iban.Id, doctype.Id);
                        }
                    }
                }
            }


            return new StandardVersionUpdateResult { Success = true };
        }

       

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

     
    }
}
