/*
 * Drops receiver match results whose organizational unit key, at levels 2 to 7, is listed in a
 * profile custom setting, but only while other results remain. The parameterless-level method
 * copies the incoming list and passes it through the per-level method for each level in ascending
 * order, so each level sees what the previous level kept. Each level reads its key list from
 * _container.Profile. It never removes the last remaining candidates. Every pass returns a new
 * list, so the caller's list is left unchanged. Removals are logged at Debug, and the surviving
 * results are written via LogResults.
 */
using valreza.AF.Data;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using GdPicture14;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    #region Custom Eingangspost Filter

    public partial class OrganizationvalreZaRecognitionService : valreza.Learning.Core.IServices.OrganizationLevel.IOrganizationvalreZaRecognitionService
    {
        /// <summary>
        /// Custom: Filter results by setting on profile
        /// </summary>
        private OrganizationvalreZaMatchResultList FilterResultsByCustomSettingIgnoreIfNotUnique(OrganizationvalreZaMatchResultList matchResultList, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            // Any target other than Receiver skips filtering entirely and gets back the very same
            // list instance, not a copy.
            if (recognitionTarget != OrganizationvalreZaRecognitionTarget.Receiver)
            {
                return matchResultList;
            }

            var tempList = new OrganizationvalreZaMatchResultList();

            // Null or empty input yields a fresh empty list rather than null.
            if (matchResultList == null || matchResultList.Count == 0)
            {
                return tempList;
            }

            // Copying first means the filtering below works on its own list and never alters
            // matchResultList.
            tempList.AddRange(matchResultList);

            // Level 1 is never filtered. Since a level can never remove every result, a non-empty
            // list stays non-empty through all six passes.
            for (int level = 2; level <= 7; level++)
            {
                tempList = FilterResultsByCustomSettingIgnoreIfNotUnique(level, tempList, recognitionTarget);
            }

            return tempList;
        }

        /// <summary>
        /// Custom: Filter results by setting on profile
        /// </summary>
        /// <remarks>
        /// Custom CustomSettings in DB/Profil, Kategorie: Recognition
        /// </remarks>
        private OrganizationvalreZaMatchResultList FilterResultsByCustomSettingIgnoreIfNotUnique(int currentLevel, OrganizationvalreZaMatchResultList resultsByMaxUnitOccurrence, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            // The custom list type is used here as its List<OrganizationvalreZaMatchResult> base,
            // and Where/ToList below builds new lists instead of removing in place.
            List<OrganizationvalreZaMatchResult> tempResults = resultsByMaxUnitOccurrence;

            // An empty list skips the switch and falls through to an empty copy. A level outside 2
            // to 7 also matches no case and returns the results unchanged.
            if (tempResults.Any())
            {
                switch (currentLevel)
                {
                    case 2:
                        // When no result carries a key at this level, there is nothing to compare,
                        // so the setting is not even read.
                        if (tempResults.All(r => OrganizationvalreZaMatchResult.IsEmptyUnitKey(r.OrganizationalUnit2Key)))
                            break;

                        var organizationalUnitKeysLevel2 = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level2Units_ToIgnoreIfNotUnique);

                        foreach (string unitKey in organizationalUnitKeysLevel2)
                        {
                            // Blank entries in the setting are ignored rather than matching
                            // results with empty keys.
                            if (string.IsNullOrWhiteSpace(unitKey))
                                continue;

                            // If every remaining result has this key, removing it would leave
                            // nothing, so the loop stops here and later configured keys at this
                            // level are not applied. Example: results keyed [A, B], setting [C, A,
                            // B]: C removes nothing, A is removed, leaving [B], then B matches all
                            // and the loop ends with [B].
                            if (tempResults.All(r => r.OrganizationalUnit2Key == unitKey))
                                break;

                            // Keys are compared with ordinal, case-sensitive string equality.
                            tempResults = tempResults.Where(r => r.OrganizationalUnit2Key != unitKey).ToList();
                        }
                        break;

                    case 3:
                        if (tempResults.All(r => OrganizationvalreZaMatchResult.IsEmptyUnitKey(r.OrganizationalUnit3Key)))
                            break;

                        var organizationalUnitKeysLevel3 = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level3Units_ToIgnoreIfNotUnique);

                        foreach (string unitKey in organizationalUnitKeysLevel3)
                        {
                            if (string.IsNullOrWhiteSpace(unitKey))
                                continue;

                            if (tempResults.All(r => r.OrganizationalUnit3Key == unitKey))
                                break;

                            // Unlike the other levels, level 3 only rebuilds the list and writes a
                            // Debug line when at least one result actually carries the key.
                            if (tempResults.Any(r => r.OrganizationalUnit3Key == unitKey))
                            {
                                WriteLog("Remove " + unitKey + " by Recognition_ReceiverRecognition_Level3Units_ToIgnoreIfNotUnique", "Debug");
                                tempResults = tempResults.Where(r => r.OrganizationalUnit3Key != unitKey).ToList();
                            }
                        }
                        break;

                    case 4:
                        if (tempResults.All(r => OrganizationvalreZaMatchResult.IsEmptyUnitKey(r.OrganizationalUnit4Key)))
                            break;

                        var organizationalUnitKeysLevel4 = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level4Units_ToIgnoreIfNotUnique);

                        foreach (string unitKey in organizationalUnitKeysLevel4)
                        {
                            if (string.IsNullOrWhiteSpace(unitKey))
                                continue;

                            if (tempResults.All(r => r.OrganizationalUnit4Key == unitKey))
                                break;

                            // Same rule as level 2: the key is removed unless it is the only key
                            // left among the results.
                            tempResults = tempResults.Where(r => r.OrganizationalUnit4Key != unitKey).ToList();
                        }
                        break;

                    case 5:
                        if (tempResults.All(r => OrganizationvalreZaMatchResult.IsEmptyUnitKey(r.OrganizationalUnit5Key)))
                            break;

                        var organizationalUnitKeysLevel5 = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level5Units_ToIgnoreIfNotUnique);

                        foreach (string unitKey in organizationalUnitKeysLevel5)
                        {
                            if (string.IsNullOrWhiteSpace(unitKey))
                                continue;

                            if (tempResults.All(r => r.OrganizationalUnit5Key == unitKey))
                                break;

                            tempResults = tempResults.Where(r => r.OrganizationalUnit5Key != unitKey).ToList();
                        }                        
                        break;

                    case 6:
                        if (tempResults.All(r => OrganizationvalreZaMatchResult.IsEmptyUnitKey(r.OrganizationalUnit6Key)))
                            break;

                        var organizationalUnitKeysLevel6 = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level6Units_ToIgnoreIfNotUnique);

                        foreach (string unitKey in organizationalUnitKeysLevel6)
                        {
                            if (string.IsNullOrWhiteSpace(unitKey))
                                continue;

                            if (tempResults.All(r => r.OrganizationalUnit6Key == unitKey))
                                break;

                            tempResults = tempResults.Where(r => r.OrganizationalUnit6Key != unitKey).ToList();
                        }

                        break;

                    case 7:
                        if (tempResults.All(r => OrganizationvalreZaMatchResult.IsEmptyUnitKey(r.OrganizationalUnit7Key)))
                            break;

                        var organizationalUnitKeysLevel7 = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level7Units_ToIgnoreIfNotUnique);

                        foreach (string unitKey in organizationalUnitKeysLevel7)
                        {
                            if (string.IsNullOrWhiteSpace(unitKey))
                                continue;

                            if (tempResults.All(r => r.OrganizationalUnit7Key == unitKey))
                                break;

                            tempResults = tempResults.Where(r => r.OrganizationalUnit7Key != unitKey).ToList();
                        }
                        break;
                }
            }

            // The survivors are wrapped in a new OrganizationvalreZaMatchResultList so the caller
            // gets the custom list type back.
            OrganizationvalreZaMatchResultList res = new OrganizationvalreZaMatchResultList();
            res.AddRange(tempResults);

            // Logging happens only when this level actually removed something. Comparing counts
            // works because filtering only ever removes entries.
            if (res.Count < resultsByMaxUnitOccurrence.Count)
            {
                bool recognitionReceiver = recognitionTarget == OrganizationvalreZaRecognitionTarget.Receiver;
                // The German labels are used in log text only. "Empfänger" is for the receiver,
                // "Absender" for the sender.
                string target = recognitionReceiver ? "Empfänger" : "Absender";
                string setting = recognitionReceiver ? "Recognition_ReceiverRecognition_Level" : "Recognition_SenderRecognition_Level";

                // The name is rebuilt from the level for logging. For example, receiver level 4
                // gives "Recognition_ReceiverRecognition_Level4Units_ToIgnoreIfNotUnique". It
                // matches the ProfileCustomSettingConstants key only by this naming pattern.
                var customSettingName = $"{setting}{currentLevel}Units_ToIgnoreIfNotUnique";

                // The count is the difference between the input and output sizes. For example, 5
                // results in and 3 out logs "Removed 2".
                WriteLog($"Removed {resultsByMaxUnitOccurrence.Count - res.Count} {target} Organisationseinheiten, nach Filterung via CustomSetting '{customSettingName}':", "Debug");

                var logging = $"{target} Organisationseinheiten, nach Filterung via CustomSetting '{customSettingName}':";
                // The full list of remaining results is logged at Info level after the Debug
                // summary.
                LogResults(logging, res, "Info");
            }

            // The caller feeds this result into the next level, so the order of levels matters
            // when keys overlap across levels.
            return res;
        }

    }
    #endregion

}
