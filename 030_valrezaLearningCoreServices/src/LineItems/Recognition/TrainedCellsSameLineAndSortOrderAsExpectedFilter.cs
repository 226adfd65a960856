/*
 * Narrows the OCR candidates for one trained line-item cell by checking them against cells already
 * recognized in the same learning row. Filter runs four stages in a fixed order: same horizontal
 * line, same vertical line, above the cells that should follow, and below the cells that should
 * precede. It stops as soon as a stage leaves nothing. The two line stages also move the shared
 * expectedRegion, passed by ref, toward the matched positions. The two ordering stages compute
 * their lists of related trained cells once and store them on cellData, so later calls reuse those
 * lists.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using System.Drawing;
using System.Linq;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Holds no state of its own; anything kept between calls is stored on the cellData passed in.
    /// </summary>
    public class TrainedCellsSameLineAndSortOrderAsExpectedFilter
    {
        /// <summary>
        /// Each stage receives the previous stage's output, and an empty input or an empty
        /// intermediate result is returned at once. Only the two line stages change expectedRegion;
        /// the ordering stages take it by ref but leave it as it is.
        /// </summary>
        public IEnumerable<OcrItem> Filter(IEnumerable<OcrItem> possibleOcrItems, SinglePageResultReader reader, TrainedLineItemCellData cellData, LearningRowResult2 learningRowResult, int heightTolerance, int widthTolerance, ref Rectangle expectedRegion)
        {
            var matchItems = possibleOcrItems;
            if (!matchItems.Any())
                return matchItems;

            matchItems = FilterCellsThatAreNotOnSameLineHorizontalAsExpected(cellData, learningRowResult, matchItems, heightTolerance, reader.Page, ref expectedRegion);
            if (!matchItems.Any())
                return matchItems;

            matchItems = FilterCellsThatAreNotOnSameLineVerticalAsExpected(cellData, learningRowResult, matchItems, widthTolerance, reader.Page, ref expectedRegion);
            if (!matchItems.Any())
                return matchItems;

            // Despite its name, this stage keeps candidates that lie above the cells that should
            // follow. It runs before the stage that keeps candidates below the preceding cells.
            matchItems = FilterCellsThatAreNotAboveCellsAsExpected(reader, cellData, learningRowResult, matchItems, ref expectedRegion);
            if (!matchItems.Any())
                return matchItems;

            matchItems = FilterCellsThatAreNotBelowCellsAsExpected(reader, cellData, learningRowResult, matchItems, ref expectedRegion);
            return matchItems;
        }

        /// <summary>
        /// Anchors are recognized cells whose trained data matches an entry in
        /// CellsOnSameLineHorizontal. If an anchor is on the current page, only candidates in line
        /// with it pass. If anchors exist only on other pages, every candidate is rejected. If
        /// there are no anchors at all, the input passes unchanged.
        /// </summary>
        public IEnumerable<OcrItem> FilterCellsThatAreNotOnSameLineHorizontalAsExpected(
            TrainedLineItemCellData cellData,
            LearningRowResult2 learningRowResult,
            IEnumerable<OcrItem> matchItems,
            int heightTolerance,
            int currentPage,
            ref Rectangle expectedRegion
        )
        {
            // Runs before CellsOnSameLineHorizontal is read below, so the check sees whatever the
            // helper sets up for this cell and row.
            CellsOnSameHelper.InitCellsOnSameHorizontalLine(cellData, learningRowResult, heightTolerance);

            if (cellData.CellsOnSameLineHorizontal != null && cellData.CellsOnSameLineHorizontal.Any())
            {
                IList<LearningCellResult2> learningCellResults = learningRowResult.GetAllLearningCellResults();
                // Unlike the other stages, anchors are matched by field id and trained text
                // through IsSameTrainedLineItemCellData, not by reference.
                IEnumerable<LearningCellResult2> cellsOnSameLineOnSamePage = learningCellResults.Where(c => c.OcrItem.Page == currentPage && cellData.CellsOnSameLineHorizontal.Any(x => IsSameTrainedLineItemCellData(x, c)));
                var foundOnSamePage = cellsOnSameLineOnSamePage.Select(c => new { c.OcrItem.Line, c.OcrItem.Region }).ToList();
                if (foundOnSamePage.Any())
                {
                    var foundLines = foundOnSamePage.Select(c => c.Line).ToList();

                    var filteredMatchItems = new List<OcrItem>();
                    foreach (var matchItem in matchItems)
                    {
                        // A candidate on the exact OCR line of any anchor is kept outright.
                        // Otherwise it is kept if its top is similar, within heightTolerance, to
                        // the top of any anchor.
                        if (foundLines.Contains(matchItem.Line))
                        {
                            filteredMatchItems.Add(matchItem);
                        }
                        else if (foundOnSamePage.Any(c => c.Region.Top.IsSimilar(matchItem.Region.Top, heightTolerance)))
                        {
                            filteredMatchItems.Add(matchItem);
                        }
                    }

                    // Both bounds come from Region.Top, the smallest and largest anchor tops. For
                    // anchor tops 100 and 120 with a region height of 30, center is 110 and
                    // centerY is 125, while X stays as it was.
                    var top = foundOnSamePage.Min(c => c.Region.Top);
                    var bottom = foundOnSamePage.Max(c => c.Region.Top);
                    var center = (bottom + top) / 2;

                    int centerY = center + expectedRegion.Height / 2;
                    int pointX = expectedRegion.GetCenterPoint().X;
                    expectedRegion = expectedRegion.SetCenterPoint(new Point(pointX, centerY));

                    // The filtered list may be empty, and Filter then stops.
                    return filteredMatchItems;
                }

                // Only reached when no anchor is on the current page. An anchor recognized on
                // another page means this cell is not expected here, so an empty list is returned.
                IEnumerable<LearningCellResult2> cellsOnOtherPage = learningCellResults.Where(c => c.OcrItem.Page != currentPage && cellData.CellsOnSameLineHorizontal.Any(x => IsSameTrainedLineItemCellData(x, c)));
                var foundOnOtherPage = cellsOnOtherPage.Select(c => new { c.OcrItem.Line, c.OcrItem.Region }).ToList();
                if (foundOnOtherPage.Any())
                {
                    return new List<OcrItem>();
                }
            }

            // Reached when no horizontal anchors are trained or none was recognized.
            return matchItems;
        }

        /// <summary>
        /// A null result, or one without trained data, never matches.
        /// </summary>
        private static bool IsSameTrainedLineItemCellData(TrainedLineItemCellData x, LearningCellResult2 c)
        {
            var learningCellResult = c?.TrainedLineItemCellData;
            if (learningCellResult == null) return false;
            var y = (TrainedLineItemCellData)learningCellResult;
            var isSame = IsSameTrainedLineItemCellData(x, y);
            return isSame;
        }

        /// <summary>
        /// Two trained cells count as the same when FieldId and trained OCR text are equal; null on
        /// either side never matches.
        /// </summary>
        private static bool IsSameTrainedLineItemCellData(TrainedLineItemCellData x, TrainedLineItemCellData y)
        {
            if (x is null || y is null)
                return false;
            
            var b = x.FieldId == y.FieldId && x.OcrItem.Text == y.OcrItem.Text;
            return b;
        }

        /// <summary>
        /// Anchors are recognized cells on the current page whose trained data is, by reference, in
        /// CellsOnSameLineVertical, and only their left edges are used. There is no cross-page
        /// rejection here: with no anchor on this page, the input passes unchanged.
        /// </summary>
        public IEnumerable<OcrItem> FilterCellsThatAreNotOnSameLineVerticalAsExpected(
            TrainedLineItemCellData cellData,
            LearningRowResult2 learningRowResult,
            IEnumerable<OcrItem> matchItems,
            int widthTolerance,
            int currentPage,
            ref Rectangle expectedRegion
        )
        {
            CellsOnSameHelper.InitCellsOnSameVerticalLine(cellData, learningRowResult, widthTolerance);

            if (cellData.CellsOnSameLineVertical != null && cellData.CellsOnSameLineVertical.Any())
            {
                IList<LearningCellResult2> learningCellResults = learningRowResult.GetAllLearningCellResults();
                var foundOnSameLine = learningCellResults
                    .Where(c => c.OcrItem.Page == currentPage
                        && cellData.CellsOnSameLineVertical.Any(x => x == c.TrainedLineItemCellData))
                    .Select(c => c.OcrItem.Region.Left)
                    .ToList();

                if (foundOnSameLine.Any())
                {

                    // Keeps candidates whose left edge is similar, within widthTolerance, to the
                    // left edge of any anchor.
                    List<OcrItem> results = matchItems
                        .Where(c => foundOnSameLine.Any(x => x.IsSimilar(c.Region.Left, widthTolerance)))
                        .ToList();

                    // The new X comes from the kept candidates' left edges, not from the anchors'.
                    // For lefts 200 and 240 with a region width of 60, center is 220 and centerX
                    // is 250, with Y unchanged. If nothing is kept, the region stays as it was and
                    // an empty list is returned.
                    if (results.Any())
                    {
                        int leftBorder = results.Min(c => c.Region.Left);
                        int rightBorder = results.Max(c => c.Region.Left);
                        int center = (rightBorder + leftBorder) / 2;

                        int centerX = center + expectedRegion.Width / 2;
                        expectedRegion = expectedRegion.SetCenterPoint(new Point(centerX, expectedRegion.GetCenterPoint().Y));
                    }

                    matchItems = results;

                    return matchItems;
                }
            }

            return matchItems;
        }

        /// <summary>
        /// Keeps candidates whose MinLine is greater than the largest MinLine among recognized
        /// cells on this page that were trained above this cell.
        /// </summary>
        public IEnumerable<OcrItem> FilterCellsThatAreNotBelowCellsAsExpected(
            SinglePageResultReader reader,
            TrainedLineItemCellData cellData,
            LearningRowResult2 learningRowResult,
            IEnumerable<OcrItem> matchItems,
            ref Rectangle expectedRegion
        )
        {
            // Computed only while the list is null, then reused on later calls. It holds trained
            // cells with a smaller MinLine on the same page or on an earlier page, excluding
            // cellData itself and any cell in CellsOnSameLineHorizontal.
            if (cellData.AllCellsThatShouldBeAbove == null)
            {
                var allRelevantCells = learningRowResult.TrainedLineItem.Data.AllCells
                    .Where(c => (c.OcrItem != null)
                                && (((c.OcrItem.MinLine < cellData.OcrItem.MinLine) && (c.OcrItem.Page == cellData.OcrItem.Page)) || (c.OcrItem.Page < cellData.OcrItem.Page))
                                && c != cellData)
                    .Select(c => c)
                    .ToList();
                cellData.AllCellsThatShouldBeAbove = allRelevantCells.Where(c => cellData.CellsOnSameLineHorizontal == null || !cellData.CellsOnSameLineHorizontal.Contains(c)).ToList();
            }

            if (cellData.AllCellsThatShouldBeAbove != null && cellData.AllCellsThatShouldBeAbove.Any())
            {
                var learningCellResults = learningRowResult.GetAllLearningCellResults();
                var foundOnSamePage = learningCellResults
                    .Where(c => c.OcrItem.Page == reader.Page
                                && cellData.AllCellsThatShouldBeAbove.Any(x => x == c.TrainedLineItemCellData))
                    .Select(c => c.OcrItem.MinLine)
                    .ToList();

                if (foundOnSamePage.Any())
                {
                    // For above-cells recognized at MinLine 12 and 15, the border is 15: a
                    // candidate at 16 is kept and one at 15 is dropped.
                    var bottomBorderOfAboveCells = foundOnSamePage.Max();

                    var results =
                        matchItems
                            .Where(c => c.MinLine > bottomBorderOfAboveCells)
                            .ToList();

                    // The result is returned whether or not it is empty; an empty list ends
                    // Filter.
                    if (results.Any())
                    {
                        matchItems = results;
                        return matchItems;
                    }

                    matchItems = results;
                    return matchItems;
                }

                // Selects above-cells recognized on a page greater than the reader's page. Any
                // such hit removes every candidate on this page.
                var foundOnPreviousPage = learningCellResults
                    .Where(c => c.OcrItem.Page > reader.Page
                                && cellData.AllCellsThatShouldBeAbove.Any(x => x == c.TrainedLineItemCellData))
                    .Select(c => c.OcrItem.MinLine)
                    .ToList();

                if (foundOnPreviousPage.Any())
                {
                    matchItems = new List<OcrItem>();
                }
            }

            return matchItems;
        }

        /// <summary>
        /// Keeps candidates whose MinLine is less than the smallest MinLine among recognized cells
        /// on this page that were trained after this cell.
        /// </summary>
        public IEnumerable<OcrItem> FilterCellsThatAreNotAboveCellsAsExpected(
            SinglePageResultReader reader,
            TrainedLineItemCellData cellData,
            LearningRowResult2 learningRowResult,
            IEnumerable<OcrItem> matchItems,
            ref Rectangle expectedRegion
        )
        {
            // Computed only while the list is null, then reused on later calls. It holds trained
            // cells with a larger MinLine on the same page or on a later page, excluding cellData
            // itself and any cell in CellsOnSameLineHorizontal.
            if (cellData.AllCellsThatShouldBeFollowing == null)
            {
                var allRelevantCells = learningRowResult.TrainedLineItem.Data.AllCells
                    .Where(c => (c.OcrItem != null) && (((c.OcrItem.MinLine > cellData.OcrItem.MinLine) && (c.OcrItem.Page == cellData.OcrItem.Page)) || (c.OcrItem.Page > cellData.OcrItem.Page)) && c != cellData)
                    .Select(c => c)
                    .ToList();
                cellData.AllCellsThatShouldBeFollowing = allRelevantCells.Where(c => cellData.CellsOnSameLineHorizontal == null || !cellData.CellsOnSameLineHorizontal.Contains(c)).ToList();
            }

            if (cellData.AllCellsThatShouldBeFollowing != null && cellData.AllCellsThatShouldBeFollowing.Any())
            {
                var learningCellResults = learningRowResult.GetAllLearningCellResults();
                var foundOnSamePage = learningCellResults
                    .Where(c => c.OcrItem.Page == reader.Page
                                && cellData.AllCellsThatShouldBeFollowing.Any(x => x == c.TrainedLineItemCellData))
                    .Select(c => c.OcrItem.MinLine)
                    .ToList();

                if (foundOnSamePage.Any())
                {
                    // For following cells recognized at MinLine 30 and 34, the border is 30: a
                    // candidate at 29 is kept and one at 30 is dropped.
                    var topBorderOfBelowCells = foundOnSamePage.Min();

                    var results =
                        matchItems
                            .Where(c => c.MinLine < topBorderOfBelowCells)
                            .ToList();

                    if (results.Any())
                    {
                        matchItems = results;
                        return matchItems;
                    }

                    matchItems = results;
                    return matchItems;
                }

                // A following cell recognized on an earlier page than the reader's means no
                // candidate here can come before it, so all candidates are removed.
                var foundOnPreviousPage = learningCellResults
                    .Where(c => c.OcrItem.Page < reader.Page
                                && cellData.AllCellsThatShouldBeFollowing.Any(x => x == c.TrainedLineItemCellData))
                    .Select(c => c.OcrItem.MinLine)
                    .ToList();

                if (foundOnPreviousPage.Any())
                {
                    matchItems = new List<OcrItem>();
                }
            }

            return matchItems;
        }
    }
}
