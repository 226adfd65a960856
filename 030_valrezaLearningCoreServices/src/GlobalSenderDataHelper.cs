/*
 * Adds the global sender-data client id to an empty client-id list when the field is SupplierRefId
 * and the profile enables global sender-number search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;


namespace valreza.Learning.Core.Services
{
    public class GlobalSenderDataHelper
    {
        public static void CheckForGlobalSenderdata(ref List<int> clientIds, int profileId, Field field)
        {
            try
            {
                // Acts only on an empty list, so ids that were already found are never extended;
                // the list is changed in place.
                if (false == clientIds.Any())
                {
                    if (field.InternalName == "SupplierRefId")
                    {
                        var profileService = Kernel.Instance.Get<IProfileService>();
                        Profile profile = profileService.GetById(profileId);
                        // The setting counts as false when the profile does not define it.
                        bool searchInGlobalSenderData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);

                        if (searchInGlobalSenderData)
                        {
                            clientIds.Add(Client.ValbeNorlientId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, such as a null list or a failing profile lookup, are logged and
                // swallowed, so the caller continues with the list unchanged.
                _log.Error(ex);
            }
        }



        private static readonly ILog _log = LogManager.GetLogger(typeof(GlobalSenderDataHelper));
    }
}
