/*
 * Finds the organizational units that may match a document for a given recognition target, then
 * narrows them to the address-type prefixes that are allowed. GetPossibleOrganisationalUnits first
 * asks the matcher service for exact matches. When the profile allows fuzzy matching, it swaps
 * those for fuzzy matches if nothing exact was found or, for receivers, if an exact hit is on a
 * per-level ignore list. The surviving results are then filtered by the first character of their
 * level-3 key against the list built by GetReceiverPrefixesToSelect. Timing, an optional CSV
 * export and the final list go to the log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public partial class OrganizationvalreZaRecognitionService : IOrganizationvalreZaRecognitionService
    {
        /// <summary>
        /// Returns either exact or fuzzy candidates, never a mix of both, filtered by prefix.
        /// validClassificationItemList feeds the exact pass and the CSV export, while regions feed
        /// only the fuzzy pass.
        /// </summary>
        private OrganizationvalreZaMatchResultList GetPossibleOrganisationalUnits(ClassificationItemList validClassificationItemList,
            FieldRecognitionConfigurationList fieldRecognitionConfigurations,
            OrganizationvalreZaRecognitionTarget recognitionTarget,
            List<OrganizationvalreZaAddressType> recognitionAddressTypes,
            List<RecognitionResult> regions
        )
        {
            // Times the exact pass, the optional fuzzy pass and the prefix filter together; the
            // elapsed time is logged at debug level as phase 3.
            var watch = Stopwatch.StartNew();

            var matchResults = _companyOrganizationvalreZaMatcherService.GetExactMatchResults(
                validClassificationItemList,
                fieldRecognitionConfigurations,
                recognitionTarget,
                _container.ClientId
            );

            // The setting defaults to true, so a profile without it still gets the fuzzy fallback.
            var addressRecognition_FuzzyMatchingEnabled = _container.Profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.Recognition_AddressRecognition_FuzzyMatchingEnabled,
                true);

            if (addressRecognition_FuzzyMatchingEnabled)
            {
                // With no exact results the fuzzy pass runs for every target. With exact results
                // it runs only if the receiver check below finds a listed unit; for other targets
                // the flag stays false and the exact results are kept.
                var foundUnitIsInList = matchResults.Count == 0;

                if (matchResults.Count >= 1 && recognitionTarget == OrganizationvalreZaRecognitionTarget.Receiver)
                {
                    foreach (var oldResult in matchResults)
                    {
                        var unitsToIgnoreSetting = Array.Empty<string>();
                        var unitsToIgnoreIfNotUniqueSetting = Array.Empty<string>();

                        // Levels 2 to 7 each have their own pair of ignore lists. Any other level
                        // leaves both arrays empty, so a result at that level never triggers the
                        // fallback.
                        switch (oldResult.OrganizationvalreZa)
                        {
                            case 2:
                                unitsToIgnoreSetting = _container.Profile.GetCustomSettingValues(
                                    ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level2Units_ToIgnore,
                                    Array.Empty<string>());
                                unitsToIgnoreIfNotUniqueSetting =
                                    _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level2Units_ToIgnoreIfNotUnique,
                                        Array.Empty<string>());
                                break;
                            case 3:
                                unitsToIgnoreSetting = _container.Profile.GetCustomSettingValues(
                                    ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level3Units_ToIgnore,
                                    Array.Empty<string>());
                                unitsToIgnoreIfNotUniqueSetting =
                                    _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level3Units_ToIgnoreIfNotUnique,
                                        Array.Empty<string>());
                                break;
                            case 4:
                                unitsToIgnoreSetting = _container.Profile.GetCustomSettingValues(
                                    ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level4Units_ToIgnore,
                                    Array.Empty<string>());
                                unitsToIgnoreIfNotUniqueSetting =
                                    _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level4Units_ToIgnoreIfNotUnique,
                                        Array.Empty<string>());
                                break;
                            case 5:
                                unitsToIgnoreSetting = _container.Profile.GetCustomSettingValues(
                                    ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level5Units_ToIgnore,
                                    Array.Empty<string>());
                                unitsToIgnoreIfNotUniqueSetting =
                                    _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level5Units_ToIgnoreIfNotUnique,
                                        Array.Empty<string>());
                                break;
                            case 6:
                                unitsToIgnoreSetting = _container.Profile.GetCustomSettingValues(
                                    ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level6Units_ToIgnore,
                                    Array.Empty<string>());
                                unitsToIgnoreIfNotUniqueSetting =
                                    _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level6Units_ToIgnoreIfNotUnique,
                                        Array.Empty<string>());
                                break;
                            case 7:
                                unitsToIgnoreSetting = _container.Profile.GetCustomSettingValues(
                                    ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level7Units_ToIgnore,
                                    Array.Empty<string>());
                                unitsToIgnoreIfNotUniqueSetting =
                                    _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants
                                        .Recognition_ReceiverRecognition_Level7Units_ToIgnoreIfNotUnique,
                                        Array.Empty<string>());
                                break;
                        }

                        // Both lists are compared against OrganizationalUnitKey. Example: with
                        // exact results at levels 4 and 2, the level-4 result is checked against
                        // the Level4 lists first, and a hit there stops the loop before the
                        // level-2 result is looked at.
                        var ignoreUnit = unitsToIgnoreSetting.Contains(oldResult.OrganizationalUnitKey);
                        var ignoreIfNotUnique = matchResults.Count > 1 &&
                            unitsToIgnoreIfNotUniqueSetting.Contains(oldResult.OrganizationalUnitKey);
                        // One hit on either list is enough to fall back to fuzzy matching. The
                        // if-not-unique list counts only when the exact pass found more than one result.
                        foundUnitIsInList = ignoreUnit || ignoreIfNotUnique;

                        // The break keeps the flag true; without it, a later result with no hit
                        // would overwrite it back to false and the fallback would be skipped.
                        if (foundUnitIsInList)
                            break;
                    }
                }

                if (foundUnitIsInList)
                {
                    WriteLog($"{_messagePrefix}: Führe unscharfen Abgleich aus.", nameof(Log.Info));
                    // The fuzzy results replace the exact ones completely instead of being merged
                    // with them.
                    matchResults = _companyOrganizationvalreZaMatcherService.GetFuzzyMatchResults(
                        regions,
                        fieldRecognitionConfigurations,
                        recognitionTarget,
                        _container.ClientId,
                        _container.Profile
                    );
                }
            }

            // For receivers the list depends on the SupplierRefId result already on the document,
            // so it is built on each call.
            var receiverPrefixesToSelect = GetReceiverPrefixesToSelect(
                _container.RecognitionDocument,
                recognitionTarget,
                recognitionAddressTypes
            );

            var resultList = new OrganizationvalreZaMatchResultList();

            foreach (var matchResult in matchResults)
            {
                // A result is kept when the first character of its level-3 key is an allowed
                // prefix or is not a valid address-type prefix at all. If no first character can
                // be read, the result is dropped. Example: if the allowed list holds only the
                // creditor prefix, a key starting with the debitor prefix is removed, while a key
                // starting with a character that is no valid prefix stays.
                if (matchResult.OrganizationalUnit3Key.TryGetFirstCharAsString(out var prefix) &&
                    (receiverPrefixesToSelect.Contains(prefix) ||
                     !OrganizationvalreZaAddressType.IsValidPrefix(prefix)))
                {
                    resultList.Add(matchResult);
                }
            }

            watch.Stop();

            WriteLog(
                "Benötigete Zeit: {0} in {1}ms",
                new[] {_messagePrefix + " suchen (Phase 3)", watch.ElapsedMilliseconds.ToString()},
                nameof(Log.Debug)
            );

            // The CSV export, tagged P3.0, happens only when analysis output is switched on and
            // the document's mode maps to the station named Erkennung.
            if (_writeAnalyseDataToExportPath &&
                LogServiceStationNames.GetStationNameByManagerMode(
                    _container.RecognitionDocument.Mode).Equals(
                    "Erkennung"))
            {
                MatchOeResultListToCsv.Export(
                    resultList,
                    _container.RecognitionDocument.GetBarcode(),
                    _container.Profile.GetExportPath(),
                    validClassificationItemList,
                    "P3.0"
                );
            }

            // Logs at info level the filtered list that is returned, not the unfiltered match
            // results.
            var message = $"{_messagePrefix}, die als mögliche Treffer ermittelt wurden:";
            LogResults(message, resultList, nameof(Log.Info));
            return resultList;
        }

        /// <summary>
        /// Builds the list of address-type prefixes a matched unit may carry. Explicit address
        /// types win; otherwise the list depends on the target and, for receivers, on the
        /// SupplierRefId result. An empty return means that only units whose prefix is not a valid
        /// address-type prefix pass the filter in GetPossibleOrganisationalUnits.
        /// </summary>
        public static List<string> GetReceiverPrefixesToSelect(
            RecognitionDocument recognitionDocument,
            OrganizationvalreZaRecognitionTarget recognitionTarget,
            List<OrganizationvalreZaAddressType> organizationvalreZaAddressTypes
        )
        {
            var prefixToSelect = new List<string>();

            // The null-conditional check treats a null list like an empty one. The prefixes are
            // copied in order, and duplicates are not removed.
            if (organizationvalreZaAddressTypes?.Count > 0)
            {
                organizationvalreZaAddressTypes.ForEach(x => prefixToSelect.Add(x.Prefix));

                return prefixToSelect;
            }

            // For receivers, a recognized SupplierRefId of creditor, debitor or form kind removes
            // all prefixes of those kinds from the receiver prefixes. A SupplierRefId of client
            // kind removes only the client prefixes.
            if (recognitionTarget == OrganizationvalreZaRecognitionTarget.Receiver)
            {
                var resultSupplierRefId =
                    recognitionDocument.GetFinalResultByInternalNameOrFieldName("SupplierRefId");

                // Only a missing or blank SupplierRefId yields all receiver prefixes. Text that is
                // neither creditor, debitor, form nor client leaves the list empty.
                if (resultSupplierRefId != null && !string.IsNullOrWhiteSpace(resultSupplierRefId.Text))
                {
                    if (OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(resultSupplierRefId.Text))
                        prefixToSelect = OrganizationvalreZaAddressType.ReceiverPrefixes
                            .Where(s => !OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(s)).ToList();
                    else if (OrganizationvalreZaAddressType.IsClient(resultSupplierRefId.Text))
                        prefixToSelect = OrganizationvalreZaAddressType.ReceiverPrefixes
                            .Where(s => !OrganizationvalreZaAddressType.IsClient(s)).ToList();
                }
                else
                    prefixToSelect.AddRange(OrganizationvalreZaAddressType.ReceiverPrefixes);
            }
            else if (recognitionTarget == OrganizationvalreZaRecognitionTarget.CompanyAddress ||
                     recognitionTarget == OrganizationvalreZaRecognitionTarget.AccountingEntryAddress ||
                     recognitionTarget == OrganizationvalreZaRecognitionTarget.Repertory)
            {
                // Company, accounting-entry and repertory targets accept the creditor, form,
                // debitor and client prefixes, whatever the document holds.
                prefixToSelect.AddRange(new string[]
                {
                    OrganizationvalreZaAddressType.Creditor,
                    OrganizationvalreZaAddressType.Formular,
                    OrganizationvalreZaAddressType.Debitor,
                    OrganizationvalreZaAddressType.Client
                });
            }

            // Any other target reaches this point with an empty list.
            return prefixToSelect;
        }
    }
}
