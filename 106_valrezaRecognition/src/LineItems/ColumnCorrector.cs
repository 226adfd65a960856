/*
 * Re-aligns one line-item column on one page. It groups the column's recognised cells by similar
 * left edges and by similar right edges, then picks the dominant edge. Cells that sit off that
 * edge are replaced with better-aligned OCR groups from the same text line. CorrectColumn clusters
 * the cells, chooses the alignment, writes it to the configuration's HeaderAlignment and passes
 * each off-edge cluster to CorrectRows. CorrectRows searches the cell's OCR line, and for left
 * alignment it falls back on merged candidates built by GetItemsToCheck. CheckNonFittingRows
 * repeats the same clustering and alignment choice for a page reader that the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Extensions;
using valreza.ValbeNor.Recognition.RuleProvider;

namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// Each public method sets Page before doing any work, and CorrectRows reads Page again when it
    /// asks the finder for the column's right border.
    /// </summary>
    [Serializable]
    public class ColumnCorrector : RecognitionObjectBase
    {
        /// <summary>
        /// CorrectRows calls this without a null check, so it must be assigned before any
        /// correction runs.
        /// </summary>
        LineItemFinder lineItemFinder;
        /// <summary>
        /// Passed to the finder's right-border lookup together with the current Page.
        /// </summary>
        LineItemPageConfig pageConfig;

        public LineItemFinder LineItemFinder
        {
            get
            {
                return lineItemFinder;
            }
            set
            {
                lineItemFinder = value;
            }
        }
        public LineItemPageConfig PageConfig
        {
            get
            {
                return pageConfig;
            }
            set
            {
                pageConfig = value;
            }
        }


        /// <summary>
        /// Clusters the configured field's cells on the given page by left edge and by right edge,
        /// then makes the same alignment choice as CorrectColumn using the caller's page reader. It
        /// returns early when the column is missing, the reader is null, the page has no cells, or
        /// every cell shares both edges.
        /// </summary>
        public void CheckNonFittingRows(LineItemDataTable table, LineItemConfiguration configuration, int page, SinglePageResultReader singlePage)
        {
            LineItemDataColumn column = table.Columns[configuration.Fieldname];
            if (column != null)
            {
                int firstPage = column.FirstPage;
                int lastPage = column.LastPage;

                Page = page;
                int left = 0;
                int right = 0;

                if (singlePage != null)
                {
                    Dictionary<int, List<LineItemDataCell>> leftPoints = new Dictionary<int, List<LineItemDataCell>>();
                    // Sorting by left edge makes each cluster a run of neighbours. A cell joins
                    // the current cluster when its left edge is similar to the cluster's first
                    // (anchor) left, with the cell height passed as tolerance; otherwise it opens
                    // a new cluster keyed by its own left. A left of 0 means there is no anchor
                    // yet.
                    var cells = column.LinkedDataCells.Where(v => v.Page == page).OrderBy(v => v.Region.Left);
                    int count = cells.Count();
                    List<LineItemDataCell> tcells = null;
                    foreach (var cell in cells)
                    {
                        if (left != 0 && MathExtensions.IsSimilar(cell.Region.Left, left, cell.Region.Height))
                        {
                            tcells.Add(cell);
                        }
                        else
                        {
                            tcells = new List<LineItemDataCell>();
                            left = cell.Region.Left;
                            if (!leftPoints.ContainsKey(left))
                            {
                                leftPoints.Add(left, tcells);
                            }

                            tcells.Add(cell);
                        }
                    }

                    // Keeps the clusters that hold more than half of the cells. Because of integer
                    // division, 7 cells need a cluster of at least 4. Clusters never share a cell,
                    // so at most one key can pass.
                    var trows2 = leftPoints.Where(v => v.Value.Count > count / 2).Select(v => v.Key);
                    int max = 0;
                    if (leftPoints.Count > 0)
                    {
                        max = leftPoints.Values.Max(c => c.Count);
                    }

                    left = 0;
                    Dictionary<int, List<LineItemDataCell>> rightPoints = new Dictionary<int, List<LineItemDataCell>>();
                    cells = column.LinkedDataCells.Where(v => v.Page == page).OrderBy(v => v.Region.Right);
                    count = cells.Count();
                    tcells = null;
                    foreach (var cell in cells)
                    {
                        if (left != 0 && MathExtensions.IsSimilar(cell.Region.Right, left, cell.Region.Height))
                        {
                            tcells.Add(cell);
                        }
                        else
                        {
                            tcells = new List<LineItemDataCell>();
                            left = cell.Region.Right;
                            if (!rightPoints.ContainsKey(left))
                            {
                                rightPoints.Add(left, tcells);
                            }

                            tcells.Add(cell);
                        }
                    }

                    // Right-edge majority, found the same way as the left-edge one above.
                    var trows = rightPoints.Where(v => v.Value.Count > count / 2).Select(v => v.Key);
                    int max2 = 0;
                    if (rightPoints.Count > 0)
                    {
                        max2 = rightPoints.Values.Max(c => c.Count);
                    }

                    IEnumerable<int> trows1 = null;
                    Dictionary<int, List<LineItemDataCell>> dicToUse = null;

                    // Both edges form a single cluster that contains every cell, so the column is
                    // already aligned.
                    if (max2 == max && max2 == count)
                    {
                        return;
                    }
                    else if (max2 == 0 && max == 0)
                    {
                        return;
                    }
                    else
                    {
                        // Eighty percent of the cells, rounded down. With 10 cells, both edges
                        // need clusters of 8 or more.
                        int fit = count * 4 / 5;
                        if (fit <= max2 && fit <= max && trows.Any() && configuration.HeaderAlignment != BorderStyle.Left)
                        {
                            dicToUse = rightPoints;
                            trows1 = trows2;
                        }
                        else if (max2 > max)
                        {
                            dicToUse = rightPoints;
                            trows1 = trows;
                        }
                        else
                        {
                            dicToUse = leftPoints;
                            trows1 = trows2;
                        }

                        if (trows1.Any())
                        {
                            left = trows1.ElementAt(0);
                            foreach (var item in dicToUse)
                            {
                                if (item.Key == left)
                                {
                                    // ok, no need to correct this column, it is fully alligend to the right
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Corrects the configured field's column on one page, using the OCR results for that page.
        /// It clusters the cells by edge, chooses Left, Right or two-sided alignment, and stores
        /// that choice in configuration.HeaderAlignment. It then re-picks the cells in every
        /// cluster that misses the reference edge.
        /// </summary>
        public void CorrectColumn(LineItemDataTable table, LineItemConfiguration configuration, int page, bool runForSentence = false)
        {
            LineItemDataColumn column = table.Columns[configuration.Fieldname];

            // Correction is opt-in per configuration. Nothing is touched when it is disabled, not
            // even the header alignment.
            if (!configuration.EnableCorrection) return;

            if (column != null)
            {
                bool hasTableHeaderCell = false;
                // A Notes field that already has a header-recognised cell is only processed on the
                // sentence pass (runForSentence true). The flag also enables the stricter guard in
                // the correction loop.
                if (configuration.Fieldtype == FieldType.Notes && column.LinkedDataCells.Where(c => c.RecognitionType == RecognitionType.Header).Any())
                {
                    hasTableHeaderCell = true;

                    if (!runForSentence) return;
                }

                int firstPage = column.FirstPage;
                int lastPage = column.LastPage;

                Page = page;
                int left = 0;
                int right = 0;
                Border headerAlignment = Border.Left;
                // Without OCR data for the page there is nothing to search, so no change is made.
                SinglePageResultReader singlePage = ocrResults.GetPage(page);
                if (singlePage != null)
                {
                    Dictionary<int, List<LineItemDataCell>> leftPoints = new Dictionary<int, List<LineItemDataCell>>();
                    // Same left-edge clustering as in CheckNonFittingRows. The anchor is the first
                    // left of each run, and the cell height is the tolerance.
                    var cells = column.LinkedDataCells.Where(v => v.Page == page).OrderBy(v => v.Region.Left);
                    int count = cells.Count();
                    List<LineItemDataCell> tcells = null;
                    foreach (var cell in cells)
                    {
                        if (left != 0 && MathExtensions.IsSimilar(cell.Region.Left, left, cell.Region.Height))
                        {
                            tcells.Add(cell);
                        }
                        else
                        {
                            tcells = new List<LineItemDataCell>();
                            left = cell.Region.Left;
                            if (!leftPoints.ContainsKey(left))
                            {
                                leftPoints.Add(left, tcells);
                            }

                            tcells.Add(cell);
                        }
                    }

                    // Left-edge majority key: more than half the cells, so at most one key
                    // qualifies.
                    var trows2 = leftPoints.Where(v => v.Value.Count > count / 2).Select(v => v.Key);
                    int max = 0;
                    if (leftPoints.Count > 0)
                    {
                        max = leftPoints.Values.Max(c => c.Count);
                    }

                    left = 0;
                    Dictionary<int, List<LineItemDataCell>> rightPoints = new Dictionary<int, List<LineItemDataCell>>();
                    // Right edges are clustered the same way; the variable left is reused as the
                    // right-edge anchor.
                    cells = column.LinkedDataCells.Where(v => v.Page == page).OrderBy(v => v.Region.Right);
                    count = cells.Count();
                    tcells = null;
                    foreach (var cell in cells)
                    {
                        if (left != 0 && MathExtensions.IsSimilar(cell.Region.Right, left, cell.Region.Height))
                        {
                            tcells.Add(cell);
                        }
                        else
                        {
                            tcells = new List<LineItemDataCell>();
                            left = cell.Region.Right;
                            if (!rightPoints.ContainsKey(left))
                            {
                                rightPoints.Add(left, tcells);
                            }

                            tcells.Add(cell);
                        }
                    }

                    var trows = rightPoints.Where(v => v.Value.Count > count / 2).Select(v => v.Key);
                    int max2 = 0;
                    if (rightPoints.Count > 0)
                    {
                        max2 = rightPoints.Values.Max(c => c.Count);
                    }

                    IEnumerable<int> trows1 = null;
                    Dictionary<int, List<LineItemDataCell>> dicToUse = null;

                    // Every cell lies in one cluster on both edges, so there is nothing to
                    // correct.
                    if (max2 == max && max2 == count)
                    {
                        return;
                    }
                    else if (max2 == 0 && max == 0)
                    {
                        return;
                    }
                    else
                    {
                        // With 10 cells, fit is 8. Both edges must reach that size for the
                        // two-sided case.
                        var fit = count * 4 / 5;
                        // Two-sided case: both edges hold at least 80 percent of the cells, a
                        // right-edge majority exists, and the configuration is not plain Left. The
                        // right-edge clusters are walked, the left-edge majority supplies the main
                        // border, and the right-edge majority becomes the second border.
                        if (fit <= max2 && fit <= max && trows.Any() && configuration.HeaderAlignment != BorderStyle.Left)
                        {
                            dicToUse = rightPoints;
                            trows1 = trows2;
                            headerAlignment = Border.Right;
                            right = trows.ElementAt(0);
                        }
                        else if (max2 > max)
                        {
                            // The right edge has the larger cluster, so right alignment is used
                            // with the right-edge majority.
                            dicToUse = rightPoints;
                            trows1 = trows;
                            headerAlignment = Border.Right;
                        }
                        else if (max2 > 0 && column.ColumnName == "TotalPrice")
                        {
                            // Reached only when the left cluster is at least as large. Any cell
                            // yields a right cluster, so TotalPrice always ends up right-aligned
                            // here.
                            dicToUse = rightPoints;
                            trows1 = trows;
                            headerAlignment = Border.Right;
                        }
                        else
                        {
                            // Every other column where the left cluster is at least as large uses
                            // the left edge.
                            dicToUse = leftPoints;
                            trows1 = trows2;
                            headerAlignment = Border.Left;
                        }

                        // Without a majority cluster there is no reference edge, so neither the
                        // alignment nor any cell is changed.
                        if (trows1.Any())
                        {
                            // Branch order matters. headerAlignment here is only Left or Right.
                            // Border.Left is 0, so values are compared directly; Right with a
                            // right border set is the two-sided case, Right without one is a plain
                            // right alignment.
                            if (headerAlignment == Border.Right && right != 0)
                            {
                                configuration.HeaderAlignment = BorderStyle.Right | BorderStyle.Left;
                            }
                            else if (headerAlignment == Border.Left)
                            {
                                configuration.HeaderAlignment = BorderStyle.Left;
                            }
                            else if ((headerAlignment & Border.Right) == Border.Right)
                            {
                                configuration.HeaderAlignment = BorderStyle.Right;
                            }
                            else if ((headerAlignment & Border.Center) == Border.Center)
                            {
                                configuration.HeaderAlignment = BorderStyle.Center;
                            }

                            // The majority key is the reference border. Each other key in the
                            // chosen dictionary is passed to CorrectRows as a misaligned cluster.
                            left = trows1.ElementAt(0);
                            // Size of the largest cluster, used only by the Notes header guard
                            // below.
                            int maxRowsInOneCluste = dicToUse.Max(x => x.Value.Count);
                            foreach (var item in dicToUse)
                            {
                                if (item.Key == left)
                                {
                                    // ok, no need to correct this column, it is fully alligend to the right
                                }
                                else
                                {
                                    if (hasTableHeaderCell)
                                    {
                                        // For Notes with a header cell, the whole method ends if a
                                        // misaligned cluster has more than two cells or the
                                        // largest cluster has fewer than four. Clusters corrected
                                        // earlier in the dictionary's enumeration stay corrected.
                                        if (item.Value.Count > 2 || maxRowsInOneCluste < 4)
                                        {
                                            return;
                                        }
                                    }

                                    // border2 is non-zero only in the two-sided case. In that case
                                    // candidates must match both the left and right borders.
                                    CorrectRows(item.Value, left, headerAlignment, singlePage, configuration, right);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each cell in a misaligned cluster, it searches that cell's OCR line for an
        /// unrecognised short group lying on the reference border. The widest such group inside the
        /// column's right border is added to the row as a Corrected cell. When no group fits, the
        /// original OCR item is kept.
        /// </summary>
        private void CorrectRows(IEnumerable<LineItemDataCell> cells, int border, Border borderStyle, SinglePageResultReader singlePage, LineItemConfiguration configuration, int border2)
        {
            if (cells != null && cells.Count() > 0)
            {
                LineItemDataRow row = cells.ElementAt(0).ParentRow;
                OcrLine line = null;

                // Looked up once per cluster through the first cell's table. A result of 0 turns
                // off the right-border filter further down.
                int rightBorder = lineItemFinder.GetRightBorder(0, this.Page, pageConfig, row.DataTable, configuration.Fieldname);

                foreach (var cell in cells)
                {
                    // Cells without a linked OCR item have no line to search and are left as they
                    // are.
                    if (cell.LinkedOcrItem != null)
                    {
                        row = cell.ParentRow;
                        line = singlePage.GetLine(cell.LinkedOcrItem.Line);

                        if (line != null && row != null)
                        {
                            // The flag is cleared before the lazy queries below are evaluated, so
                            // the cell's own item can be chosen again if it lies on the border. It
                            // is set back when no candidate is found.
                            cell.LinkedOcrItem.Recognized = false;
                            int height = cell.Region.Height;

                            IEnumerable<OcrItem> items = null;

                            // Each candidate must match the alignment's edge, or both edges in the
                            // two-sided case, within the cell height. Notes fields skip the
                            // configuration check so that free text is accepted.
                            if (borderStyle == Border.Right && border2 != 0)
                            {
                                items = line.InnerShortGroups.Where(v => !v.Recognized && v.Region.Left.IsSimilar(border, height) && v.Region.Right.IsSimilar(border2, height) && (configuration.Fieldtype == FieldType.Notes || v.CheckAgaintLineItemConfiguration(configuration)));
                            }
                            else if (borderStyle == Border.Left)
                            {
                                items = line.InnerShortGroups.Where(v => !v.Recognized && v.Region.Left.IsSimilar(border, height) && (configuration.Fieldtype == FieldType.Notes || v.CheckAgaintLineItemConfiguration(configuration)));
                                // When no single group starts at the border, merged candidates
                                // from GetItemsToCheck are tried with the same filter.
                                if (items == null || items.Count() == 0)
                                {
                                    List<OcrItem> toCheck = GetItemsToCheck(line, border, cell);

                                    if (toCheck != null)
                                    {
                                        items = toCheck.Where(v => !v.Recognized && v.Region.Left.IsSimilar(border, height) && (configuration.Fieldtype == FieldType.Notes || v.CheckAgaintLineItemConfiguration(configuration)));
                                    }
                                }
                            }
                            else if ((borderStyle & Border.Right) == Border.Right)
                            {
                                items = line.InnerShortGroups.Where(v => !v.Recognized && v.Region.Right.IsSimilar(border, height) && (configuration.Fieldtype == FieldType.Notes || v.CheckAgaintLineItemConfiguration(configuration)));
                            }
                            else if ((borderStyle & Border.Center) == Border.Center)
                            {
                                // Center matching compares each group's horizontal midpoint to the
                                // border.
                                items = line.InnerShortGroups.Where(v => !v.Recognized && v.Region.GetHorizontalCenterPosition().IsSimilar(border, height) && (configuration.Fieldtype == FieldType.Notes || v.CheckAgaintLineItemConfiguration(configuration)));
                            }

                            if (items != null && items.Any())
                            {
                                if (rightBorder != 0)
                                {
                                    // Candidates must end before the column's right border. The
                                    // widest one is preferred, because it covers the most text at
                                    // that position.
                                    items = items.Where(v => v.Region.Right < rightBorder).OrderByDescending(v => v.Region.Width);
                                }
                                else
                                {
                                    items = items.OrderByDescending(v => v.Region.Width);
                                }
                                if (items.Any())
                                {
                                    // Only the first, widest candidate becomes the new cell.
                                    var dc = items.ElementAt(0).CreateDataCell(RecognitionType.Corrected, RecognitionSource.FirstByColumn, configuration.Fieldname);

                                    if ((borderStyle & Border.Left) == 0 && FieldType.Notes == configuration.Fieldtype)
                                    {
                                        // A Notes cell is extended rightward into a sentence up to
                                        // the column's right border on this page. Its text is
                                        // replaced by the extended text, and the cell is flagged
                                        // as widened.
                                        int right = row.DataTable.GetRightBorderFrom(row.DataTable.Columns[configuration.Fieldname], singlePage.Page);
                                        dc.LinkedOcrItem = dc.LinkedOcrItem.FillSentenceRight(singlePage, right, configuration.AllowWideDistances);
                                        dc.Text = dc.LinkedOcrItem.Text;
                                        dc.Widened = true;
                                    }

                                    row.AddDataCell(configuration.Fieldname, dc, true);
                                }
                            }
                            else
                            {
                                // Nothing better was found, so the original item is marked
                                // recognised again.
                                cell.LinkedOcrItem.Recognized = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds combined candidates for a left-aligned cell whose text starts to the right of the
        /// border. Take the first unrecognised short group near the border: if the next short group
        /// starts exactly at the cell's left, the group and the cell's text are joined into one
        /// item. Up to two further items that follow closely to the right are then each joined onto
        /// that merged item as separate candidates.
        /// </summary>
        private List<OcrItem> GetItemsToCheck(OcrLine line, int border, LineItemDataCell cell)
        {
            List<OcrItem> retVal = new List<OcrItem>();
            var aFactItems = line.InnerShortGroups.Where(v => !v.Recognized && v.Region.Left.IsSimilar(border, cell.Region.Height));
            if (aFactItems != null && aFactItems.Any())
            {
                
                OcrItem aFactCell = aFactItems.ElementAt(0);
                OcrItem mergedItem = null;

                // The merge needs the group directly after the border group to begin exactly where
                // the cell begins. Only then are the two treated as one split value.
                int tempOcrItemIndex = line.InnerShortGroups.IndexOf(aFactCell);
                if (tempOcrItemIndex + 1 < line.InnerShortGroups.Count &&
                    line.InnerShortGroups[tempOcrItemIndex + 1].Region.Left == cell.Region.Left)
                {
                    mergedItem = new OcrItem();
                    mergedItem.Page = cell.Page;
                    mergedItem.Text = aFactCell.Text + " " + cell.Text;
                    mergedItem.Region = aFactCell.Region.ConnectRectangle(cell.Region);
                    retVal.Add(mergedItem);
                }

                if (mergedItem != null)
                {
                    // Items are taken from the line's InnerItems, and only those that start to the
                    // right of the cell.
                    IEnumerable<OcrItem> nextItems = line.InnerItems.Where(c => c.Region.Left > cell.Region.Right);
                    int counter = 0;

                    foreach (OcrItem item in nextItems)
                    {
                        // Stops after two extra candidates. Items that are too far away are
                        // skipped without counting.
                        if (counter == 2)
                        {
                            break;
                        }

                        // A recognised item ends the run, so an extension never reaches into text
                        // that is already claimed.
                        if (item.Recognized)
                        {
                            break;
                        }

                        // The gap is measured from the merged item, not from the last extension.
                        // With a merged height of 20, an item must start less than 40 units past
                        // its right edge. Each extension adds only one item to the merged text.
                        if (item.Region.Left - mergedItem.Region.Right < mergedItem.Region.Height * 2)
                        {
                            OcrItem nextItemCell = new OcrItem();
                            nextItemCell.Page = cell.Page;
                            nextItemCell.Text = mergedItem.Text + " " + item.Text;
                            nextItemCell.Region = item.Region.ConnectRectangle(mergedItem.Region);
                            retVal.Add(nextItemCell);
                            counter++;
                        }
                    }
                }
            }

            // Returns an empty list, never null, when no merge took place.
            return retVal;
        }

        public ColumnCorrector()
		{
		}
    }
}
