/*
 * Runs the bundled 4.8.0 SQL script, flags the SenderGroup field as ignored for statistics, and
 * makes sure a ReceiverRegion text field exists. If the default profile does not enable client
 * recognition, the update stops there and reports success. Otherwise it extends every doctype with
 * Barcode, ExternalClientNumber, SupplierRefId and ReceiverRegion, and registers each active field
 * with the doctype service. It then sets ReceiverRegion to show in the completion insert form and
 * flags ReceiverRegion as ignored for statistics. Only the bundled script runs inside try/catch,
 * so exceptions from any later step propagate to the caller.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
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
    [Version(4, 8, 0, 0, 0)]
    [VersionDescription("Empfängertraining")]
    public class UpdateV_4_8_0 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_0));


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            try
            {
                // A failure in the bundled script is logged and the update stops there,
                // reporting failure.
                SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_8_0);
            }
            catch (Exception e)
            {
                _log.Error(e);
                return new StandardVersionUpdateResult
                {
                    Success = false
                };
            }

            // The `IgnoreForStatistic <> 1` filter means rows that are already flagged are not
            // touched, so running this again changes nothing. The internal name is formatted into
            // the SQL as a quoted literal.
            SqlScriptRunner.RunScriptFile(string.Format("UPDATE [Fields] SET IgnoreForStatistic = 1 WHERE InternalName = '{0}' AND IgnoreForStatistic <> 1", "SenderGroup"));

            var profileService = serviceFactory.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();
            // The EnableClientRecognition setting of the default profile decides whether any
            // doctype is changed below.
            bool isTraining = defaultProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EnableClientRecognition);

            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var fieldService = serviceFactory.Get<IFieldService>();
            

            FieldType dateFt = fieldTypeService.GetFieldTypeByInternalName("Date");
            FieldType textFt = fieldTypeService.GetFieldTypeByInternalName("Text");
            FieldType currencyFt = fieldTypeService.GetFieldTypeByInternalName("Currency");
            FieldType numberFt = fieldTypeService.GetFieldTypeByInternalName("Number");

            // Runs before the training check, so ReceiverRegion exists on every installation,
            // including ones whose doctypes are left alone.
            Field receiverRegionField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFt, fieldService, "ReceiverRegion", "Empfängerregion", false, true, default(FieldValueType.Value));

            // Without client recognition, ReceiverRegion is neither attached to doctypes nor
            // flagged for statistics by the statement at the end.
            if (!isTraining)
            {
                return new StandardVersionUpdateResult
                {
                    Success = true
                };
            }
            
            var doctypeService = serviceFactory.Get<IDoctypeService>();
            List<Doctype> doctypes = doctypeService.GetDoctypes();
            foreach (var doctype in doctypes)
            {
                doctype.ActiveFields.Add(fieldService.GetFieldByInternalName("Barcode"));
                doctype.ActiveFields.Add(fieldService.GetFieldByInternalName("ExternalClientNumber"));
                doctype.ActiveFields.Add(fieldService.GetFieldByInternalName("SupplierRefId"));

                doctype.ActiveFields.Add(receiverRegionField);

                // Walks all active fields, not just the four added above, so every field already
                // active on the doctype is passed to AddFieldToDoctype again.
                foreach (Field field in doctype.ActiveFields)
                {
                    doctypeService.AddFieldToDoctype(field.Id, doctype.Id);
                }

                // Resolved from the global kernel rather than from serviceFactory, once per
                // doctype.
                var completionBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                CreateFieldHelper.SetDoctypeDisplaySetting(completionBehaviorService, receiverRegionField.Id, doctype.Id, "Empfängerregion", CompletionFieldBehavior.InsertForm);

                // The cache is reinitialised after each doctype's display setting, so a system
                // with N doctypes reloads it N times.
                completionBehaviorService.InitCache(true);
            }


            SqlScriptRunner.RunScriptFile(string.Format("UPDATE [Fields] SET IgnoreForStatistic = 1 WHERE InternalName = '{0}' AND IgnoreForStatistic <> 1", "ReceiverRegion"));

            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
