/*
 * Adds the global sender client to an empty client list for supplier reference fields when the
 * profile enables global sender data, so sender lookups have a client to search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.Services
{
    public class GlobalSenderDataHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GlobalSenderDataHelper));


        /// <summary>
        /// The list is changed in place, and only when it is empty, the field's internal name is
        /// SupplierRefId and the profile setting is true. Otherwise it is left as given.
        /// </summary>
        public static void CheckForGlobalSenderdata(ref List<int> clientIds, int profileId, Field field)
        {
            try
            {
                if (!clientIds.Any())
                {
                    if (field.InternalName == "SupplierRefId")
                    {
                        var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                        var profile = profileService.GetById(profileId);
                        var isGlobalSenderdataEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_SENDERNO_GLOBAL, false);
                        if (isGlobalSenderdataEnabled)
                        {
                            clientIds.Add(Client.ValbeNorlientId);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception, including one from the profile lookup, is logged and swallowed,
                // leaving the list as it was at that point.
                _log.Error(exc);
            }  
        }

    }
}
