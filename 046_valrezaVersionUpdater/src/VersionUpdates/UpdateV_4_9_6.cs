/*
 * Runs the 4.9.6 script and, for profiles that are booking products, turns on cached value list
 * data for "SenderGroup". When CAN_USE_QUANETRO is also set, it switches off recognition use of
 * the ContactNumber columns for "ContactAtReceiver". Other profiles get only the script. It is the
 * only update among these that sets breakUpdate and warnUpdate in its Version attribute.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 9, 6, 0, 0, breakUpdate: true, warnUpdate: true)]
    [VersionDescription("ToDo")]
    public class UpdateV_4_9_6 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_9_6));

        #region Öffentliche Eigenschaften

        public override string Module => "CaptureThis.Core";

        #endregion


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            {
                var profileService = serviceFactory.Get<IProfileService>();
                // The default profile is read before the script runs and is not reloaded
                // afterwards, so the checks below use the profile as it was loaded then.
                Profile profile = profileService.GetDefaultProfile();

                SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_9_6);

                if (profile.IsBookingProduct())
                {
                    var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
                    var fieldType =fieldTypeService.GetFieldTypeByInternalName("Text");

                    var fieldService = serviceFactory.Get<IFieldService>();

                    var valueListService = serviceFactory.Get<IValueListService>();
                    // Same call and arguments as in UpdateV_4_9_5.
                    ValueListHelper.ActivateCacheData(fieldService, valueListService, true, true, "SenderGroup");

                    // The QUANETRO field steps run only when the profile setting is on. The setting
                    // defaults to false when it is missing.
                    bool canUseQuanetro = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);

                    if (canUseQuanetro)
                    {
                        WriteInfoToUI("Erstelle/Prüfe Felder für QUANETRO");

                        var internalName = "ActivityNumber";
                        var activityNumberField = fieldService.GetFieldByInternalName(internalName);

                        // The predicate picks the value list columns of type ContactNumber; false
                        // switches their use for recognition off.
                        ValueListHelper.SetUseColumnForRecognition(fieldService, "ContactAtReceiver", false, x => x.ValueListColumnType == ValueListColumnType.ContactNumber);
                    }
                }
            }

            // Success is returned for both the booking and the non-booking path.
            return new StandardVersionUpdateResult { Success = true };
        }
    }
}
