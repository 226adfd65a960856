/*
 * Finds and deletes duplicate learning fields, either for one given list or for the learning
 * fields of every variant fingerprint, optionally limited to one supplier or sender group. The
 * overload taking a fingerprint service loads each variant's learning fields and passes every list
 * to the list overload. That overload groups the fields by fingerprint and field, compares them
 * through the region helpers and collects duplicates before deleting them. Doctype fields are
 * compared by the combinations of their doctype fingerprints. Other fields are compared by keyword
 * text, then by keyword region with absolute tolerances and by value region with size-relative
 * tolerances. Every deleted field is added to the cleanup report.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    /// <summary>
    /// Clean-up for learning field database table,
    /// contains ability to remove duplicates and other stuff
    /// </summary>
    public class LearningFieldCleanup
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningFieldCleanup));

        /// <summary>
        /// Remove duplicate learning fields in <paramref name="learningFields"/> list.
        /// 
        /// The list (over full print layout variants of one supplier) are partitioned for variants and
        /// for field type per variant. Usable keywords for recognition (not empty, for example)
        /// are checked for duplication and then the algorithm tries to find 2 identical or similar
        /// learning fields. If found, the second will be removed.
        /// </summary>
        /// <param name="supplierId"></param>
        /// <param name="learningFieldService"></param>
        /// <param name="learningFields"></param>
        /// <param name="learningCleanupReport"></param>
        /// <param name="setStatus"></param>
        public void CleanUpDuplicates(int supplierId, ILearningFieldService learningFieldService, List<LearningField> learningFields, LearningCleanupReport learningCleanupReport, SetStatus setStatus)
        {
            // Collects fields from all groups of this call. Deleting waits until the loops end so
            // the groups and pending lists being compared are not changed during comparison, and
            // the Contains checks below keep a field already chosen for deletion from being judged
            // again.
            var pendingForDeletion = new List<LearningField>();
            setStatus("", 0);
            // Resolved once per call; the field it returns is used only in the log messages about
            // large groups.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fingerprintRuleGroups = learningFields.GroupBy(x => x.FingerprintId);
            foreach (var fingerprintRuleGroup in fingerprintRuleGroups)
            {
                // Within one fingerprint, fields are grouped by FieldId, so only fields for the
                // same field of the same layout are ever compared with each other.
                var learningFieldGroups = fingerprintRuleGroup.GroupBy(x => x.FieldId);
                foreach (var learningFieldGroup in learningFieldGroups)
                {
                    // The doctype path is taken for the whole group when its first field is a
                    // doctype field; the other fields are not checked for this.
                    var learningField = learningFieldGroup.First();
                    var field = fieldService.GetField(learningFieldGroup.Key);
                    if (learningField.IsDoctype)
                    {
                        foreach (var lf in learningFieldGroup)
                        {
                            // Doctype fingerprints are loaded on demand and stored on the field,
                            // because the similarity check below casts and reads
                            // DoctypeFingerprint for every field in the group.
                            if (lf.DoctypeFingerprint == null)
                            {
                                var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                                lf.DoctypeFingerprint = fingerprintService.GetFingerprint(lf.DoctypeFingerprintId);
                            }
                        }
                        // use similarities to remove
                        var pendingLearningFields = learningFieldGroup.ToList();
                        // The examined field leaves the pending copy when a similar field is still
                        // pending, so of two similar fields the one enumerated first is deleted
                        // and the later one stays as comparison target; for mutually similar A, B
                        // and C, A and B are deleted and C stays.
                        foreach (var learningField1 in learningFieldGroup)
                        {
                            if (pendingForDeletion.Contains(learningField1)) { continue; }
                            if (IsDoctypeRegionSimilarToAnyExistingRule(learningField1, pendingLearningFields))
                            {
                                pendingLearningFields.Remove(learningField1);
                                pendingForDeletion.Add(learningField1);
                            }
                        }
                    }
                    else
                    {
                        // Oversized groups are only logged, more than 50 fields as fatal and 11 to
                        // 50 as an error; the count never causes a group to be skipped.
                        var count = learningFieldGroup.Count();
                        if (count > 50)
                        {
                            _log.Fatal(string.Format("{0} for {1}", count, field));
                        }
                        else if (count > 10)
                        {
                            _log.Error(string.Format("{0} for {1}", count, field));
                        }

                        // Non-doctype fields are compared only against fields whose keyword,
                        // stripped of special characters, is identical.
                        var keywordGroups = learningFieldGroup.GroupBy(x => x.KeywordWithOutSpecialChars);
                        foreach (var keywordGroup in keywordGroups)
                        {
                            var keywordGroupCount = keywordGroup.Count();
                            // A single field has nothing to duplicate, and groups with an empty,
                            // null or whitespace keyword are not cleaned up at all.
                            if (keywordGroupCount <= 1) continue;
                            if (string.IsNullOrWhiteSpace(keywordGroup.Key)) continue;
                            _log.InfoFormat("Try to cleanup: {0}", keywordGroup.Key);
                            // Override list to remove each deleted learning field from foreach calculation (foreachLoopProtection)
                            var pendingLearningFields = keywordGroup.ToList();
                            // Same elimination as the doctype branch: the examined field is
                            // deleted when another still-pending field of the keyword group has
                            // both a similar keyword region and a similar value region, leaving
                            // the last field of each similar chain.
                            foreach (var learningField1 in keywordGroup)
                            {
                                if (pendingForDeletion.Contains(learningField1)) { continue; }
                                if (IsRegionSimilarToAnyExistingRule(learningField1, pendingLearningFields))
                                {
                                    pendingLearningFields.Remove(learningField1);
                                    pendingForDeletion.Add(learningField1);
                                }
                            }
                        }
                    }
                }
            }

            // Report entries are added before each delete and use the supplierId passed in.
            foreach (var lfd in pendingForDeletion)
            {
                learningCleanupReport.Add(supplierId, lfd);
                learningFieldService.Delete(lfd);
            }
        }

        /// <summary>
        /// Two doctype rules match when their fingerprints have the same number of combinations and
        /// every combination of one has a combination of the other with keywords equal, or equal at
        /// start or end, with regions inside the absolute keyword tolerances.
        /// </summary>
        private bool IsDoctypeRegionSimilarToAnyExistingRule(LearningField learningField, List<LearningField> pendingRules)
        {
            // The pending list contains the field itself, which the loop skips by reference.
            var fp = learningField.DoctypeFingerprint as Fingerprint;
            // The default parameters supply the absolute width and height tolerances used for
            // combination regions.
            var parameterConfiguration = LearningParameterConfigurationFactory.GetDefaultParameters(false);
            foreach (var pendingRule in pendingRules)
            {
                if (pendingRule == learningField) { continue; }
                var osb = pendingRule.DoctypeFingerprint as Fingerprint;
                // Equal counts are required, since the matching below only checks that each
                // combination of A finds a partner in B.
                if (fp.Combinations.Count != osb.Combinations.Count)
                    continue;

                var isFingerPrintSimilar = true;
                foreach (var combinationA in fp.Combinations.OrderBy(x => x.Keyword))
                {
                    // A combination of A without any agreeing combination of B ends the comparison
                    // with this pending rule, so a match needs every combination of A to agree with
                    // some combination of B.
                    var combinationAIsMatched = false;
                    // Any combination of B may satisfy a combination of A, and one B combination
                    // may match several A combinations; the keyword ordering only fixes the order
                    // in which candidates are tried.
                    foreach (var combinationB in osb.Combinations.OrderBy(x => x.Keyword))
                    {
                        var keywordRegionIsSimilar = false;
                        // Regions are compared only once the keywords agree fully or at their
                        // start or end; otherwise the pair counts as not similar.
                        if (combinationA.AreKeywordsEqual(combinationB) || combinationA.IsStartOrEndOfKeywordEqual(combinationB))
                        {
                            keywordRegionIsSimilar = IsRegionSimilarWithAbsoluteTolerance(combinationA.Region, combinationB.Region, parameterConfiguration.KeywordCandidateSearchWidthTolerance, parameterConfiguration.KeywordCandidateSearchHeightTolerance);
                        }
                        if (!keywordRegionIsSimilar) continue;
                        combinationAIsMatched = true;
                        break;
                    }
                    if (combinationAIsMatched) continue;
                    isFingerPrintSimilar = false;
                    break;
                }

                // The first pending rule that matches ends the search; no further rules are
                // compared.
                if (isFingerPrintSimilar)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when some other rule has a keyword region within the absolute keyword
        /// tolerances and, for that same rule, a value region within tolerances scaled by the
        /// smaller value region size.
        /// </summary>
        private bool IsRegionSimilarToAnyExistingRule(LearningField learningField, IEnumerable<LearningField> trainedRulesForField)
        {
            var parameterConfiguration = LearningParameterConfigurationFactory.GetDefaultParameters(false);
            foreach (var trainedRule in trainedRulesForField)
            {
                // The collection passed in contains the field itself, so it is skipped to keep a
                // field from matching itself.
                if (trainedRule == learningField) { continue; }

                if (IsRegionSimilarWithAbsoluteTolerance(learningField.KeywordRegion, trainedRule.KeywordRegion, parameterConfiguration.KeywordCandidateSearchWidthTolerance, parameterConfiguration.KeywordCandidateSearchHeightTolerance))
                {
                    if (IsRegionSimilarWithFactorTolerance(learningField.ValueRegion, trainedRule.ValueRegion, parameterConfiguration.ValueCandidateSearchWidthFactor, parameterConfiguration.ValueCandidateSearchHeightFactor))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Callers here pass value regions. Factors become pixel tolerances from the smaller of the
        /// two sizes, truncated toward zero: widths 100 and 80 with factor 0.5 give (int)(80*0.5) =
        /// 40, and heights 20 and 30 with factor 1.5 give 30.
        /// </summary>
        private bool IsRegionSimilarWithFactorTolerance(System.Drawing.Rectangle keywordA, System.Drawing.Rectangle keywordB, double valueCandidateSearchWidthFactor, double valueCandidateSearchHeightFactor)
        {
            if (keywordA == keywordB) return true;
            var widthTolerance = (int)(Math.Min(keywordA.Width, keywordB.Width) * valueCandidateSearchWidthFactor);
            var heightTolerance = (int)(Math.Min(keywordA.Height, keywordB.Height) * valueCandidateSearchHeightFactor);
            var retVal = IsRegionSimilarWithAbsoluteTolerance(keywordA, keywordB, widthTolerance, heightTolerance);
            return retVal;
        }

        /// <summary>
        /// Each edge is compared separately, top and bottom against the height tolerance and left
        /// and right against the width tolerance, and a difference equal to the tolerance still
        /// counts as similar. For A (10,10,100,20) and B (15,12,100,20) with tolerances 5 and 5,
        /// top differs by 2, left and right by 5 and bottom by 2, so the result is true.
        /// </summary>
        public static bool IsRegionSimilarWithAbsoluteTolerance(System.Drawing.Rectangle keywordA, System.Drawing.Rectangle keywordB, int widthTolerance, int heigthTolerance)
        {
            if (keywordA == keywordB) return true;
            if (Math.Abs(keywordA.Top - keywordB.Top) > heigthTolerance) return false;
            if (Math.Abs(keywordA.Left - keywordB.Left) > widthTolerance) return false;
            if (Math.Abs(keywordA.Right - keywordB.Right) > widthTolerance) return false;
            if (Math.Abs(keywordA.Bottom - keywordB.Bottom) > heigthTolerance) return false;
            return true;
        }

        /// <summary>
        /// Cleans every variant fingerprint or, when supplierIdForDeletion is positive, only those
        /// of that supplier or, if it is a sender group, those of its members and the group itself;
        /// zero or a negative id keeps all variant fingerprints.
        /// </summary>
        public void CleanUpDuplicates(IFingerprintService fingerprintService, LearningCleanupReport learningCleanupReport, SetStatus setStatus, int supplierIdForDeletion = 0)
        {
            var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
            var variantFingerprints = fingerprintService.GetAllVariantFingerprints();
            if (supplierIdForDeletion > 0)
            {
                // Alle Layouts dieses Absenders (ggf. die von hierarchischen Gruppen)
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                var sender = supplierService.GetSupplier(supplierIdForDeletion, true);
                if (sender.IsSenderGroup)
                {
                    var suppliers = supplierService.GetSuppliersInGroup(supplierIdForDeletion).Select(x => x.Id).ToList();
                    // The group's own id is added so layouts of the group itself are included
                    // alongside those of its members.
                    suppliers.Add(supplierIdForDeletion);
                    variantFingerprints = variantFingerprints.Where(x => suppliers.Contains(x.SupplierId)).ToList();
                }
                else
                {
                    variantFingerprints = variantFingerprints.Where(x => x.SupplierId == supplierIdForDeletion).ToList();
                }
            }

            for (var variantFingerprintIndex = 0; variantFingerprintIndex < variantFingerprints.Count; variantFingerprintIndex++)
            {
                var variantFingerprint = variantFingerprints[variantFingerprintIndex];
                _log.InfoFormat("Check FingerprintId: {0} for Cleanup", variantFingerprint.FingerprintId);
                var learningFieldsForFp = learningFieldService.GetLearningFieldsForRecognition(variantFingerprint.FingerprintId);
                var supplierId = fingerprintService.GetSupplierIdByFingerprintId(variantFingerprint.FingerprintId); // Id of supplier or senderGroup of layout to delete, not the overgiven supplierIdFordeletion!
                // Truncated share of fingerprints before this one: index 3 of 8 gives 37 and the
                // last of 8 gives 87, so 100 is not reported here; with no fingerprints the loop
                // never runs and nothing divides by zero.
                var progressStatus = (int)(variantFingerprintIndex / (double)variantFingerprints.Count * 100);
                setStatus("", progressStatus);

                // Each value of the returned collection is cleaned up on its own, so duplicates
                // are found only within one list, and each call first resets the status to 0.
                foreach (var learningFieldsForFpPerField in learningFieldsForFp)
                {
                    CleanUpDuplicates(supplierId, learningFieldService, learningFieldsForFpPerField.Value, learningCleanupReport, setStatus);
                }
            }
        }
    }
}
