/*
 * Narrows recognised organization match results so that fewer candidate units remain, and writes
 * the reasoning to the recognition log. FilterResultsByColumnCompare works one organization level
 * at a time. It clusters results that share a matched classification item, keeps the results with
 * the most matched columns in each cluster, and then hands any tie to
 * FilterResultsByCompanyInCompany. That method compares the normalized column values of competing
 * units through GetMatchingColumnTypes. The helpers split or group results by the unit key of a
 * given level, and route log messages through _logService with the current document's context when
 * one is set.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public partial class OrganizationvalreZaRecognitionService : IOrganizationvalreZaRecognitionService
    {
        #region Results Filtering

        /// <summary>
        /// Returns an empty list for null or empty input, so callers never receive null. Results
        /// are returned level by level in ascending level order, not in their input order.
        /// </summary>
        private OrganizationvalreZaMatchResultList FilterResultsByColumnCompare(OrganizationvalreZaMatchResultList matchResultList)
        {
            OrganizationvalreZaMatchResultList filteredResults = new OrganizationvalreZaMatchResultList();
            if (matchResultList == null || matchResultList.Count == 0) return filteredResults;

            // Gruppieren nach Organisationsebene
            var groupedByLevel = matchResultList.GroupBy(x => x.OrganizationvalreZa);

            // Each level is filtered on its own, so results on different levels never compete with
            // each other.
            foreach (var levelGroup in groupedByLevel.OrderBy(x => x.Key))
            {
                if (!levelGroup.Any()) continue;

                var normalizedValuesByClassificationItem = new Dictionary<ClassificationItem, OrganizationvalreZaMatchResultList>();
                var resultGroupsWithSameRootColumnHitparade = new List<OrganizationvalreZaMatchResultList>();
                var resultsListSortedByMatchColumnSize = new OrganizationvalreZaMatchResultList();

                // Sorting by column count first makes each cluster's primary the remaining result
                // with the most matched columns.
                resultsListSortedByMatchColumnSize.AddRange(levelGroup.OrderByDescending(group => group.MatchColumnTypes.Length));
                // Greedy clustering: each pass takes the best remaining result as primary and
                // gathers every remaining result sharing at least one classification item Id with
                // any of its columns. Then it removes them all, so each result ends up in exactly
                // one cluster. Example: A{x,y,z}, B{y,w}, C{v} gives clusters {A,B} and {C}.
                while (resultsListSortedByMatchColumnSize.Count > 0)
                {

                    OrganizationvalreZaMatchResult PrimaryCandidate = resultsListSortedByMatchColumnSize[0];

                    OrganizationvalreZaMatchResultList newResultGroupWithSameRootColumnHitparadeCandidates = new OrganizationvalreZaMatchResultList();
                    resultGroupsWithSameRootColumnHitparade.Add(newResultGroupWithSameRootColumnHitparadeCandidates);
                    newResultGroupWithSameRootColumnHitparadeCandidates.Add(PrimaryCandidate);
                    resultsListSortedByMatchColumnSize.RemoveAt(0);

                    foreach (MatchColumnResult column in PrimaryCandidate.MatchColumnResultList)
                    {
                        // Besides clustering, this dictionary records every result under each
                        // classification item it matched, including candidates not put in this
                        // cluster. It is used only for the log text written after the level is
                        // processed.
                        if (!normalizedValuesByClassificationItem.TryGetValue(column.ClassificationItem, out OrganizationvalreZaMatchResultList resultGroupByClassificationItem))
                        {
                            resultGroupByClassificationItem = new OrganizationvalreZaMatchResultList();
                            normalizedValuesByClassificationItem.Add(column.ClassificationItem, resultGroupByClassificationItem);
                        }
                        // The Contains checks keep a result from being listed twice, because the
                        // inner loops revisit the same candidates once per primary column and
                        // again in later passes.
                        if (!resultGroupByClassificationItem.Contains(PrimaryCandidate))
                        {
                            resultGroupByClassificationItem.Add(PrimaryCandidate);
                        }


                        foreach (OrganizationvalreZaMatchResult resultCandidate in resultsListSortedByMatchColumnSize)
                        {
                            bool addCandidateToResultGroupWithSameRootColumnHitparade = false;
                            foreach (var candidateColumn in resultCandidate.MatchColumnResultList)
                            {

                                if (!normalizedValuesByClassificationItem.TryGetValue(candidateColumn.ClassificationItem, out OrganizationvalreZaMatchResultList resultGroupByCandidateClassificationItem))
                                {
                                    resultGroupByCandidateClassificationItem = new OrganizationvalreZaMatchResultList();
                                    normalizedValuesByClassificationItem.Add(candidateColumn.ClassificationItem, resultGroupByCandidateClassificationItem);
                                }
                                if (!resultGroupByCandidateClassificationItem.Contains(resultCandidate))
                                {
                                    resultGroupByCandidateClassificationItem.Add(resultCandidate);
                                }

                                // A single shared classification item Id is enough to join the
                                // cluster; the remaining columns of the candidate need not match.
                                if (candidateColumn.ClassificationItem.Id == column.ClassificationItem.Id)
                                {
                                    addCandidateToResultGroupWithSameRootColumnHitparade = true;
                                }
                            }
                            if (addCandidateToResultGroupWithSameRootColumnHitparade && !newResultGroupWithSameRootColumnHitparadeCandidates.Contains(resultCandidate))
                            {
                                newResultGroupWithSameRootColumnHitparadeCandidates.Add(resultCandidate);
                            }
                        }
                    }

                    // Removal happens after the column loop so that the list enumerated above is
                    // not modified while it is being iterated.
                    foreach (OrganizationvalreZaMatchResult candidate in newResultGroupWithSameRootColumnHitparadeCandidates)
                    {
                        resultsListSortedByMatchColumnSize.Remove(candidate);
                    }
                }

                OrganizationvalreZaMatchResultList reducedResultList = new OrganizationvalreZaMatchResultList();
                foreach (var resultGroupWithSameRootColumnHitparade in resultGroupsWithSameRootColumnHitparade)
                {
                    // Inside a cluster only the results with the highest column count survive, and
                    // ties are all kept. In the example {A,B}, A has 3 columns and B has 2, so
                    // only A remains. A single-member cluster, or one whose maximum is 0, is kept
                    // whole.
                    if (resultGroupWithSameRootColumnHitparade.Count > 1)
                    {
                        // Kandidaten, die das gleiche ClassificationItem im Header enthalten, identifizieren
                        int maxColumnHits = resultGroupWithSameRootColumnHitparade.Max(x => x.MatchColumnTypes.Length);
                        if (maxColumnHits > 0)
                        {
                            reducedResultList.AddRange(resultGroupWithSameRootColumnHitparade.Where(x => x.MatchColumnTypes.Length == maxColumnHits));
                        }
                        else
                        {
                            reducedResultList.AddRange(resultGroupWithSameRootColumnHitparade);
                        }
                    }
                    else
                    {
                        reducedResultList.AddRange(resultGroupWithSameRootColumnHitparade);
                    }
                }

                // When more than one result is left for the level, ties between clusters or within
                // one are settled by comparing the units' column values.
                if (reducedResultList.Count > 1)
                {
                    reducedResultList = FilterResultsByCompanyInCompany(reducedResultList);
                }
                filteredResults.AddRange(reducedResultList);



                // The log lists each classification item that has OCR text, followed by every
                // result that matched it. Items without text are skipped.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine($"Mögliche Daten gruppiert nach Spaltentreffer für Organisationsebene {levelGroup.Key}:");
                foreach (var classificationItem in normalizedValuesByClassificationItem)
                {
                    string text = classificationItem.Key.RecognitionNormalizationItem?.OcrItem?.Text;
                    if (!string.IsNullOrEmpty(text))
                    {
                        sb.AppendLine($"{classificationItem.Key.TypeRating.Type} '{text}':");
                        foreach (var result in classificationItem.Value)
                        {
                            sb.Append("   ");
                            sb.AppendLine(result.ToString());
                        }
                    }
                }
                WriteLog(sb.ToString(), "Info");
            }

            // The summary is logged only when filtering actually removed something.
            if (filteredResults.Count < matchResultList.Count)
            {
                string Message = _messagePrefix + ", nach Filterung via direkten Spaltenvergleich je Organisationsebene:";
                LogResults(Message, filteredResults, "Info");
            }

            return filteredResults;
        }


        /// <summary>
        /// Buckets results by their exact set of matched column types and, inside each bucket,
        /// keeps only the units whose values best cover the values of the other units. A result
        /// that is alone in its bucket is kept unchanged.
        /// </summary>
        public OrganizationvalreZaMatchResultList FilterResultsByCompanyInCompany(OrganizationvalreZaMatchResultList currentLevelMatchResults)
        {
            var dictionaryByMatchColumns = new Dictionary<string, OrganizationvalreZaMatchResultList>();

            // group all matchresults by matching columns
            foreach (var matchResult in currentLevelMatchResults)
            {
                // The type names are sorted before joining, so the same set of types gives the
                // same key in any order.
                var key = string.Join(",", matchResult.MatchColumnTypes.Select(x => x.ToString()).OrderBy(x => x));
                if (!dictionaryByMatchColumns.TryGetValue(key, out OrganizationvalreZaMatchResultList list))
                {
                    list = new OrganizationvalreZaMatchResultList();
                    dictionaryByMatchColumns.Add(key, list);
                }
                list.Add(matchResult);
            }

            var results = new OrganizationvalreZaMatchResultList();
            foreach (var resultsByColumns in dictionaryByMatchColumns)
            {
                if (resultsByColumns.Value.Count == 1)
                {
                    results.AddRange(resultsByColumns.Value);
                    continue;
                }

                var resultGroup = new Dictionary<string, int>();
                for (var i = 0; i < resultsByColumns.Value.Count; i++)
                {
                    var baseResult = resultsByColumns.Value[i];
                    // The score is computed once per unit key, from that unit's first result in
                    // the bucket. Later results with the same key share that score.
                    if (!resultGroup.ContainsKey(baseResult.OrganizationalUnitKey))
                    {
                        var others = resultsByColumns.Value.Take(i).ToList();
                        others.AddRange(resultsByColumns.Value.Skip(i + 1));

                        var matchingColumnTypes = GetMatchingColumnTypes(baseResult, others);

                        var matchCount = matchingColumnTypes.Count;
                        // Scoring is all or nothing: a unit scores its match count only when every
                        // one of its column types matched. Example: both units match Name and
                        // City. Unit 1 has Name "Alpha Group" and City "X", and unit 2 has Name
                        // "Alpha" and City "X". Unit 1 matches both (Name contains, City equal)
                        // and scores 2. Unit 2 matches only City and scores 0, so only unit 1 is
                        // kept.
                        if (matchCount < baseResult.MatchColumnTypes.Length)
                        {
                            matchCount = 0; // set not matching result
                        }

                        resultGroup.Add(baseResult.OrganizationalUnitKey, matchCount);
                    }
                }

                // take all matching results with highest match count
                var maxCrossMatchCount = resultGroup.Max(x => x.Value);
                // When every unit scores 0, the maximum is 0 and all of them are kept, so the
                // bucket is not emptied.
                var unitKeysWithMaxCrossMatchCount = resultGroup.Where(x => x.Value == maxCrossMatchCount).Select(x => x.Key).ToList();
                foreach (var result in resultsByColumns.Value.Where(x => unitKeysWithMaxCrossMatchCount.Contains(x.OrganizationalUnitKey)))
                {
                    if (!results.Contains(result))
                    {
                        results.Add(result);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Returns, without duplicates, the column types of current for which some other unit has a
        /// column of the same type. That column's normalized value must equal the current value or
        /// be contained in it. The check is one way, so a shorter current value does not match a
        /// longer other value.
        /// </summary>
        private List<ClassificationItemType> GetMatchingColumnTypes(OrganizationvalreZaMatchResult current, List<OrganizationvalreZaMatchResult> withoutCurrent)
        {
            var types = new List<ClassificationItemType>();
            foreach (var currentColumn in current.MatchColumnResultList)
            {
                foreach (var result in withoutCurrent)
                {
                    // Results with the same unit key can appear in the list, and they are skipped
                    // so that a unit cannot confirm itself.
                    if (result.OrganizationalUnitKey == current.OrganizationalUnitKey)
                    {
                        continue; // dont compare with same unit
                    }

                    foreach (var withoutCurrentColumn in result.MatchColumnResultList.Where(x => x.ClassificationItem.TypeRating.Type == currentColumn.ClassificationItem.TypeRating.Type))
                    {
                        if (currentColumn.ValueListNormalizedValue.NormalizedValue.Equals(withoutCurrentColumn.ValueListNormalizedValue.NormalizedValue))
                        {
                            // same text, add type to set match type
                            if (!types.Contains(currentColumn.ClassificationItem.TypeRating.Type))
                            {
                                types.Add(currentColumn.ClassificationItem.TypeRating.Type);
                            }
                        }
                        else if (currentColumn.ValueListNormalizedValue.NormalizedValue.Contains(withoutCurrentColumn.ValueListNormalizedValue.NormalizedValue))
                        {
                            // other text contains current text, add type to set match type
                            if (!types.Contains(currentColumn.ClassificationItem.TypeRating.Type))
                            {
                                types.Add(currentColumn.ClassificationItem.TypeRating.Type);
                            }
                        }
                    }
                }
            }
            return types;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Appends to the two caller-supplied lists rather than returning new ones. It considers
        /// only results whose level is at least currentLevel. A key that is blank or "0" counts as
        /// having no unit on that level. For a currentLevel outside 2 to 7, no key is read, so
        /// every considered result goes to resultsWithoutUnit.
        /// </summary>
        private void SeparateResultsByLevelUnitExistance(OrganizationvalreZaMatchResultList currentResults, int currentLevel, OrganizationvalreZaMatchResultList resultsWithUnit, OrganizationvalreZaMatchResultList resultsWithoutUnit)
        {
            // Separate results by level unit existance
            foreach (var result in currentResults.Where(r => r.OrganizationvalreZa >= currentLevel))
            {
                string unitKey = null;
                switch (currentLevel)
                {
                    case 2: unitKey = result.OrganizationalUnit2Key; break;
                    case 3: unitKey = result.OrganizationalUnit3Key; break;
                    case 4: unitKey = result.OrganizationalUnit4Key; break;
                    case 5: unitKey = result.OrganizationalUnit5Key; break;
                    case 6: unitKey = result.OrganizationalUnit6Key; break;
                    case 7: unitKey = result.OrganizationalUnit7Key; break;
                }

                if (!string.IsNullOrWhiteSpace(unitKey) && unitKey != "0")
                {
                    resultsWithUnit.Add(result);
                }
                else
                {
                    resultsWithoutUnit.Add(result); // Collect results without unit separately.
                }
            }
        }


        /// <summary>
        /// Groups the combinations by their unit key on the given level and drops the group keyed
        /// "0". Blank or null keys still form groups here. Callers must pass a level from 2 to 7;
        /// any other value leaves the sequence null, and the Where call then throws.
        /// </summary>
        private IGrouping<string, OrganizationvalreZaMatchResult>[] GetGroupedOrganisationUnits(int organisationsLevel, OrganizationvalreZaMatchResultList validCombinationList)
        {
            IEnumerable<IGrouping<string, OrganizationvalreZaMatchResult>> organisationUnits = null;
            switch (organisationsLevel)
            {
                case 2:
                    organisationUnits = validCombinationList.GroupBy(x => x.OrganizationalUnit2Key);
                    break;
                case 3:
                    organisationUnits = validCombinationList.GroupBy(x => x.OrganizationalUnit3Key);
                    break;
                case 4:
                    organisationUnits = validCombinationList.GroupBy(x => x.OrganizationalUnit4Key);
                    break;
                case 5:
                    organisationUnits = validCombinationList.GroupBy(x => x.OrganizationalUnit5Key);
                    break;
                case 6:
                    organisationUnits = validCombinationList.GroupBy(x => x.OrganizationalUnit6Key);
                    break;
                case 7:
                    organisationUnits = validCombinationList.GroupBy(x => x.OrganizationalUnit7Key);
                    break;
            }
            return organisationUnits.Where(x => x.Key != "0").ToArray();
        }

        /// <summary>
        /// Convenience overload that logs without message parameters.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            WriteLog(message, null, logtype);
        }

        /// <summary>
        /// With a recognition document set, the entry carries its archive id, barcode and a station
        /// name derived from the document mode. Without one, these fields are empty and the station
        /// is the fixed "Erkennung".
        /// </summary>
        private void WriteLog(string message, string[] messageParam, string logtype = "Info")
        {
            if (_container.RecognitionDocument != null)
            {
                string ArchiveId = _container.RecognitionDocument.ArchiveId;
                string barcode = _container.RecognitionDocument.GetBarcode();
                string stationName = LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode);
                _logService.Insert(ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, stationName, messageParam, _logIssueClass, "");
            }
            else
            {
                _logService.Insert("", message, "", logtype, EnvironmentTools.UserName, "Erkennung", null, _logIssueClass, "");
            }
        }

        /// <summary>
        /// Always logs the region count at the given log type. Per-region details are logged at
        /// Debug level, numbered from 1, except for the two attachment region types.
        /// </summary>
        private void LogRegions(List<valreza.CaptureThis.Common.Recognition.RecognitionResult> regions, valreza.CaptureThis.Common.Enums.RegionName regionName)
        {
            WriteLog($"Die Erkennung wird mit {regions.Count} Region(en) vom Typ '{regionName.ToString()}' durchgeführt.", "Info");
            if (regionName != valreza.CaptureThis.Common.Enums.RegionName.AttachmentTable && regionName != valreza.CaptureThis.Common.Enums.RegionName.AttachmentRecognition)
            {
                for (var j = 0; j < regions.Count; j++)
                {
                    var resultRegion = regions[j];
                    LogRegion(resultRegion, j + 1, regions.Count, "Debug");
                }
            }
        }
        #endregion
    }
}
