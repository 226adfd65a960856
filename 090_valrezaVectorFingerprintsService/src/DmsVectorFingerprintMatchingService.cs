/*
 * Decides whether an OCR'd multi-page document matches a stored DmsVectorFingerprintV2 and records
 * the scores behind that verdict. Both services resolve a DmsParametersV2 through the shared base
 * class, gather document items and score keywords. Only when the keyword percentage reaches its
 * minimum, or doComplete is set, do they go on to vector and relation scoring on a
 * DmsMatchingBasics instance. That scoring sets a tentative IsMatch, which later steps can only
 * revoke. Per-page scaling factors and shifting constants are then derived from the vector
 * results, and V3 adds relation-based decision modes and line, column and relation-order vetoes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using Ninject;

namespace valreza.VectorFingerprints.Services
{
    public abstract class DmsVectorFingerprintMatchingServiceBase
    {
        /// <summary>
        /// Picks parameters in a fixed order: first the fingerprint's own Param when the flag
        /// allows it, then the profile's, then the service default of type DistanceBased. A
        /// candidate is accepted only if its runtime type is exactly DmsParametersV2. So null,
        /// another IDmsParameters implementation, or an instance of a type derived from
        /// DmsParametersV2 all fall through to the next source. Example: flag false and profile
        /// param null yields the default.
        /// </summary>
        protected DmsParametersV2 GetDmsParameter(IDmsParameters dmsParameterFromProfile, bool useParamFromFingerprintIfAvailable, DmsVectorFingerprintV2 fingerprint, DmsVectorFingerprintV2Service service)
        {
            DmsParametersV2 dmsParameter = null;

            if (useParamFromFingerprintIfAvailable && fingerprint.Param != null && typeof(DmsParametersV2) == fingerprint.Param.GetType())
            {
                dmsParameter = (DmsParametersV2) fingerprint.Param;
            }

            if (dmsParameter == null && dmsParameterFromProfile != null && typeof(DmsParametersV2) == dmsParameterFromProfile.GetType())
            {
                dmsParameter = (DmsParametersV2) dmsParameterFromProfile;
            }

            if (dmsParameter == null)
            {
                dmsParameter = service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DistanceBased);
            }

            return dmsParameter;
        }
    }

    /// <summary>
    /// Decides with keyword and vector percentages only; relation orders are computed and stored
    /// but never affect IsMatch here.
    /// </summary>
    public class DmsVectorFingerprintMatchingV2Service : DmsVectorFingerprintMatchingServiceBase, IDmsVectorFingerprintMatchingService
    {
        [System.NonSerialized()] private static readonly ILog _log = LogManager.GetLogger(typeof(DmsVectorFingerprintMatchingV2Service));

        /// <summary>
        /// Returns a populated result even on a non-match. When the keyword gate fails and
        /// doComplete is false, vector scoring is skipped and IsMatch keeps whatever value the
        /// result's constructor gave it.
        /// </summary>
        public DmsMatchingResultV2 IsMatch(MultiPageResultReader reader, IDmsParameters dmsParameterFromProfile, bool useParamFromFingerprintIfAvailable, bool doComplete, DmsVectorFingerprintV2 fingerprint)
        {
            var mainMatchingStopwatch = new Stopwatch();

            // Resolved from the Ninject kernel on each call and used here only to supply default
            // parameters.
            var service = IoC_Kernel.Kernel.Instance.Get<DmsVectorFingerprintV2Service>();
            var matching = new DmsMatchingBasics();

            DmsParametersV2 dmsParameter = GetDmsParameter(dmsParameterFromProfile, useParamFromFingerprintIfAvailable, fingerprint, service);

            // Started after parameter resolution, so TimeMainMatching excludes the kernel lookup
            // and parameter selection.
            mainMatchingStopwatch.Start();

            var result = new DmsMatchingResultV2(fingerprint)
            {
                Fingerprint = fingerprint,
                FileName = reader.Filename
            };

            Dictionary<string, OcrItem[]> foundItems;

            var matchingStopwatch = new Stopwatch();

            // Stays null unless PercentEqualVectors runs; in the null case both per-page maps are
            // later set to null rather than to empty dictionaries.
            var vectorResultOfVectorsFound = (Dictionary<string, Dictionary<string, List<VectorResult>>>)null;

            matchingStopwatch.Start();

            OcrItem[] foundItemsOfAllDocuments = matching.GetAllDocumentItems(reader, dmsParameter);

            matchingStopwatch.Stop();

            _log.DebugFormat("GetAllDocumentItemsStopwatch {0} ms", matchingStopwatch.ElapsedMilliseconds);

            // foundItems receives the items grouped by string key; it becomes EqualItems and feeds
            // both vector scoring and relation extraction.
            result.PercentKeywords = matching.PercentEqualKeywords(foundItemsOfAllDocuments, dmsParameter, out foundItems, fingerprint, out long time);
            result.TimeKeywordMatching = time;
            result.EqualItems = foundItems;
            // Starts empty; the per-page loop below iterates whatever Pages holds after GetPages
            // has been given the result.
            result.Pages = new List<int>();

            // doComplete forces vector and relation scoring even when the keyword percentage is
            // below its minimum, so every score gets filled in. The check after this block then
            // revokes any match. Example: PercentKeywords 40 with MinPercentKeywords 60 and
            // doComplete true still scores vectors, but IsMatch ends false.
            if (result.PercentKeywords >= dmsParameter.MinPercentKeywords || doComplete)
            {
                matching.PercentEqualVectors(result.EqualItems, dmsParameter, result, doComplete, fingerprint, out time, out vectorResultOfVectorsFound);

                result.TimeVectorMatching = time;
                matching.GetRelations(foundItems, dmsParameter, result, fingerprint);
                result.XRealtionsOrderCorrect = matching.IsInOrder(fingerprint.XOrder, matching.GetXOrder(result.FoundXRelations));
                result.YRealtionsOrderCorrect = matching.IsInOrder(fingerprint.YOrder, matching.GetYOrder(result.FoundYRelations));

                // Either the unscaled or the after-scaling vector percentage reaching
                // MinPercentVectors is enough.
                if (result.PercentVectors >= dmsParameter.MinPercentVectors || result.PercentVectorsAfterScaling >= dmsParameter.MinPercentVectors)
                {
                    result.IsMatch = true;
                    result.MatchingFingerprint = fingerprint;

                    _log.InfoFormat("DmsVectorFingerprint hat gematcht: {0} PV:{1:0.00} PVS:{2:0.00}", fingerprint.Name, result.PercentVectors, result.PercentVectorsAfterScaling);
                }
                else
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                    _log.DebugFormat("DmsVectorFingerprint hat nicht gematcht: " + fingerprint.Name, this);
                }
            }

            // Re-applies the keyword gate that doComplete bypassed above.
            if (doComplete)
            {
                if (result.PercentKeywords < dmsParameter.MinPercentKeywords)
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                }
            }
               
            matching.GetPages(result, dmsParameter);

            // Left empty in this service; no line or column grouping is done here.
            result.FoundLineGroups = new List<LineGroup>();
            result.FoundColoumnGroups = new List<ColoumnGroup>();

            // Counts the entries in every inner collection of both similar-vector maps; for
            // example, keys holding 3 and 2 entries count 5. The match is revoked only when both
            // the unscaled and the scaled count fall below MinCountVectors, so one sufficient set
            // keeps it.
            if (dmsParameter.UseMinCountVectors)
            {
                var foundVectorCount = 0;
                if (result.SimilarVectors != null)
                {
                    foreach (var m1 in result.SimilarVectors)
                    {
                        foreach (var m2 in m1.Value)
                        {
                            foundVectorCount++;
                        }
                    }
                }

                var foundVectorAfterScalingCount = 0;
                if (result.SimilarVectorsAfterScaling != null)
                {
                    foreach (var m1 in result.SimilarVectorsAfterScaling)
                    {
                        foreach (var m2 in m1.Value)
                        {
                            foundVectorAfterScalingCount++;
                        }
                    }
                }
              
                if (foundVectorCount < dmsParameter.MinCountVectors && foundVectorAfterScalingCount < dmsParameter.MinCountVectors)
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                }
            }

            if (vectorResultOfVectorsFound != null)
            {
                result.ScalingFactorsPerPage = new Dictionary<int, double>();
                result.ShiftingConstantsPerPage = new Dictionary<int, Point>();

                // Reused across pages and cleared at the start of each one, so one page's vectors
                // never leak into the next page's scaling.
                var vectorResults = new Dictionary<string, Dictionary<string, List<VectorResult>>>();

                foreach (var page in result.Pages)
                {
                    vectorResults.Clear();

                    foreach (var m1 in vectorResultOfVectorsFound)
                    {
                        foreach (var m2 in m1.Value)
                        {
                            foreach (var m3 in m2.Value)
                            {
                                // Only vectors whose start and stop items both lie on this page
                                // count, so a vector spanning two pages is left out of every
                                // page's computation.
                                if (m3.StartItem.Page == page && m3.StopItem.Page == page)
                                {
                                    if (!vectorResults.ContainsKey(m1.Key)) vectorResults.Add(m1.Key, new Dictionary<string, List<VectorResult>>());
                                    if (!vectorResults[m1.Key].ContainsKey(m2.Key)) vectorResults[m1.Key].Add(m2.Key, new List<VectorResult>());

                                    vectorResults[m1.Key][m2.Key].Add(m3);
                                }
                            }
                        }
                    }

                    var scalingFactor = matching.GetScalingFactor(vectorResults, dmsParameter, fingerprint, out long scalingTime);
                    // The shifting constant is computed with this page's scaling factor, so this
                    // call must follow GetScalingFactor.
                    var shiftingPoint = matching.GetShiftingConstant(vectorResults, dmsParameter, fingerprint, scalingFactor, out long shiftingTime);

                    // Add throws if Pages lists the same page twice, since each page gets exactly
                    // one entry.
                    result.ScalingFactorsPerPage.Add(page, scalingFactor);
                    result.ShiftingConstantsPerPage.Add(page, shiftingPoint);
                }
            }
            else
            {
                result.ScalingFactorsPerPage = null;
                result.ShiftingConstantsPerPage = null;
            }

            mainMatchingStopwatch.Stop();
            result.TimeMainMatching = mainMatchingStopwatch.ElapsedMilliseconds;

            return result;
        }
    }

    /// <summary>
    /// Extends the V2 flow with optional relation-based decision modes and with vetoes from line
    /// groups, column groups and X/Y relation order, each enabled by its own parameter flag.
    /// </summary>
    public class DmsVectorFingerprintMatchingV3Service : DmsVectorFingerprintMatchingServiceBase, IDmsVectorFingerprintMatchingService
    {
        [System.NonSerialized()] private static readonly ILog _log = LogManager.GetLogger(typeof(DmsVectorFingerprintMatchingV3Service));

        /// <summary>
        /// Every check after the tentative decision can only set IsMatch to false. A match must
        /// therefore survive all enabled checks, and their order among themselves does not change
        /// the outcome.
        /// </summary>
        public DmsMatchingResultV2 IsMatch(MultiPageResultReader reader, IDmsParameters dmsParameterFromProfile, bool useParamFromFingerprintIfAvailable, bool doComplete, DmsVectorFingerprintV2 fingerprint)
        {
            var mainMatchingStopwatch = new Stopwatch();

            var service = IoC_Kernel.Kernel.Instance.Get<DmsVectorFingerprintV2Service>();
            var matching = new DmsMatchingBasics();

            DmsParametersV2 dmsParameter = GetDmsParameter(dmsParameterFromProfile, useParamFromFingerprintIfAvailable, fingerprint, service);

            mainMatchingStopwatch.Start();

            var result = new DmsMatchingResultV2(fingerprint) {FileName = reader.Filename};

            Dictionary<string, OcrItem[]> foundItems = null;

            var debugStopwatch = new Stopwatch();

            var vectorResultOfVectorsFound = (Dictionary<string, Dictionary<string, List<VectorResult>>>)null;

            debugStopwatch.Start();

            OcrItem[] foundItemsOfAllDocuments = matching.GetAllDocumentItems(reader, dmsParameter);

            debugStopwatch.Stop();
            // Debug.WriteLine is compiled only into builds with DEBUG defined, so release builds
            // emit no timing here.
            Debug.WriteLine(debugStopwatch.ElapsedMilliseconds);

            result.PercentKeywords = matching.PercentEqualKeywords(foundItemsOfAllDocuments, dmsParameter, out foundItems, fingerprint, out long time);
            result.TimeKeywordMatching = time;
            result.EqualItems = foundItems;
            result.Pages = new List<int>();

            if (result.PercentKeywords >= dmsParameter.MinPercentKeywords || doComplete)
            {
                matching.PercentEqualVectors(result.EqualItems, dmsParameter, result, doComplete, fingerprint, out time, out vectorResultOfVectorsFound);

                result.TimeVectorMatching = time;
                matching.GetRelations(foundItems, dmsParameter, result, fingerprint);
                result.XRealtionsOrderCorrect = matching.IsInOrder(fingerprint.XOrder, matching.GetXOrder(result.FoundXRelations));
                result.YRealtionsOrderCorrect = matching.IsInOrder(fingerprint.YOrder, matching.GetYOrder(result.FoundYRelations));

                // With relation matching on, the decision also weighs the X and Y relation
                // percentages, combined as RelationMatching selects.
                if (dmsParameter.UseRelationMatching)
                {

                    // Plain mean of the three percentages, used only by IGNORE; for example, 90,
                    // 60 and 75 give 75.
                    double relationPercentage = (result.PercentVectors + result.PercentXRelations + result.PercentYRelations)/3;
                    double relationPercentageAfterScaling = (result.PercentVectorsAfterScaling + result.PercentXRelationsAfterScaling + result.PercentYRelationsAfterScaling)/3;
                    var isMatch = false;
                    
                    switch (dmsParameter.RelationMatching)
                    {
                        // Under OR, one of the two sets (unscaled or after scaling) must have all
                        // three percentages at or above their own minimums. Example: with minimums
                        // 70/60/60, an unscaled set of 80/50/90 fails on X, so the scaled set
                        // alone decides.
                        case DmsParametersV2.RelationMatchingMethod.OR:
                        {
                            isMatch = result.PercentVectors >= dmsParameter.MinPercentVectors && result.PercentXRelations >= dmsParameter.MinPercentXVectors && result.PercentYRelations >= dmsParameter.MinPercentYVectors;
                            isMatch |= result.PercentVectorsAfterScaling >= dmsParameter.MinPercentVectors && result.PercentXRelationsAfterScaling >= dmsParameter.MinPercentXVectors && result.PercentYRelationsAfterScaling >= dmsParameter.MinPercentYVectors;
                            break;
                        }
                        // Under AND, any single one of the six percentages reaching its minimum
                        // gives a match. For example, a scaled Y percentage of 65 against a
                        // minimum of 60 suffices even if all the others fall short.
                        case DmsParametersV2.RelationMatchingMethod.AND:
                        {
                            isMatch = result.PercentVectors >= dmsParameter.MinPercentVectors || result.PercentVectorsAfterScaling >= dmsParameter.MinPercentVectors || result.PercentXRelations >= dmsParameter.MinPercentXVectors || result.PercentXRelationsAfterScaling >= dmsParameter.MinPercentXVectors || result.PercentYRelations >= dmsParameter.MinPercentYVectors;
                            isMatch |= result.PercentYRelationsAfterScaling >= dmsParameter.MinPercentYVectors;
                            break;
                        }
                        // IGNORE compares the averaged percentages against MinPercentVectors, not
                        // against the X or Y minimums; the mean of 75 from above passes a minimum
                        // of 70.
                        case DmsParametersV2.RelationMatchingMethod.IGNORE:
                        {
                            isMatch = relationPercentage >= dmsParameter.MinPercentVectors || relationPercentageAfterScaling >= dmsParameter.MinPercentVectors;
                            break;
                        }
                        default:
                            // Any RelationMatching value outside the three handled ones throws
                            // instead of yielding a verdict.
                            throw new System.ArgumentOutOfRangeException();
                    }

                    if(isMatch)
                    {

                        result.IsMatch = true;
                        result.MatchingFingerprint = fingerprint;

                        _log.InfoFormat("DmsVectorFingerprint hat gematcht: {0} PV:{1:0.00} PVS:{2:0.00}", fingerprint.Name, result.PercentVectors, result.PercentVectorsAfterScaling);
                    }
                    else
                    {
                        result.IsMatch = false;
                        result.MatchingFingerprint = null;
                        _log.InfoFormat("DmsVectorFingerprint hat nicht gematcht: " + fingerprint.Name, this);
                    }
                }
                else { 

                    // Same rule as V2 when relation matching is off: either vector percentage
                    // reaching MinPercentVectors decides.
                    if (result.PercentVectors >= dmsParameter.MinPercentVectors || result.PercentVectorsAfterScaling >= dmsParameter.MinPercentVectors)
                    {
                        result.IsMatch = true;
                        result.MatchingFingerprint = fingerprint;

                        _log.InfoFormat("DmsVectorFingerprint hat gematcht: {0} PV:{1:0.00} PVS:{2:0.00}", fingerprint.Name, result.PercentVectors, result.PercentVectorsAfterScaling);
                    }
                    else
                    {
                        result.IsMatch = false;
                        result.MatchingFingerprint = null;
                        _log.InfoFormat("DmsVectorFingerprint hat nicht gematcht: " + fingerprint.Name, this);
                    }
                }
            }

            if (doComplete)
            {
                if (result.PercentKeywords < dmsParameter.MinPercentKeywords)
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                }
            }
               
            matching.GetPages(result, dmsParameter);

            result.FoundLineGroups = new List<LineGroup>();

            // Flattens the equal items of all keys, so grouping sees every matched item at once.
            var foundItemsList = new List<OcrItem>();

            foreach (var item in result.EqualItems)
            {
                foundItemsList.AddRange(item.Value);
            }

            var foundLineGroups = matching.GetLineGroups(foundItemsList.ToArray(), dmsParameter);

            // A found group starts as out of order and takes its order verdict from a prefilled
            // fingerprint group that IsSameGroup recognizes. When several qualify, the last one
            // wins. A group with no counterpart stays false, which revokes the match if
            // UseLineMatching is set.
            foreach (var group in foundLineGroups)
            {
                var lineGroup = new LineGroup(@group);
                lineGroup.OrderCorrect = false;

                foreach (var prefilledLineGroup in fingerprint.LineGroups)
                {
                    if (prefilledLineGroup.IsSameGroup(lineGroup))
                    {
                        lineGroup.OrderCorrect = lineGroup.IsMatchOrder(prefilledLineGroup.GroupItems);
                    }
                }

                result.FoundLineGroups.Add(lineGroup);
            }

            result.FoundColoumnGroups = new List<ColoumnGroup>();

            var foundColoumnGroups = matching.GetColoumnGroups(foundItemsList.ToArray(), dmsParameter);

            // Column groups follow the same rule as line groups, checked against the fingerprint's
            // ColoumnGroups and enforced by UseColoumnMatching.
            foreach (var group in foundColoumnGroups)
            {
                var coloumnGroup = new ColoumnGroup(@group);
                coloumnGroup.OrderCorrect = false;

                foreach (var prefilledColoumnGroup in fingerprint.ColoumnGroups)
                {
                    if (prefilledColoumnGroup.IsSameGroup(coloumnGroup))
                    {
                        coloumnGroup.OrderCorrect = coloumnGroup.IsMatchOrder(prefilledColoumnGroup.GroupItems);
                    }
                }

                result.FoundColoumnGroups.Add(coloumnGroup);
            }

            // A single out-of-order line group is enough to revoke the match.
            if (dmsParameter.UseLineMatching)
            {
                foreach (var lineGroup in result.FoundLineGroups)
                {
                    if (!lineGroup.OrderCorrect)
                    {
                        result.IsMatch = false;
                        result.MatchingFingerprint = null;
                    }
                }
            }

            // Uses the Y order verdict computed during scoring; if scoring was skipped, the flag
            // keeps whatever value the result already held.
            if (dmsParameter.UseYRelationOrderMatching)
            {
                if (!result.YRealtionsOrderCorrect)
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                }
            }

            if (dmsParameter.UseColoumnMatching)
            {
                foreach (var coloumnGroup in result.FoundColoumnGroups)
                {
                    if (!coloumnGroup.OrderCorrect)
                    {
                        result.IsMatch = false;
                        result.MatchingFingerprint = null;
                    }
                }
            }

            if (dmsParameter.UseXRelationOrderMatching)
            {
                if (!result.XRealtionsOrderCorrect)
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                }
            }

            // Same count rule as V2: the match is revoked only when both counts fall below
            // MinCountVectors.
            if (dmsParameter.UseMinCountVectors)
            {
                var foundVectorCount = 0;
                if (result.SimilarVectors != null)
                {
                    foreach (var m1 in result.SimilarVectors)
                    {
                        foreach (var m2 in m1.Value)
                        {
                            foundVectorCount++;
                        }
                    }
                }

                var foundVectorAfterScalingCount = 0;
                if (result.SimilarVectorsAfterScaling != null)
                {
                    foreach (var m1 in result.SimilarVectorsAfterScaling)
                    {
                        foreach (var m2 in m1.Value)
                        {
                            foundVectorAfterScalingCount++;
                        }
                    }
                }
              
                if (foundVectorCount < dmsParameter.MinCountVectors && foundVectorAfterScalingCount < dmsParameter.MinCountVectors)
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                }
            }

            // Per-page scaling and shifting work as in V2, using only vectors whose two endpoints
            // share the page.
            if (vectorResultOfVectorsFound != null)
            {
                result.ScalingFactorsPerPage = new Dictionary<int, double>();
                result.ShiftingConstantsPerPage = new Dictionary<int, Point>();

                var vectorResults = new Dictionary<string, Dictionary<string, List<VectorResult>>>();

                foreach (var page in result.Pages)
                {
                    vectorResults.Clear();

                    foreach (var m1 in vectorResultOfVectorsFound)
                    {
                        foreach (var m2 in m1.Value)
                        {
                            foreach (var m3 in m2.Value)
                            {
                                if (m3.StartItem.Page == page && m3.StopItem.Page == page)
                                {
                                    if (!vectorResults.ContainsKey(m1.Key)) vectorResults.Add(m1.Key, new Dictionary<string, List<VectorResult>>());
                                    if (!vectorResults[m1.Key].ContainsKey(m2.Key)) vectorResults[m1.Key].Add(m2.Key, new List<VectorResult>());

                                    vectorResults[m1.Key][m2.Key].Add(m3);
                                }
                            }
                        }
                    }

                    var scalingFactor = matching.GetScalingFactor(vectorResults, dmsParameter, fingerprint, out long scalingTime);
                    var shiftingPoint = matching.GetShiftingConstant(vectorResults, dmsParameter, fingerprint, scalingFactor, out long shiftingTime);

                    result.ScalingFactorsPerPage.Add(page, scalingFactor);
                    result.ShiftingConstantsPerPage.Add(page, shiftingPoint);
                }
            }
            else
            {
                result.ScalingFactorsPerPage = null;
                result.ShiftingConstantsPerPage = null;
            }

            mainMatchingStopwatch.Stop();
            result.TimeMainMatching = mainMatchingStopwatch.ElapsedMilliseconds;

            return result;
        }
    }
}
