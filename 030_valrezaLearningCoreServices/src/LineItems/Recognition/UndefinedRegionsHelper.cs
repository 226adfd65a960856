/*
 * Removes cell results of a learning row that lie on the same OCR line as items found in the row's
 * uncaptured regions. FillEmptyRegionResult checks the row region against its captured regions
 * with RegionForUnknownItemsChecker and stores the result on the row.
 * RemoveResultsWithUndefinedRegionsOnLine computes that result if it is missing, then deletes the
 * conflicting cell results. Removal happens only while DebugTools reports the current PC as SW4;
 * otherwise a static flag is set that stops this call and all later ones at their first
 * conflicting item.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class UndefinedRegionsHelper
    {
        #region Fields

        /// <summary>
        /// Process-wide and never reset here: once true, every later call returns at its first
        /// conflicting item.
        /// </summary>
        private static bool _diableRemoveResultsWithUndefinedRegionsOnLine = false;

        #endregion //Fields

        public static void FillEmptyRegionResult(LearningRowResult2 rowResult, SinglePageResultReader reader)
        {
            IRegionForUnknownItemsChecker checker = new RegionForUnknownItemsChecker();

            // Overwrites any earlier EmptyRegionResult on the row.
            var result = checker.Check(reader, rowResult.Region, rowResult.CapturedRegions);
            rowResult.EmptyRegionResult = result;
        }

        public static void RemoveResultsWithUndefinedRegionsOnLine(SinglePageResultReader reader, LearningRowResult2 learningRowResult)
        {
            // Computed only when not already stored on the row.
            if (learningRowResult.EmptyRegionResult == null)
            {
                FillEmptyRegionResult(learningRowResult, reader);
            }

            if (learningRowResult.EmptyRegionResult != null)
            {
                // Repeated line numbers are harmless, because cells removed for the first
                // occurrence are already gone by the second.
                var lineNos = learningRowResult.EmptyRegionResult.OcrItemsInRegion.Select(x => x.Line).ToList();
                foreach (var lineNo in lineNos)
                {
                    // Materialized with ToList before removal so the dictionary is not changed
                    // while being enumerated. Every cell result needs a non-null OcrItem, and
                    // FieldId serves as the key for removal.
                    List<int> conflictingItemIdsOnLine = learningRowResult.LearningCellResults.Values.Where(
                        x => x.OcrItem.Line == lineNo).Select(x=>x.FieldId).ToList();

                    foreach (var itemId in conflictingItemIdsOnLine)
                    {
                        if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.SW4))
                        {
                            var temp = learningRowResult.LearningCellResults[itemId];
                        }
                        else
                        {
                            _diableRemoveResultsWithUndefinedRegionsOnLine = true;
                        }

                        if (_diableRemoveResultsWithUndefinedRegionsOnLine)
                            return;

                        learningRowResult.LearningCellResults.Remove(itemId);
                    }
                }
            }
        }
    }
}
