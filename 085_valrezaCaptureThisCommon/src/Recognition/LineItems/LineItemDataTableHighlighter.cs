/*
 * Builds the list of coloured highlight regions for one page of a line-item table. Linked column
 * headers come first in cyan. Then, row by row, each row's box is followed by its cells. Each cell
 * also gets a box for every OCR item its lookup result matched. Headers and rows carry empty
 * labels, while cell boxes carry the cell's field name.
 */
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Lookup.Completion;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public class LineItemDataTableHighlighter
    {
        public List<HighlightRegion> GetHighlightRegions(LineItemDataTable table, int page)
        {
            var regions = new List<HighlightRegion>();
            foreach (var column in table.Columns)
            {
                // Headers face no page-greater-than-zero check, unlike rows, so they are matched
                // only by equal page number.
                if (column.LinkedHeader != null && column.LinkedHeader.Page == page)
                {
                    regions.Add(new HighlightRegion("", column.LinkedHeader.Region, Color.Cyan, column.LinkedHeader.Page));
                }
            }
            foreach (var row in table.Rows)
            {
                // A page of zero or less yields no row or cell regions at all.
                if (page <= 0 || row.Page != page)
                {
                    continue;
                }
                if (row.GoodRow)
                {
                    // Good rows alternate between two colours by index parity, so row 4 and row 5
                    // get different shades. Rows that are not good always get the incomplete-row
                    // colour.
                    var lineColor = row.Index % 2 == 0
                        ? ColorLibrary.lineItem_rowRegionOnViewer
                        : ColorLibrary.lineItem_rowRegionOnViewer2;

                    regions.Add(new HighlightRegion("", row.Region(page), lineColor, page));
                }
                else
                {
                    regions.Add(new HighlightRegion("", row.Region(page), ColorLibrary.LineItem_IncompleteRow, page));
                }
                foreach (var cell in row)
                {
                    // The row check filters only the row's page, so each cell is checked again and
                    // off-page cells are skipped.
                    if (cell.Page != page)
                    {
                        continue;
                    }
                    regions.Add(new HighlightRegion(cell.FieldName,
                                                    cell.Region,
                                                    ColorLibrary.lineItem_cellRegionOnViewer,
                                                    cell.Page));

                    if (cell.LookupViewResult != null && cell.LookupViewResult.Inputs != null)
                    {
                        foreach (ConditionToCheckInput input in cell.LookupViewResult.Inputs)
                        {
                            if (input != null && input.MatchedOcrItems != null && input.MatchedOcrItems.Count > 0)
                            {
                                foreach (valreza.AF.Common.PageOcr.OcrItem ocrItem in input.MatchedOcrItems)
                                {
                                    // These boxes take the OCR item's own page, not the requested
                                    // one. So a matched item may be added even though it lies on
                                    // another page.
                                    regions.Add(new HighlightRegion(cell.FieldName,
                                                                    ocrItem.Region,
                                                                    ColorLibrary.lineItem_cellRegionOnViewer,
                                                                    ocrItem.Page));
                                }
                            }
                        }
                    }
                }
            }
            return regions;
        }
    }
}
