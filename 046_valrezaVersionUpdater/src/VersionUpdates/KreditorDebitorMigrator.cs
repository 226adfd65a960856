/*
 * Adds the configured creditor and debitor prefixes to supplier and address numbers across the
 * database, for each client of each active profile. Run first ensures each active profile has
 * prefix settings through SetCreditorDebitorPrefix. It then deletes addresses and soft-deletes
 * suppliers that no mapping refers to. Next it walks each active profile and its clients,
 * prefixing numbers in SQL tables, value list rows (through UpdateSender), lookup rules and custom
 * settings. A final pass copies a mapped external number and address name onto each mapped
 * supplier. Every SQL statement is built as text with the prefix escaped by EscapeSqlLiteral and
 * runs with runInTransaction set to false.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.SQL;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using System.Collections.Generic;
using System.Linq;


namespace valreza.VersionUpdater.VersionUpdates
{

    public class KreditorDebitorMigrator
    {
        /// <summary>
        /// The order of steps matters: prefixes must exist on the profiles before any per-client
        /// prefix lookup. The cleanup deletes run before numbers are prefixed, and the supplier
        /// number and name copy at the end reads the already prefixed mapping numbers.
        /// </summary>
        public void Run(IServiceFactory serviceFactory, ISqlScriptRunner sqlScriptRunner)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var valueListService = serviceFactory.Get<IValueListService>();
            var clientService = serviceFactory.Get<IClientService>();
            var profileService = serviceFactory.Get<IProfileService>();
            var lookupRuleService = serviceFactory.Get<ILookupRuleService>();
            var lookupTableService = serviceFactory.Get<ILookupTableService>();

            var allActiveProfiles = profileService.GetAllActiveProfiles();
            // The same list objects are passed, so defaults added there are visible on the
            // profiles the loop below reads, without loading them again.
            SetCreditorDebitorPrefix(profileService, allActiveProfiles);

            // Delete unused addresses. Some are still referenced 
            // by FieldValues so we cannot prevent being able to
            // delete the record in first place.
            sqlScriptRunner.RunScriptFile("DELETE FROM [Addresses] WHERE Id NOT IN (Select AddressId FROM AddressMappings) AND Id NOT IN (SELECT AddressId FROM ClientAddresses)", throwIfScriptFileNotFound: false, runInTransaction: false);

            // Delete unused suppliers
            sqlScriptRunner.RunScriptFile("UPDATE Suppliers SET Deleted = 1 WHERE Id NOT IN (SELECT SupplierId FROM [AddressMappings] WHERE SupplierId IS NOT NULL)", throwIfScriptFileNotFound: false, runInTransaction: false);

            // This service is resolved directly from the Ninject kernel instance, not through
            // serviceFactory.
            IAddressService addressService = Ninject.ResolutionExtensions.Get<IAddressService>(valreza.AF.Common.IoC_Kernel.Kernel.Instance);

            foreach (var profile in allActiveProfiles)
            {
                List<Client> clientsForProfile = clientService.GetClientsByProfile(profile.Id);

                // ClientId für Supplier setzen
                if (clientsForProfile.Count == 1)
                {
                    // A ClientId is written only when the profile has exactly one client, because
                    // only then is the owner of the profile's mapped suppliers unambiguous; with
                    // zero or several clients the suppliers keep their current ClientId.
                    int clientId = clientsForProfile.FirstOrDefault().Id;
                    sqlScriptRunner.RunScriptFile($@"UPDATE [Suppliers] SET ClientId = {clientId} WHERE Id IN (SELECT m.SupplierId FROM [AddressMappings] m INNER JOIN [AddressConfigMappings] c ON m.AddressConfigMappingId = c.Id WHERE c.ProfileId = {profile.Id})", throwIfScriptFileNotFound: false, runInTransaction: false);
                }

                foreach (var client in clientsForProfile)
                {
                    // The prefix is read for the client's external number with the global value as
                    // fallback, and an empty string when neither is set.
                    string creditorPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.CREDITOR_PREFIX, "", client.ExternalNumber);
                    string debitorPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.DEBITOR_PREFIX, "", client.ExternalNumber);

                    // Both prefixes are needed because every filter below excludes values starting
                    // with either one. For example, creditor "K" with an empty debitor prefix
                    // skips this client entirely, including its value lists.
                    if (string.IsNullOrWhiteSpace(debitorPrefix) || string.IsNullOrWhiteSpace(creditorPrefix)) continue;

                    // Single quotes are doubled so a prefix stays one SQL literal, e.g. K'A
                    // becomes K''A. The unescaped prefix is still used for UpdateSender and the
                    // in-memory StartsWith checks.
                    string creditorPrefixSql = EscapeSqlLiteral(creditorPrefix);
                    string debitorPrefixSql = EscapeSqlLiteral(debitorPrefix);

                    // Nummern für Kreditoren updaten (sowohl im Modus Debitoren- als auch Kreditorenmodus), da in beiden Fällen kreditorische Daten exisiteren
                    var creditorAddressConfigMapping = addressService.GetAddressConfigMapping(client.Id, profile.Id, AddressType.Sender);
                    // A null mapping means the client has no sender configuration under this
                    // profile, and its mappings are left unchanged.
                    if(creditorAddressConfigMapping != null)
                    {
                        // Excluding values that already start with either prefix makes a rerun
                        // harmless. For example, with prefixes K and D, "4711" becomes "K4711",
                        // while "K4711" and "D4711" stay as they are.
                        sqlScriptRunner.RunScriptFile($@"UPDATE [AddressMappings] SET [ExternalNumber] = '{creditorPrefixSql}' + [ExternalNumber] WHERE [ExternalNumber] NOT LIKE '{creditorPrefixSql}%' AND [ExternalNumber] NOT LIKE '{debitorPrefixSql}%' AND ClientId = {client.Id} AND [AddressConfigMappingId] = {creditorAddressConfigMapping.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);
                    }
                    // Receiver mappings get the debitor prefix, unlike every other table here,
                    // which gets the creditor prefix.
                    var debitorAddressConfigMapping = addressService.GetAddressConfigMapping(client.Id, profile.Id, AddressType.Receiver);
                    if(debitorAddressConfigMapping != null)
                    {
                        sqlScriptRunner.RunScriptFile($@"UPDATE [AddressMappings] SET [ExternalNumber] = '{debitorPrefixSql}' + [ExternalNumber] WHERE [ExternalNumber] NOT LIKE '{debitorPrefixSql}%' AND [ExternalNumber] NOT LIKE '{creditorPrefixSql}%' AND ClientId = {client.Id} AND [AddressConfigMappingId] = {debitorAddressConfigMapping.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);
                    }

                    // SupplierRefIds updaten
                    sqlScriptRunner.RunScriptFile($@"UPDATE [RecognitionResults] SET RecognizedValue = '{creditorPrefixSql}' + RecognizedValue WHERE Fieldname = 'SupplierRefId' AND RecognizedValue Is not null AND RecognizedValue <> '' AND RecognizedValue NOT LIKE '{creditorPrefixSql}%' AND [RecognizedValue] NOT LIKE '{debitorPrefixSql}%' AND ClientId = {client.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);
                    // CompletedValue gets the same filter as RecognizedValue, so both columns end
                    // up with the same prefixed number.
                    sqlScriptRunner.RunScriptFile($@"UPDATE [RecognitionResults] SET CompletedValue = '{creditorPrefixSql}' + CompletedValue WHERE Fieldname = 'SupplierRefId' AND CompletedValue Is not null AND CompletedValue <> '' AND CompletedValue NOT LIKE '{creditorPrefixSql}%' AND [CompletedValue] NOT LIKE '{debitorPrefixSql}%' AND ClientId = {client.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);
                    // This statement has no Fieldname filter, so the AddressNumber of every
                    // recognition result row for the client is prefixed.
                    sqlScriptRunner.RunScriptFile($@"UPDATE [RecognitionResults] SET AddressNumber = '{creditorPrefixSql}' + AddressNumber WHERE AddressNumber Is not null AND AddressNumber <> '' AND AddressNumber NOT LIKE '{creditorPrefixSql}%' AND [AddressNumber] NOT LIKE '{debitorPrefixSql}%' AND ClientId = {client.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);

                    // Boards
                    sqlScriptRunner.RunScriptFile($@"UPDATE [TrainingMonitorStatistics] SET Number = '{creditorPrefixSql}' + Number WHERE Number NOT LIKE '{creditorPrefixSql}%' AND [Number] NOT LIKE '{debitorPrefixSql}%' AND ClientId = {client.Id} AND SupplierId IS NOT NULL", throwIfScriptFileNotFound: false, runInTransaction: false);
                    // The history table gets the same rule as the current statistics, so current
                    // and historical board numbers stay comparable.
                    sqlScriptRunner.RunScriptFile($@"UPDATE [TrainingMonitorStatistics_History] SET Number = '{creditorPrefixSql}' + Number WHERE Number NOT LIKE '{creditorPrefixSql}%' AND [Number] NOT LIKE '{debitorPrefixSql}%' AND ClientId = {client.Id}  AND SupplierId IS NOT NULL", throwIfScriptFileNotFound: false, runInTransaction: false);

                    // Updaten anderer Tabellen, die [Kreditorennummer] enthalten:
                    sqlScriptRunner.RunScriptFile($@"UPDATE Documents SET SenderNumber = '{creditorPrefixSql}' + SenderNumber WHERE SenderNumber IS NOT NULL AND SenderNumber <> '' AND (SenderNumber NOT LIKE '{creditorPrefixSql}%' AND SenderNumber NOT LIKE '{debitorPrefixSql}%') AND ClientId = {client.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);
                    // FileCountHistory rows are matched by ClientId, like Documents.
                    sqlScriptRunner.RunScriptFile($@"UPDATE FileCountHistory SET ExternalNumber = '{creditorPrefixSql}' + ExternalNumber WHERE ExternalNumber IS NOT NULL AND ExternalNumber <> '' AND (ExternalNumber NOT LIKE '{creditorPrefixSql}%' AND ExternalNumber NOT LIKE '{debitorPrefixSql}%') AND ClientId = {client.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);
                    // DuplicateRecords is matched on the client's external number instead of an
                    // id. Rows with a NULL ClientNumber are prefixed by the first client
                    // processed, and later clients then find them already prefixed.
                    sqlScriptRunner.RunScriptFile($@"UPDATE DuplicateRecords SET Kreditor  = '{creditorPrefixSql}' + Kreditor  WHERE Kreditor  IS NOT NULL AND Kreditor  <> '' AND (Kreditor  NOT LIKE '{creditorPrefixSql}%' AND Kreditor  NOT LIKE '{debitorPrefixSql}%') AND ([ClientNumber] = '{EscapeSqlLiteral(client.ExternalNumber)}' OR [ClientNumber] IS NULL)", throwIfScriptFileNotFound: false, runInTransaction: false);
                    

                    // Updaten von ValueListen mit Supplier/Absender pro Client
                    // AbsenderNummer steht in "SupplierPostingAccount"
                    UpdateSender(fieldService, "SupplierPostingAccount", valueListService, creditorPrefix, client.Id);
                    // The remaining value list fields are rewritten the same way, each only for
                    // rows of this client.
                    UpdateSender(fieldService, "SupplierWorkflowStepUsers", valueListService, creditorPrefix, client.Id);
                    UpdateSender(fieldService, "OrderNo", valueListService, creditorPrefix, client.Id);
                    UpdateSender(fieldService, "DeliveryNoteNumber", valueListService, creditorPrefix, client.Id);
                }

                // These fields are looked up once per profile, and only their ids are used to find
                // conditions and mappings below.
                Field supplierRefIdFieldInstance = fieldService.GetFieldByInternalName("SupplierRefId");
                Field clientField = fieldService.GetFieldByInternalName("ExternalClientNumber");

                // LookupRules updaten
                var lookupTables = lookupTableService.GetLookupTables();
                foreach (LookupTable lookupTable in lookupTables)
                {
                    // Rules are loaded once per table and reused for every client. A change made
                    // for one client therefore remains on the in-memory rule when the next client
                    // is processed.
                    var lookupRulesForLookupTable = lookupRuleService.GetLookupRulesForLookupTable(lookupTable);
                    foreach (Client client in clientsForProfile)
                    {
                        string creditorPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.CREDITOR_PREFIX, "", client.ExternalNumber);
                        string debitorPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.DEBITOR_PREFIX, "", client.ExternalNumber);

                        if (string.IsNullOrWhiteSpace(debitorPrefix) || string.IsNullOrWhiteSpace(creditorPrefix)) continue;
                 
                        // A rule is skipped when it has a client condition naming another client.
                        // Rules without any client condition pass for every client; the first
                        // client prefixes them, and a later client with the same prefix finds them
                        // already prefixed.
                        foreach (LookupRule lookupRuleItem in lookupRulesForLookupTable)
                        {
                            // Nur Regeln für den spezifischen Mandanten updaten
                            if (lookupRuleItem.RuleConditions.Any(condition => condition.FieldId == clientField.Id && condition.CheckValue != client.ExternalNumber)) continue;

                            bool changed = false;

                            // Condition
                            var supplierRefIdRuleConditions = lookupRuleItem.RuleConditions.Where(condition => condition.FieldId == supplierRefIdFieldInstance.Id);
                            foreach (var supplierRefIdRuleConditionItem in supplierRefIdRuleConditions)
                            {
                                // Only the creditor prefix is tested here. For example, with
                                // prefix K, "4711" becomes "K4711", while "K4711" and blank values
                                // stay unchanged.
                                if (!string.IsNullOrWhiteSpace(supplierRefIdRuleConditionItem.CheckValue) && !supplierRefIdRuleConditionItem.CheckValue.StartsWith(creditorPrefix))
                                {
                                    supplierRefIdRuleConditionItem.CheckValue = $@"{creditorPrefix}{supplierRefIdRuleConditionItem.CheckValue}";
                                    changed = true;
                                }
                            }

                            // OutputMapping
                            foreach (var outputMappingGroup in lookupRuleItem.OutputMappingGroups)
                            {
                                // Output mappings in every group are checked, not only the first
                                // group.
                                var supplierRefIdOutputMappings = outputMappingGroup.OutputMappings.Where(outputMapping => outputMapping.FieldId == supplierRefIdFieldInstance.Id);
                                foreach (var supplierRefIdOutputMappingItem in supplierRefIdOutputMappings)
                                {
                                    if (!string.IsNullOrWhiteSpace(supplierRefIdOutputMappingItem.OutputValue) && !supplierRefIdOutputMappingItem.OutputValue.StartsWith(creditorPrefix))
                                    {
                                        supplierRefIdOutputMappingItem.OutputValue = $@"{creditorPrefix}{supplierRefIdOutputMappingItem.OutputValue}";
                                        changed = true;
                                    }
                                }
                            }

                            // Update, wenn rule geändert wurde
                            if (changed)
                            {
                                // Only rules with at least one changed value are saved, so
                                // untouched rules cause no write.
                                lookupRuleService.UpdateRule(lookupRuleItem);
                            }
                        }
                    }
                }

                // CustomSettings updaten
                var customSettingService = serviceFactory.Get<ICIService>();
                // Custom settings are loaded once per profile and edited in memory across clients,
                // like the lookup rules above.
                List<CustomSetting> customSettings = customSettingService.GetAllCustomSettings();
                foreach (Client client in clientsForProfile)
                {
                    string creditorPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.CREDITOR_PREFIX, "", client.ExternalNumber);
                    string debitorPrefix = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.DEBITOR_PREFIX, "", client.ExternalNumber);

                    if (string.IsNullOrWhiteSpace(debitorPrefix) || string.IsNullOrWhiteSpace(creditorPrefix)) continue;
                   
                    // Conditions store the field id as text in Settings. A setting is skipped when
                    // its client condition names another client.
                    foreach (CustomSetting customSetting in customSettings)
                    {
                        // Nur für den jeweiligen Client ändern
                        if (customSetting.Conditions.Any(condition => condition.Settings == $"{clientField.Id}" && condition.CheckValue != client.ExternalNumber)) continue;

                        bool changed = false;
                        foreach (var customSettingCondition in customSetting.Conditions)
                        {
                            // Matching is by the text form of the id, e.g. field id 12 matches
                            // Settings "12".
                            if(customSettingCondition.Settings == $"{supplierRefIdFieldInstance.Id}")
                            {
                                if (!string.IsNullOrWhiteSpace(customSettingCondition.CheckValue) && !customSettingCondition.CheckValue.StartsWith(creditorPrefix))
                                {
                                    customSettingCondition.CheckValue = $@"{creditorPrefix}{customSettingCondition.CheckValue}";
                                    changed = true;
                                }
                            }
                        }

                        if (changed)
                        {
                            customSettingService.UpdateCustomSetting(customSetting);
                        }
                    }

                    string creditorPrefixSql = EscapeSqlLiteral(creditorPrefix);
                    // The statement after the loop overwrites CustomerSupplierNumber for every
                    // supplier that appears in AddressMappings. This prefix therefore remains only
                    // on suppliers without a mapping.
                    sqlScriptRunner.RunScriptFile($@"UPDATE [Suppliers] SET [CustomerSupplierNumber] = '{creditorPrefixSql}' + [CustomerSupplierNumber] WHERE [CustomerSupplierNumber] NOT LIKE '{creditorPrefixSql}%' AND [ClientId] = {client.Id}", throwIfScriptFileNotFound: false, runInTransaction: false);
                }
            }

            // Updaten der CustomerSupplierNumber in Suppliers sowie des Namens
            // Fraglich, den Namen zu updaten, da es auch im Kreditoren Modus ein configMapping der Profilart "Receiver"
            // geben kann.
            sqlScriptRunner.RunScriptFile($@"UPDATE [Suppliers] SET CustomerSupplierNumber = (SELECT TOP 1 [ExternalNumber] FROM [AddressMappings] WHERE SupplierId = [Suppliers].Id) WHERE Id IN (SELECT SupplierId FROM AddressMappings)", throwIfScriptFileNotFound: false, runInTransaction: false);
            // With several mappings per supplier, TOP 1 without ordering takes one of them, so the
            // name comes from a single mapped address.
            sqlScriptRunner.RunScriptFile($@"UPDATE [Suppliers] SET Name = (SELECT TOP 1 a.[Name] FROM [AddressMappings] m INNER JOIN Addresses a ON m.AddressId = a.Id  WHERE SupplierId = [Suppliers].Id) WHERE Id IN (SELECT SupplierId FROM AddressMappings)", throwIfScriptFileNotFound: false, runInTransaction: false);

            // Fertig
        }

        /// <summary>
        /// Adds default prefixes K, D and M to profiles missing those keys. A null or empty list
        /// makes it load the active profiles itself, so it can also be called without Run.
        /// </summary>
        public static void SetCreditorDebitorPrefix(IProfileService profileService, List<Profile> allActiveProfiles = null)
        {
            if (allActiveProfiles == null || !allActiveProfiles.Any())
            {
                allActiveProfiles = profileService.GetAllActiveProfiles();
            }

            foreach (var profile in allActiveProfiles)
            {
                // The name is upper-cased before it is compared with the two skipped profile
                // constants.
                string upperProfileName = profile.Name.ToUpper();

                // Bestimmte Profile auslassen
                if (upperProfileName == ProfileNameConstants.DRASANOR) continue;
                // These two profiles get no defaults here. In Run, their clients are processed
                // only if both prefixes are already configured.
                if (upperProfileName == ProfileNameConstants.ZAHLUNGSAVIS) continue;

                bool changed = false;

                // Prüfen ob Key ProfileCustomSettingConstants.CREDITOR_PREFIX in Profil vorhanden
                // Falls nicht = Wert einfüllen auf Standardfall (K/D/M)
                if (!profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.CREDITOR_PREFIX))
                {
                    // Only a missing key is filled in. A key that exists with an empty value stays
                    // empty, and Run then skips that profile's clients.
                    profile.CustomSettings[ProfileCustomSettingConstants.CREDITOR_PREFIX] = "K";
                    changed = true;
                }

                // Prüfen ob Key ProfileCustomSettingConstants.DEBITOR_PREFIX in Profil vorhanden
                // Falls nicht = Wert einfüllen auf Standardfall (K/D/M)
                if (!profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.DEBITOR_PREFIX))
                {
                    profile.CustomSettings[ProfileCustomSettingConstants.DEBITOR_PREFIX] = "D";
                    changed = true;
                }

                // Prüfen ob Key ProfileCustomSettingConstants.CLIENT_PREFIX in Profil vorhanden
                // Falls nicht = Wert einfüllen auf Standardfall (K/D/M)
                if (!profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.CLIENT_PREFIX))
                {
                    profile.CustomSettings[ProfileCustomSettingConstants.CLIENT_PREFIX] = "M";
                    changed = true;
                }

                // The profile is saved only when at least one key was added, so a rerun writes
                // nothing.
                if (changed) profileService.Update(profile);
            }
        }

        /// <summary>
        /// Doubles each single quote for use inside a quoted SQL literal; null gives null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Prefixes the supplier column of every value list attached to the named field, for the
        /// given client's rows only.
        /// </summary>
        private static void UpdateSender(IFieldService fieldService, string internalName, IValueListService valueListService, string kreditorenPrefix, int clientId)
        {
            Field field = fieldService.GetFieldByInternalName(internalName);
            // An unknown field name or a field without value lists leaves nothing to update.
            if (field == null || !field.ValueLists.Any()) return;

            foreach (var valueListItem in field.ValueLists)
            {
                // Entries that are not ValueList instances are skipped.
                var valueList = valueListItem as ValueList;
                if (valueList == null) continue;

                // The first column named Absender, Supplier or Kreditorennummer is used; a list
                // without any of these columns is left unchanged.
                var supplierColumn = valueList.Columns.FirstOrDefault(x => x.ColumnName == "Absender" || x.ColumnName == "Supplier" || x.ColumnName == "Kreditorennummer");
                if (supplierColumn == null) continue;

                int supplierColIndex = supplierColumn.ColIndex;
                // Rows come from a second service resolved from the kernel and are loaded without
                // grouping.
                var valueListService2 = Ninject.ResolutionExtensions.Get<IValueListServiceTemp>(valreza.AF.Common.IoC_Kernel.Kernel.Instance);
                var valueListRows = valueListService2.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.NoGroup);

                // Rows of other clients are skipped, so each call changes only the given client's
                // rows.
                foreach (var valueListRow in valueListRows)
                {
                    // Nur Mandanten updaten
                    if (valueListRow.ClientId != clientId) continue;

                    // A null cell becomes an empty string and is skipped by the check below.
                    string supplierValue = valueListRow.Values[supplierColIndex]?.ToString() ?? "";
                    if (string.IsNullOrWhiteSpace(supplierValue)) continue;

                    // Only the creditor prefix is tested, e.g. with K, "4711" becomes "K4711" and
                    // "K4711" is left as it is.
                    if (!supplierValue.StartsWith(kreditorenPrefix))
                    {
                        supplierValue = $"{kreditorenPrefix}{supplierValue}";
                       
                        valueListRow.Values[supplierColIndex] = supplierValue;
                        // Marking the row Updated and adding it to RowsForDb is what lets the
                        // Update call below write it.
                        valueListRow.State = ValueListElementDataState.Updated;
                        valueList.RowsForDb.Add(valueListRow);
                    }
                }

                // Update is called for every list that has a supplier column, even if none of its
                // rows changed.
                valueListService.Update(valueList);
            }
        }
    }
}
