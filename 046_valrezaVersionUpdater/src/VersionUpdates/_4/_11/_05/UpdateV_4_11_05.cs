/*
 * Refreshes six job-reference value lists, runs an embedded SQL script and, depending on a setting
 * of the default profile, switches on one more profile setting. ExecuteUpdate loads the default
 * profile first, then edits the value lists and runs the script. Only after that does it read
 * CAN_USE_QUANETRO from the profile it loaded at the start. The value-list step resolves its own
 * services from the Ninject kernel and writes its errors to the log, so the update reports success
 * even when that step fails. A failing script or profile update is not caught.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Helper;
using Ninject;


namespace valreza.VersionUpdater.VersionUpdates._4._11._05
{
    /// <summary>
    /// Updates the job reference value lists with organisational fields, creates the internal value
    /// list view and turns on a second external address number for profiles that can use QUANETRO.
    /// </summary>
    [Version(4, 11, 5)]
    [VersionDescription("Feldupdate Empfängerregion")]
    public class UpdateV_4_11_05 : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_05));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var profileService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();

            EditOldValueList(); // OE
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_02_CreateInternalViewForValuelist, false);

            // The flag is read as a bool from the default profile's custom settings; when it is
            // false, the external-number setting is left as it is.
            if (defaultProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO))
            {
                SetCustomSettingAddressesShowExternalNumber2(defaultProfile, profileService);
            }

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Bearbeite Wertelisten
        /// </summary>

        private void EditOldValueList() // OE
        {
            var serviceFactory = AF.Common.IoC_Kernel.Kernel.Instance.Get<IServiceFactory>();
            var valueListService = serviceFactory.Get<IValueListService>();

            EditJobReferences(valueListService);
        }

        private void EditJobReferences(IValueListService valueListService)
        {
            try
            {
                var valueListInternalNames = new System.Collections.Generic.Queue<string>();
                valueListInternalNames.Enqueue("JobReference1_ValueList");
                valueListInternalNames.Enqueue("JobReference2_ValueList");
                valueListInternalNames.Enqueue("JobReference3_ValueList");
                valueListInternalNames.Enqueue("MainJobNumber1_ValueList");
                valueListInternalNames.Enqueue("MainJobNumber2_ValueList");
                valueListInternalNames.Enqueue("MainJobNumber3_ValueList");

                // The whole loop sits inside one try, so an exception on one list stops the loop
                // and the names still queued are not processed.
                while (valueListInternalNames.Count > 0)
                {
                    var name = valueListInternalNames.Dequeue();
                    var valueList = valueListService.GetValueListByName(name, true);
                    // A name with no matching list is skipped without an entry in the log.
                    if (valueList !=null)
                    {
                        DefaultFieldAndValuelistCreationHelper.UpdateOldOrganizationalFields(valueList);
                        DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(valueList, 3);
                        valueListService.Update(valueList);
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex);
            }
        }

        private static void SetCustomSettingAddressesShowExternalNumber2(Profile defaultProfile, IProfileService profileService)
        {
            var key = ProfileCustomSettingConstants.AddressesShowExternalNumber2;
            // true.ToString() stores the text "True", and the profile is saved right away with its
            // own Update call.
            defaultProfile.CustomSettings[key] = true.ToString();

            profileService.Update(defaultProfile);
        }
    }
}
