/*
 * Runs the 4.12 SQL scripts and then migrates settings on the default profile, using the profile,
 * supplier and client services taken from the factory. ExecuteUpdate fills the service fields
 * before calling the three private steps, which read them. The sender address types are rewritten
 * first, and the possible document input types are then derived from the receiver types and those
 * freshly written sender types. Each step reloads the default profile instead of sharing one
 * instance, and saves it through Update. The Quanetro step acts only when the Quanetro flag is
 * set, and it never overwrites an existing filter setting.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates._4._12._00
{
    [Version(4, 12, 0, 0, 0)]
    [VersionDescription("Aktualisierung auf 4.12.00")]
    public class UpdateV_4_12_00 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_12_00));

        #region Properties
        public override string Module => "CaptureThis.Core";
        #endregion

        #region Members
        private IServiceFactory _serviceFactory;
        private IProfileService _profileService;
        private ISupplierService _supplierService;
        private IClientService _clientService;
        #endregion

        #region General
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_20572_PerformanceOptimierungDokumentMonitor);
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_Configurable_Creditor_Debitor_As_Sender);
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_Add_Order_To_LineItemTypeFields);
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_21150_UserGroups);
            // This script and the next one pass handleExceptionsAsWarning: true, unlike the four
            // scripts before them.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_DeleteOldTables, handleExceptionsAsWarning: true);

            // Whatever the runner still throws here is logged and swallowed, so the settings
            // migration below runs anyway.
            try
            {
                SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_12_00_UPDATE_OE3_AND_Personal_Account, handleExceptionsAsWarning: true);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // The private steps below dereference these fields, so they must be assigned before
            // any of those steps is called.
            _serviceFactory = serviceFactory;
            _profileService = _serviceFactory.Get<IProfileService>();
            _supplierService = _serviceFactory.Get<ISupplierService>();
            _clientService = _serviceFactory.Get<IClientService>();

            // This must run before the next step, which reads MasterData_Sender_AddressTypes as
            // this step leaves it.
            UpdateSetting_MasterData_Sender_AddressTypes();
            CreateSetting_PossibleDocumentInputTypes();

            UpdatesForQuanetroSystems();

            // Success is reported whenever execution reaches this point. A failing step shows up
            // only as a thrown exception.
            return new StandardVersionUpdateResult
            {
                Success = true,
            };
        }
        #endregion

        #region Updates for Quanetro
        private void UpdatesForQuanetroSystems()
        {
            var profile = _profileService.GetDefaultProfile();
            // The flag defaults to false, so a profile without the setting skips the Quanetro
            // update entirely.
            var quanetro = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);

            if (!quanetro)
            {
                return;
            }

            SetQuanetroCustomSettingValueEnableTopDownFilterOnOeResults(profile);
        }

        private void SetQuanetroCustomSettingValueEnableTopDownFilterOnOeResults(Profile profile)
        {
            // An existing value is kept, whether it is true or false. Only a missing key is added
            // as false, and only then is the profile saved.
            if (profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.Recognition_EnableTopDownFilterOnOeResults))
            {
                return;
            }

            profile.SetCustomSettingValue(ProfileCustomSettingConstants.Recognition_EnableTopDownFilterOnOeResults, false);
            _profileService.Update(profile);
        }
        #endregion

        #region CaptureThis.Document

        private void CreateSetting_PossibleDocumentInputTypes()
        {
            var profile = _profileService.GetDefaultProfile();
            var possibleInputTypes = GetPossibleDocumentInputTypeByMasterDataSettings(profile);

            // The enum result is stored as its text form from ToString.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.PossibleDocumentInputTypes, possibleInputTypes.ToString());
            _profileService.Update(profile);
        }

        /// <summary>
        /// Example: receiver types [Client] with sender types lacking Client gives Incoming.
        /// Receiver types lacking Client with sender types [Client] gives Outgoing. Receiver types
        /// [Client, Creditor] match neither case and give IncomingAndOutgoing. An empty receiver
        /// list counts as lacking Client.
        /// </summary>
        private static CaptureThis.Common.Enums.PossibleDocumentInputTypes GetPossibleDocumentInputTypeByMasterDataSettings(Profile profile)
        {
            var receiverTypes = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Receiver_OrganizationvalreZaAddressTypes);
            var senderTypes = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Sender_AddressTypes);

            var isInvoice = receiverTypes.Length == 1 && receiverTypes[0] == OrganizationvalreZaAddressType.Client;
            var isArriveChange = !receiverTypes.Contains(OrganizationvalreZaAddressType.Client);

            var isSale = senderTypes.Length == 1 && senderTypes[0] == OrganizationvalreZaAddressType.Client;
            var isAcquisition = !senderTypes.Contains(OrganizationvalreZaAddressType.Client);

            if (isInvoice && isAcquisition)
            {
                return CaptureThis.Common.Enums.PossibleDocumentInputTypes.Incoming;
            }
            else if (isArriveChange && isSale)
            {
                return CaptureThis.Common.Enums.PossibleDocumentInputTypes.Outgoing;
            }
            else
            {
                return CaptureThis.Common.Enums.PossibleDocumentInputTypes.IncomingAndOutgoing;
            }
        }
        #endregion

        #region CaptureThis.Master
        private void UpdateSetting_MasterData_Sender_AddressTypes()
        {
            var profile = _profileService.GetDefaultProfile();
            UpdateGlobalSettingsForAddressTypes(profile);
            UpdateClientSpecificSettingsForAddressTypes(profile);
            _profileService.Update(profile);
        }

        private void UpdateGlobalSettingsForAddressTypes(Profile profile)
        {
            // A HashSet is used so that the Adds below do not duplicate types already stored.
            var addressTypes = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Sender_AddressTypes).ToHashSet();

            // Set value Client if MASTERDATA_CREATE_SENDER_FOR_CLIENT is true
            if (profile.GetCustomSettingValue("MASTERDATA_CREATE_SENDER_FOR_CLIENT", false))
            {
                addressTypes.Add(OrganizationvalreZaAddressType.Client);
                // The legacy key is removed only when its value is true. A false entry stays in
                // CustomSettings.
                profile.CustomSettings.Remove("MASTERDATA_CREATE_SENDER_FOR_CLIENT");
            }

            // Set value Creditor / Debitor if client has them
            var allSupplierPrefixes = _supplierService.GetSupplierPrefixes();
            // If no supplier prefixes exist at all, Creditor is added as a fallback. Debitor, by
            // contrast, needs an explicit matching prefix.
            if (allSupplierPrefixes.Count == 0 || allSupplierPrefixes.Any(prefix => prefix == OrganizationvalreZaAddressType.Creditor))
            {
                addressTypes.Add(OrganizationvalreZaAddressType.Creditor);
            }

            if (allSupplierPrefixes.Any(prefix => prefix == OrganizationvalreZaAddressType.Debitor))
            {
                addressTypes.Add(OrganizationvalreZaAddressType.Debitor);
            }

            // Always add Formular
            addressTypes.Add(OrganizationvalreZaAddressType.Formular);
            // Formular is always present in the written set, whatever the checks above found.
            profile.SetCustomSettingValues(ProfileCustomSettingConstants.MasterData_Sender_AddressTypes, addressTypes);
        }

        private void UpdateClientSpecificSettingsForAddressTypes(Profile profile)
        {
            var clients = _clientService.GetClients();

            foreach (var client in clients)
            {
                // Remove old setting for client defined
                if (profile.GetCustomSettingValueForClient("MASTERDATA_CREATE_SENDER_FOR_CLIENT", false, client.ExternalNumber))
                {
                    profile.CustomSettings.Remove($"MASTERDATA_CREATE_SENDER_FOR_CLIENT_{client.ExternalNumber}");

                    // Set addresstype client to each client where the old custom config is true
                    var addressTypes = profile.GetCustomSettingValuesForClient(ProfileCustomSettingConstants.MasterData_Sender_AddressTypes, client.ExternalNumber).ToList();

                    if (!addressTypes.Contains(OrganizationvalreZaAddressType.Client))
                    {
                        addressTypes.Add(OrganizationvalreZaAddressType.Client);
                        // The client-specific value is written only when Client was missing. It is
                        // stored as the existing types plus Client, joined with semicolons.
                        profile.SetCustomSettingValueForClient(ProfileCustomSettingConstants.MasterData_Sender_AddressTypes, string.Join(";", addressTypes), client.ExternalNumber);
                    }
                }
            }
        }
        #endregion
    }
}
