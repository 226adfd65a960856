/*
 * Replaces tax key values in two stages, each using the migration entries as old-to-new mappings.
 * It first rewrites custom settings of the default profile whose current value matches an entry's
 * OldValue, for every client attached to that profile. It then migrates lookups for the four
 * TaxRateKey fields, each paired with the ExternalClientNumber field. The returned report is
 * empty, and progress is only handed to the lookup stage.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.MasterDataMigration
{
	public class TaxKeyMigration : MigrationBase
	{
		#region Methods

		/// <inheritdoc/>
		public override MigrationReport MigrateAsync(List<MigrationEntry> migrationEntries, IProgress<ProgressReport> progress)
		{
			// The profile settings are migrated before any lookup.
			UpdateProfile(migrationEntries);

			var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // One ExternalClientNumber field instance is shared by all four lookup calls.
            var externalClientNumberField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            MigrateLookups(migrationEntries, progress, fieldService.GetFieldByInternalName("TaxRateKey"), externalClientNumberField);
            MigrateLookups(migrationEntries, progress, fieldService.GetFieldByInternalName("TaxRateKey1"), externalClientNumberField);
            MigrateLookups(migrationEntries, progress, fieldService.GetFieldByInternalName("TaxRateKey2"), externalClientNumberField);
            MigrateLookups(migrationEntries, progress, fieldService.GetFieldByInternalName("TaxRateKey3"), externalClientNumberField);
            return new MigrationReport();
		}

        /// <summary>
        /// For each client of the default profile, this selects settings whose keys start with
        /// "defaultkey" or "ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE" and checks them. The anyChanges
        /// flag is threaded through every call, so the profile is saved once at the end and only if
        /// some value changed.
        /// </summary>
        private static void UpdateProfile(List<MigrationEntry> migrationEntries)
        {
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var internalNamesForCustomSettings = ProfileCustomSettingConstants.GetAllInternalNames();
            var anyChanges = false;

            foreach (var client in clientService.GetClientsByProfile(defaultProfile.Id))
            {

                var ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE = defaultProfile.CustomSettings
                    .Where(x => x.Key.StartsWith("defaultkey")).ToArray();
                anyChanges = UpdateProfileSettingsFor(migrationEntries, ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE, internalNamesForCustomSettings, defaultProfile, client, anyChanges);
                var ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE_PairsWithOutClient = defaultProfile.CustomSettings
                    .Where(x => x.Key.StartsWith("ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE")).ToArray();
                anyChanges = UpdateProfileSettingsFor(migrationEntries, ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE_PairsWithOutClient, internalNamesForCustomSettings, defaultProfile, client, anyChanges);
            }

            if (anyChanges)
            {
                profileService.Update(defaultProfile);
            }
        }

        /// <summary>
        /// Loads the tax rates for this profile and client. Each key that is not itself a known
        /// internal name is cut back to the first internal name it starts with; for example, if
        /// "ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE" is an internal name,
        /// "ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE_19.00" becomes that base name. The flag passed in is
        /// returned unchanged unless a setting is updated.
        /// </summary>
        private static bool UpdateProfileSettingsFor(List<MigrationEntry> migrationEntries, IEnumerable<KeyValuePair<string, string>> ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE_Pairs, List<string> allInternalNamesForCustomSettings, Profile profile, Client client, bool anyChanges)
        {
            
            var allTaxRates = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>().GetTaxRateContainer(profile,client).GetList();
           
                //check for each TAXRATEKEY_0.00 config if the value need to be changes          
                foreach (var pair in ACCOUNTING_TAXRATEKEYS_FOR_TAXRATE_Pairs)
                {
                    var keyWithOutClient = pair.Key;
                    //Strip externalClientNumber
                    if (!allInternalNamesForCustomSettings.Contains(keyWithOutClient))
                    {
                        //strip taxRate
                        var x1 = allInternalNamesForCustomSettings.FirstOrDefault(x => keyWithOutClient.StartsWith(x));
                        keyWithOutClient = x1;
                    }

                    // Keys based on "defaultkey" are expanded per tax rate into a client-specific
                    // and a client-free key, e.g. "defaultkey_1000_<rate>" and "defaultkey_<rate>"
                    // for external number 1000. Rates without a value are skipped.
                    if (keyWithOutClient.StartsWith("defaultkey"))
                    {
                        foreach (var taxRate in allTaxRates)
                        {
                            if (taxRate.HasValue)
                            {
                                var keyWithPrefixAndClient = keyWithOutClient + "_" + client.ExternalNumber + "_" + taxRate.ToStringByDefaultFormat();
                                anyChanges = CheckAndUpdateProfileSetting(migrationEntries, profile, client, keyWithPrefixAndClient, anyChanges);

                                var keyWithPrefixAndWithOutClient = keyWithOutClient + "_" + taxRate.ToStringByDefaultFormat();
                                anyChanges = CheckAndUpdateProfileSetting(migrationEntries, profile, client, keyWithPrefixAndWithOutClient, anyChanges);
                            }
                        }

                    }
                    else
                    {
                        // All other keys are checked once under their base name.
                        anyChanges = CheckAndUpdateProfileSetting(migrationEntries, profile, client, keyWithOutClient, anyChanges);
                    }
                }
            

            return anyChanges;
        }

        /// <summary>
        /// Reads the client value, falling back to the global one, with an empty default, and does
        /// nothing when it is blank. The first entry whose client number is blank or equals the
        /// client's external number, and whose OldValue equals the current value, supplies the
        /// NewValue. That value is always written as a client-specific setting, so a matched global
        /// value is overridden for this client rather than changed globally. The flag only ever
        /// turns true.
        /// </summary>
        private static bool CheckAndUpdateProfileSetting(List<MigrationEntry> migrationEntries, Profile profile, Client client, string keyWithOutClient, bool anyChanges)
        {
            var currentValue = profile.GetCustomSettingValueForClientOrGlobal(keyWithOutClient, string.Empty, client.ExternalNumber);

            if (!string.IsNullOrWhiteSpace(currentValue))
            {
                var foundMigrationEntry = migrationEntries.FirstOrDefault(x =>
                ((string.IsNullOrWhiteSpace(x.ExternalClientNumber) || x.ExternalClientNumber == client.ExternalNumber)
                && currentValue == x.OldValue));

                if (foundMigrationEntry != null)
                {
                    var referenceToUpdate = profile.SetCustomSettingValueForClient(keyWithOutClient, foundMigrationEntry.NewValue, client.ExternalNumber);
                    anyChanges = true;
                }
                // if no custom setting or the wert don't match the migrationEntry will not handled
            }

            return anyChanges;
        }


        #endregion
    }
}
