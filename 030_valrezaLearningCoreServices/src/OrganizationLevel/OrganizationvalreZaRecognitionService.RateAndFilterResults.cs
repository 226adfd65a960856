/*
 * Narrows a list of organizational-unit match candidates for a recognition target down to the
 * recognized result or results, logging timings and issues along the way. RateAndFilterResults
 * runs the candidates through a fixed series of filters. Each filter after the first runs only
 * while more than one candidate remains. It then either accepts a single survivor or walks the
 * levels from MinOeDepth to MaxOeDepth, picking units that are unique at each level.
 * FilterResultsByFinalResults narrows the walk to candidates beneath units already chosen, and a
 * last pass may build a synthetic result from the majority unit key of each level. Profile
 * settings read through _container.Profile steer the top-down rule and the score tolerance of
 * FilterResultsByColumnMatchRating.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public partial class OrganizationvalreZaRecognitionService : IOrganizationvalreZaRecognitionService
    {
        #region Public Methods

        #region RateAndFilterResults


        /// <summary>
        /// Returns an empty list when no candidate survives, the lone survivor when exactly one
        /// passes the top-down check, and otherwise whatever the level walk and the final majority
        /// pass produce, so the returned list can hold several entries.
        /// </summary>
        private OrganizationvalreZaMatchResultList RateAndFilterResults(OrganizationvalreZaMatchResultList matchResultList,
            FieldRecognitionConfigurationList fieldRecognitionConfigurations,
            OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            // Every return path hands back this list, so callers get an empty list rather than
            // null when nothing is recognized.
            var finalResults = new OrganizationvalreZaMatchResultList();

            // The same set goes to LogIssueNotUnique and LogIssueMissing, so both issue-logging
            // calls in one run share the strings collected so far.
            var triggeredIssues = new HashSet<string>();

            var stopWatch = Stopwatch.StartNew();
            /////////////////
            /// Phase 1
            /////////////////
            // Alle Treffer, bei denen "Nicht erkennen, wenn nicht eindeutig" gesetzt ist, aber es andere Treffer gibt
            matchResultList = FilterResultsByCustomSettingIgnore(matchResultList, recognitionTarget);

            /////////////////
            /// Phase 2
            /////////////////
            // Filtere Treffer nach Spaltentreffer
            if (matchResultList.Count > 1)
            {
                // Phase 2 and the filters after it run only while more than one candidate is left,
                // since a lone candidate needs no comparison.
                matchResultList = FilterResultsByColumnMatchRating(matchResultList);
            }

            /////////////////
            /// Phase 3
            /////////////////
            // Gehe alle Treffer durch, die "Nicht erkennen, wenn nicht eindeutig" gesetzt haben und lösche diese, wenn sie nicht eindeutig sind
            // Das bezieht auch die 0-Werte beim Bruttolohn-Steuerzeitraum anhand von Feld55 mit ein. D.h. wenn der Bruttolohn-Steuerzeitraum
            // aufgrund verschiedener OEs nicht eindeutig und es im Dokument kein 0-Wert gibt, wird er auch nicht erkannt.


            if (matchResultList.Count > 1)
            {
                matchResultList = FilterResultsByCustomSettingIgnoreIfNotUnique(matchResultList, recognitionTarget);
            }
            /////////////////
            /// Phase 4
            /////////////////

            // Alle Treffer übrig? Treffer vergleichen und einen oder keinen Treffer finden
            if (matchResultList.Count > 1)
            {
                matchResultList = FilterResultsByColumnCompare(matchResultList);
            }

            // Returning here bypasses LogIssueMissing, so an empty candidate list only reaches the
            // debug log.
            if (matchResultList.Count == 0)
            {
                WriteLog("Keine möglichen Treffer für OEs gefunden", "Debug");
                return finalResults;
            }

            // When the profile does not set this value, top-down filtering is on.
            var topDown = _container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_EnableTopDownFilterOnOeResults, true);
            WriteLog($"Recognition_EnableTopDownFilterOnOeResults={topDown}", "Debug");

            // Level limit for the top-down rule. A lone candidate with a level above 3 is
            // rejected, and the walk discards everything once a level of 3 or more has no
            // candidate.
            int maxLevel = 3;
            if (matchResultList.Count == 1)
            {
                var matchResult = matchResultList[0];
                if (topDown)
                {
                    // Example: with topDown on, a single candidate at level 4 makes the method
                    // return an empty list, while one at level 3 is accepted.
                    if (matchResult.OrganizationvalreZa > maxLevel)
                    {
                        WriteLog($"Eindeutiger Treffer '{matchResult}' ist nicht auf der obersten Ebene {maxLevel}",
                            "Debug");
                        return finalResults;
                    }

                    finalResults.Add(matchResult);
                }
                else
                {
                    finalResults.Add(matchResult);
                }
            }

            // Alle restlichen OEs durchgehen und einen eindeutigen Treffer finden
            if (finalResults.Count == 0)
            {
                Log.InfoFormatOrConsole($"RateAndFilterResults> MinOeDepth={MinOeDepth} MaxOeDepth={MaxOeDepth} No-FinalResults");
                // Each iteration either skips an empty level, accepts a unique candidate, or
                // regroups the candidates by unit and carries those without an existing unit into
                // the next level.
                for (int currentLevel = MinOeDepth; currentLevel <= MaxOeDepth; currentLevel++)
                {
                    // Once something is accepted in top-down mode, only candidates deeper than and
                    // beneath the accepted units stay in play.
                    if (finalResults.Count > 0 && topDown)
                    {
                        // Filter out matches by FinalResult
                        matchResultList = FilterResultsByFinalResults(matchResultList, finalResults);
                    }

                    // Keine OE-Treffer mehr übrig
                    if (!matchResultList.Any(x => x.OrganizationvalreZa >= currentLevel))
                    {
                        break;
                    }

                    // Counts only candidates exactly at the current level; deeper ones wait for
                    // later iterations.
                    int foundResultsByConditions = matchResultList.Count(x => x.OrganizationvalreZa == currentLevel);

                    // Nichts mehr auf dieser Ebene gefunden?
                    if (foundResultsByConditions == 0)
                    {
                        // Example: if MinOeDepth were 1 and topDown on, empty levels 1 and 2 are
                        // skipped, but an empty level 3 clears the list and ends the walk, so the
                        // majority pass after the loop has nothing to merge.
                        if (topDown && currentLevel >= maxLevel)
                        {
                            WriteLog(
                                $"Kein Treffer auf der obersten Ebene {maxLevel} gefunden. Verwerfe alle unteren Ebenen",
                                "Debug");
                            matchResultList.Clear();
                            break;
                        }

                        continue;
                    }

                    // Nur eine OE gefunden? Sehr gut
                    if (foundResultsByConditions == 1 && topDown)
                    {
                        // Single cannot throw because exactly one candidate at this level was just
                        // counted; removing it keeps it out of the majority pass after the loop.
                        var finalResult =
                            matchResultList.Single(x => x.OrganizationvalreZa == currentLevel);
                        finalResults.Add(finalResult);
                        // Treffer aufrücken und nicht mehr durchsuchen
                        matchResultList.Remove(finalResult);
                        continue;
                    }

                    // Teile die OE-Treffer in 2 Gruppen auf:
                    // 1.) matchedOeList -> alle Treffer von der aktuellen Ebene, bei denen die zugeordnete OE-Einheit vorhanden ist
                    // 2.) notMatchedOeUnitList -> alle Treffer von der aktuellen Ebene, bei denen die zugeordnete OE-Einheit nicht vorhanden ist
                    var matchResultListByExistentUnit =
                        new OrganizationvalreZaMatchResultList();
                    var matchResultListByNotExistentUnit = new OrganizationvalreZaMatchResultList();

                    /////////////////
                    /// Phase 5
                    /////////////////

                    SeparateResultsByLevelUnitExistance(matchResultList, currentLevel, matchResultListByExistentUnit, matchResultListByNotExistentUnit);

                    var moreThanOneMatching = new OrganizationvalreZaMatchResultList();
                    // Groups the candidates with an existing unit by their key at this level and
                    // keeps only the largest group or groups: keys A, A, B keep both A candidates,
                    // while A, A, B, B keep all four.
                    var groupedOeList = GetGroupedOrganisationUnits(currentLevel, matchResultListByExistentUnit);

                    if (groupedOeList != null && groupedOeList.Any())
                    {
                        int maxUnitCount = groupedOeList.Max(x => x.Count());
                        foreach (var ofGroup in groupedOeList.Where(x => x.Count() == maxUnitCount))
                        {
                            moreThanOneMatching.AddRange(ofGroup);
                        }
                    }


                    // The list is rebuilt from the majority groups only; candidates without an
                    // existing unit are appended at the end of the iteration unless a break comes
                    // first.
                    matchResultList = new OrganizationvalreZaMatchResultList();
                    matchResultList.AddRange(moreThanOneMatching);

                    if (matchResultList.Count > 1)
                    {
                        groupedOeList = GetGroupedOrganisationUnits(currentLevel, matchResultList);

                        // Several keys tied for the most members make the level ambiguous. The
                        // issue is logged, and the walk stops unless candidates without an
                        // existing unit remain for the next level.
                        if (groupedOeList.Length > 1)
                        {
                            LogIssueNotUnique(matchResultList, fieldRecognitionConfigurations, triggeredIssues,
                                currentLevel, recognitionTarget);

                            // Noch OE-Treffer mit nicht vorhanden Einheiten auf der aktuellen Ebene?
                            // Dann diese nochmal durchgehen, aber diesmal evtl. ohne OE-Filter auf der spezifischen Ebene
                            if (matchResultListByNotExistentUnit.Count == 0)
                            {
                                break;
                            }
                        }
                    }
                    else if (matchResultList.Count == 1 &&
                             matchResultList[0].OrganizationvalreZa == currentLevel)
                    {
                        // A single majority candidate at this level is accepted; the walk
                        // continues only while candidates without an existing unit remain.
                        finalResults.Add(matchResultList[0]);

                        // Keine AddItems mit nicht vorhanden OE? Dann fertig
                        if (matchResultListByNotExistentUnit.Count == 0)
                        {
                            break;
                        }
                    }
                    else if (matchResultListByNotExistentUnit.Count == 1 &&
                             matchResultListByNotExistentUnit[0].OrganizationvalreZa == currentLevel)
                    {
                        // Reached when the existent-unit side gave no candidate at this level; a
                        // single leftover without an existing unit is accepted and ends the walk.
                        finalResults.Add(matchResultListByNotExistentUnit[0]);

                        // Fertig
                        break;
                    }

                    // Candidates without an existing unit return to the pool for the next level,
                    // next to the majority survivors.
                    matchResultList.AddRange(matchResultListByNotExistentUnit);
                }
            }
            else if (finalResults.Count == 1)
            {
                // Reached when the single-candidate step already produced the result, so the level
                // walk was skipped.
                Log.InfoFormatOrConsole($"RateAndFilterResults> FinalResults={finalResults.Count}");
            }
            else
            {
                Log.InfoFormatOrConsole($"RateAndFilterResults> FinalResults={finalResults.Count}");
            }

            stopWatch.Stop();
            // The elapsed time covers everything since the stopwatch started at the top of the
            // method, including the level walk.
            string[] resultState = { _messagePrefix + " filtern (Phase 4)", stopWatch.ElapsedMilliseconds.ToString() };
            WriteLog("Benötigte Zeit: {0} in {1}ms", resultState, "Debug");

            // Noch mehrere Treffer übrig? Nehme den/die, bei der wir die meisten Spaltentreffer haben
            if (matchResultList.Count > 1)
            {
                var logMessage = _messagePrefix + ", nach Filterung via max Einheitentreffer je Organisationsebene:";
                LogResults(logMessage, matchResultList, "Info");
                /////////////////
                /// Phase 6
                /////////////////

                var tmpOe = new OrganizationvalreZaMatchResult();

                // Declared outside the loops so the second loop resumes at the level where the
                // first one stopped.
                int currentLevel = MinOeDepth;

                for (; currentLevel <= MaxOeDepth; currentLevel++)
                {
                    // Builds one synthetic result whose key at each level is the unit key shared
                    // by the most remaining candidates.
                    var groupedOeList = GetGroupedOrganisationUnits(currentLevel, matchResultList);

                    if (groupedOeList != null && groupedOeList.Any())
                    {
                        int maxUnitCount = groupedOeList.Max(x => x.Count());
                        // Example: keys A, A, B at a level give the candidate list [A], so A is
                        // set for that level; keys A, B give [A, B], a tie that stops the pass.
                        var candi = groupedOeList.Where(x => x.Count() == maxUnitCount).Select(x => x.Key).ToList();
                        if (candi.Count == 1)
                        {
                            tmpOe.SetOrganizationalUnitKey(candi[0], currentLevel);
                        }
                        else
                        {
                            // Mehr als 1
                            break;
                        }
                    }
                    else
                    {
                        // A level with no groups gets the key "0" and the pass moves on to the
                        // next level.
                        tmpOe.SetOrganizationalUnitKey("0", currentLevel);
                    }
                }

                // Every level after a tie is filled with "0", so the synthetic result keeps keys
                // only up to the last level that had a single winner.
                for (; currentLevel <= MaxOeDepth; currentLevel++)
                {
                    tmpOe.SetOrganizationalUnitKey("0", currentLevel);
                }

                // Added only if IsEmptyUnitKey rejects its key and no equal result is already
                // present, as the result type's equality decides; it can sit next to results
                // accepted during the walk.
                if (!OrganizationvalreZaMatchResult.IsEmptyUnitKey(tmpOe.OrganizationalUnitKey) && !finalResults.Contains(tmpOe))
                {
                    finalResults.Add(tmpOe);
                }
            }

            if (finalResults.Count > 0)
            {
                var logMessage = "Folgende " + _messagePrefix + " wurden erkannt:";
                LogResults(logMessage, finalResults, "Info");
            }
            else
            {
                // Nothing recognized after filtering. The missing-result issue is logged with the
                // same triggered set used for the not-unique issues.
                LogIssueMissing(fieldRecognitionConfigurations, triggeredIssues, recognitionTarget);
            }

            return finalResults;
        }

        #region Phase 4

        /// <summary>
        /// For each accepted result, shallowest level first, keeps only candidates deeper than it
        /// whose unit key at its level equals its key; each pass filters the output of the one
        /// before. Example: accepted unit A at level 2 keeps a level-4 candidate whose
        /// OrganizationalUnit2Key is A, and drops one at level 2 or with key B.
        /// </summary>
        private OrganizationvalreZaMatchResultList FilterResultsByFinalResults(
           OrganizationvalreZaMatchResultList matchResultList, OrganizationvalreZaMatchResultList finalResults)
        {
            foreach (var finalResult in finalResults.OrderBy(x => x.OrganizationvalreZa))
            {
                var filteredResults = new OrganizationvalreZaMatchResultList();

                // In den Treffern ist die OE eine hierarchische Unterebene?
                // Dann nehmen wir die betroffenen raus...
                switch (finalResult.OrganizationvalreZa)
                {
                    case 2:
                        filteredResults.AddRange(matchResultList.Where(x => x.OrganizationvalreZa > finalResult.OrganizationvalreZa && (x.OrganizationalUnit2Key.Equals(finalResult.OrganizationalUnitKey))));
                        break;
                    case 3:
                        filteredResults.AddRange(matchResultList.Where(x => x.OrganizationvalreZa > finalResult.OrganizationvalreZa && (x.OrganizationalUnit3Key.Equals(finalResult.OrganizationalUnitKey))));
                        break;
                    case 4:
                        filteredResults.AddRange(matchResultList.Where(x => x.OrganizationvalreZa > finalResult.OrganizationvalreZa && (x.OrganizationalUnit4Key.Equals(finalResult.OrganizationalUnitKey))));
                        break;
                    case 5:
                        filteredResults.AddRange(matchResultList.Where(x => x.OrganizationvalreZa > finalResult.OrganizationvalreZa && (x.OrganizationalUnit5Key.Equals(finalResult.OrganizationalUnitKey))));
                        break;
                    case 6:
                        filteredResults.AddRange(matchResultList.Where(x => x.OrganizationvalreZa > finalResult.OrganizationvalreZa && (x.OrganizationalUnit6Key.Equals(finalResult.OrganizationalUnitKey))));
                        break;
                    // For a level outside 2 to 6 nothing is copied, so the assignment below leaves
                    // an empty list.
                    default:
                        break;
                }

                matchResultList = filteredResults;
            }

            return matchResultList;
        }


        #endregion

        #region Phase 2

        /// <summary>
        /// Within each group of candidates that share a level and a count of matched column types,
        /// keeps the best score and every score within a tolerance of it. Example: with the
        /// tolerance setting at its default 10 and two column types the limit is 20, so scores 150,
        /// 135 and 120 keep 150 and 135, since 135 ≥ 130, and stop at 120.
        /// </summary>
        private OrganizationvalreZaMatchResultList FilterResultsByColumnMatchRating(OrganizationvalreZaMatchResultList matchResultList)
        {
            OrganizationvalreZaMatchResultList filtered = new OrganizationvalreZaMatchResultList();

            foreach (var ol1 in matchResultList.GroupBy(r => r.OrganizationvalreZa))
            {
                foreach (var ol2 in ol1.GroupBy(r => r.MatchColumnTypes.Length))
                {

                    // Keyed by the candidate itself, so candidates that the result type's equality
                    // treats as equal share one entry holding the higher score.
                    Dictionary<OrganizationvalreZaMatchResult, decimal> temp = new Dictionary<OrganizationvalreZaMatchResult, decimal>();

                    // kleinere Treffer ausfiltern
                    foreach (var level in ol2)
                    {
                        // A candidate whose scoring throws is logged and never added to temp, so
                        // it drops out of the result.
                        try
                        {
                            decimal value = 0;
                            // die besten Treffer der Typen zuordnen
                            foreach (var types in level.MatchColumnResultList.GroupBy(c => c.ClassificationItem.TypeRating.Type))
                            {
                                // Only the best rating of each column type counts, so several
                                // weaker matches of the same type add nothing.
                                value += types.Select(c => c.ClassificationItem.TypeRating.Rating).OrderByDescending(x => x).FirstOrDefault();
                            }

                            // Mehrere Ebenen je Treffer möglich, max. für die Ebene merken
                            if (temp.ContainsKey(level))
                            {
                                decimal v = temp[level];
                                if (v < value)
                                {
                                    temp[level] = value;
                                }
                            }
                            else
                            {
                                temp.Add(level, value);
                            }
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.ToString(), "Error");
                        }
                    }

                    // Fuzzy-Matching-Quote x Anzahl Spaltentypen
                    var matchPercent = _container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AddressRecognition_FuzzyMatchingPercent_SimilarDistance, 10);

                    decimal highestLevelValue = -1;
                    // The tolerance grows with the number of column types, because each type adds
                    // one rating to the score.
                    var limitValue = matchPercent * ol2.Key;

                    // alle übrig gebliebenen in "filtered" aufnehmen.
                    foreach (var pair in temp.OrderByDescending(r => r.Value))
                    {
                        // -1 marks that no score has been taken yet; the first pair in descending
                        // order is the best and is always kept.
                        if (highestLevelValue == -1)
                        {
                            highestLevelValue = pair.Value;
                            filtered.Add(pair.Key);
                        }
                        else
                        {
                            // A score equal to the limit is kept; the first score below it ends
                            // the group, because the rest are no higher.
                            if (pair.Value >= (highestLevelValue - limitValue))
                            {
                                filtered.Add(pair.Key);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Logs only when the filter removed something; filtered is built group by group, so
            // its order can differ from the input.
            if (filtered.Count < matchResultList.Count)
            {
                var logMessage = _messagePrefix + ", nach Filterung via beste Spaltentreffer je Organisationsebene:";
                LogResults(logMessage, filtered, "Info");
            }

            matchResultList = filtered;


            return matchResultList;
        }
        #endregion
        #endregion RateAndFilterResults

        #endregion Public Methods
    }
}
