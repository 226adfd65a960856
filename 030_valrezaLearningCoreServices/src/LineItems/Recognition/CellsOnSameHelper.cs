/*
 * Builds, for one trained line-item cell, the lists of other cells of the same trained line item
 * that share its row or its column, judged from OCR positions. Each method fills its list only
 * while that list is still null and the cell has an OcrItem with a nonzero Line. The cell itself
 * is always left out of its own list.
 */
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class CellsOnSameHelper
    {
        public static void InitCellsOnSameHorizontalLine(TrainedLineItemCellData cellData, LearningRowResult2 learningRowResult, int heightToleranceByConfig)
        {
            //is on same Line
            if (cellData.CellsOnSameLineHorizontal == null && cellData.OcrItem != null && cellData.OcrItem.Line != 0)
            {
                int maxHeight = learningRowResult.TrainedLineItem.Data.AllCells.Where(x => x.OcrItem != null).Max(x => x.OcrItem.Region.Height);
                int minHeight = learningRowResult.TrainedLineItem.Data.AllCells.Where(x => x.OcrItem != null).Min(x => x.OcrItem.Region.Height);

                // The tolerance is first capped at the smallest OCR region height among the cells
                // and then raised to at least 100, so the floor wins over the cap. For example, a
                // config value of 300 and a smallest height of 80 give 80, which is then raised to
                // 100.
                int heightTolerance = heightToleranceByConfig;
                if (heightTolerance > minHeight)
                {
                    heightTolerance = minHeight;
                }

                if (heightTolerance < 100)
                {
                    heightTolerance = 100;
                }

                // A cell counts as on the same row when its MinLine equals this cell's MinLine or
                // when IsSimilar finds its top edge close to this cell's top edge within the
                // tolerance. Cells without an OcrItem are skipped.
                var cellsAtSameLine =
                    learningRowResult.TrainedLineItem.Data.AllCells.Where(
                        c => c.OcrItem != null &&
                             (c.OcrItem.MinLine == cellData.OcrItem.MinLine ||
                              c.OcrItem.Region.Top.IsSimilar(cellData.OcrItem.Region.Top, heightTolerance)) &&
                             c != cellData).ToList();

                cellData.CellsOnSameLineHorizontal = cellsAtSameLine;
            }
        }

        public static void InitCellsOnSameVerticalLine(TrainedLineItemCellData cellData, LearningRowResult2 learningRowResult, int widthTolerance)
        {
            if (cellData.CellsOnSameLineVertical == null && cellData.OcrItem != null && cellData.OcrItem.Line != 0)
            {
                // A column match compares only the left edges. It uses the tolerance exactly as
                // passed in, with none of the capping or flooring applied to rows.
                var allCellsOnSameLine =
                   learningRowResult.TrainedLineItem.Data.AllCells.Where(
                       c => c.OcrItem != null &&
                            c.OcrItem.Region.Left.IsSimilar(cellData.OcrItem.Region.Left, widthTolerance)
                            && c != cellData).ToList();

                cellData.CellsOnSameLineVertical = allCellsOnSameLine;
            }
        }
    }
}
