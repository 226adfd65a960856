/*
 * Builds a version-2 matching result from a version-1 result. The match flag, equal-item count,
 * percentages, scaling factor and timings are copied directly. The matched fingerprint is
 * converted through ConverterDmsVectorFingerprints, which also converts its parameters through
 * ConverterDmsParameters. The page list and both two-level similar-vector maps are rebuilt as new
 * collections, and each VectorResult is recreated from its vector, start item, stop item and
 * counted flag. The returned lists and dictionaries are therefore separate objects from the
 * input's.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace valreza.VectorFingerprints.Services.Converter
{
    public static class ConverterDmsMatchingResult
    {
        #region public methods

        /// <summary>
        /// The input and its Pages, SimilarVectors and SimilarVectorsAfterScaling must be non-null,
        /// because each is enumerated without a check. MatchingFingerprint must be set too, since
        /// the fingerprint converter reads its members.
        /// </summary>
        public static CaptureThis.Common.Fingerprints.DmsMatchingResultV2 ConvertVersion1ToVersion2(CaptureThis.Common.Fingerprints.DmsMatchingResult result)
        {
            var ret = new CaptureThis.Common.Fingerprints.DmsMatchingResultV2();
            ret.EqualItems = result.EqualItems;
            ret.IsMatch = result.IsMatch;
            ret.MatchingFingerprint = ConverterDmsVectorFingerprints.ConvertVersion1ToVersion2(result.MatchingFingerprint);
            // Pages gets its own list, so later changes to either result's page list do not reach
            // the other.
            ret.Pages = new List<int>();
            foreach (var entry in result.Pages)
            {
                ret.Pages.Add(entry);
            }
            ret.PercentKeywords = result.PercentKeywords;
            ret.PercentVectors = result.PercentVectors;
            ret.PercentVectorsAfterScaling = result.PercentVectorsAfterScaling;
            ret.ScalingFactor = result.ScalingFactor;
            ret.SimilarVectors = new Dictionary<string, Dictionary<string, List<CaptureThis.Common.Fingerprints.VectorResult>>>();
            foreach (var entry in result.SimilarVectors)
            {
                // The inner map for an outer key is created before any list under it is filled,
                // and the guard keeps Add from throwing on a key that is already present.
                if (!ret.SimilarVectors.ContainsKey(entry.Key))
                    ret.SimilarVectors.Add(entry.Key, new Dictionary<string, List<CaptureThis.Common.Fingerprints.VectorResult>>());
                foreach (var entry2 in entry.Value)
                {
                    if (!ret.SimilarVectors[entry.Key].ContainsKey(entry2.Key))
                        ret.SimilarVectors[entry.Key].Add(entry2.Key, new List<CaptureThis.Common.Fingerprints.VectorResult>());
                    // This list is read back through the source dictionary by both keys, which
                    // gives the same list as entry2.Value. Each element is rebuilt as a new
                    // VectorResult rather than shared.
                    foreach (var orig in result.SimilarVectors[entry.Key][entry2.Key])
                    {
                        ret.SimilarVectors[entry.Key][entry2.Key].Add(new CaptureThis.Common.Fingerprints.VectorResult(orig.Vector, orig.StartItem, orig.StopItem, orig.IsCounted));
                    }
                }
            }
            ret.SimilarVectorsAfterScaling = new Dictionary<string, Dictionary<string, List<CaptureThis.Common.Fingerprints.VectorResult>>>();
            // The vectors found after scaling get the same two-level copy as SimilarVectors above.
            foreach (var entry in result.SimilarVectorsAfterScaling)
            {
                if (!ret.SimilarVectorsAfterScaling.ContainsKey(entry.Key))
                    ret.SimilarVectorsAfterScaling.Add(entry.Key, new Dictionary<string, List<CaptureThis.Common.Fingerprints.VectorResult>>());
                foreach (var entry2 in entry.Value)
                {
                    if (!ret.SimilarVectorsAfterScaling[entry.Key].ContainsKey(entry2.Key))
                        ret.SimilarVectorsAfterScaling[entry.Key].Add(entry2.Key, new List<CaptureThis.Common.Fingerprints.VectorResult>());
                    foreach (var orig in result.SimilarVectorsAfterScaling[entry.Key][entry2.Key])
                    {
                        ret.SimilarVectorsAfterScaling[entry.Key][entry2.Key].Add(new CaptureThis.Common.Fingerprints.VectorResult(orig.Vector, orig.StartItem, orig.StopItem, orig.IsCounted));
                    }
                }
            }
            // The timing values are copied unchanged; no timing is recalculated for the converted
            // result.
            ret.TimeKeywordMatching = result.TimeKeywordMatching;
            ret.TimeMainMatching = result.TimeMainMatching;
            ret.TimeScalingCalculation = result.TimeScalingCalculation;
            ret.TimeVectorMatching = result.TimeVectorMatching;
            return ret;
        }

        #endregion
    }
}
