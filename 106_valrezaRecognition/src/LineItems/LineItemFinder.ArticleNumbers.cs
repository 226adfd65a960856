/*
 * Finds and completes the article-number column of the line-item table for one page of OCR
 * results. FillArticleNumber is the entry point here. When the column has no cells yet, it first
 * runs FindWidestArticleNumber, which collects validator-approved short groups from each row's
 * first line (or, on a second pass, from the line below), groups them by left border and passes
 * the groups to CheckGroupedArticleNumbers, which writes cells and extends the column to the
 * remaining rows. FillArticleNumber then widens or realigns the existing cells against the header
 * and the column's dominant left edge. CheckArticleNumberAlignAndFillColumn separately fills empty
 * rows when every existing article cell on the page shares one left edge. All of these methods
 * share dataTable, articleNumberColumn and the reader's word list.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Validation;
using valreza.Data;
using static valreza.Data.DatabaseExtensions;
using valreza.Data.Logging;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Recognition.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace valreza.Recognition.LineItems
{
    public partial class LineItemFinder : RecognitionBase
    {
        #region Article number

        /// <summary>
        /// Fills rows on the reader's page that have no article-number cell, using the position of
        /// the rows that do have one. It runs in two phases: first it measures and checks
        /// alignment, then it searches the page's words for each empty row.
        /// </summary>
        private void CheckArticleNumberAlignAndFillColumn(SinglePageResultReader reader)
        {
            // These guards return before the first row is indexed, so an empty table or an unset
            // column name leaves the table unchanged.
            if (dataTable.Rows.Count == 0) return;
            if (string.IsNullOrEmpty(articleNumberColumn)) return;
            int left = 0, found = 0, right = 0;
            if (dataTable.Rows[0] == null) return;
            if (dataTable.Rows[0].LinkedDataCells.Count == 0) return;
            // The smallest cell height of the first row is used as the tolerance unit for every
            // position comparison below.
            var firstCell = dataTable.Rows[0].LinkedDataCells.OrderBy(c => c.Region.Height).FirstOrDefault();
            if (firstCell == null) return;
            int height = firstCell.Region.Height;
            List<int> useRowIndizes = new List<int>();
            // In the first phase, left holds the first article cell's left edge and right ends up
            // as the right edge of the last article cell seen on the page.
            foreach (LineItemDataRow row in dataTable.Rows)
            {
                if (row.Page == reader.Page)
                {
                    LineItemDataCell cell = row[articleNumberColumn];
                    if (cell != null)
                    {
                        if (left == 0) left = cell.Region.Left;
                        right = cell.Region.Right;

                        // A single article cell whose left edge is not within one cell height of
                        // the first one aborts the whole method, so nothing is filled on a page
                        // with ragged article cells.
                        if (left.IsSimilar(cell.Region.Left, height))
                        {
                            found++;
                        }
                        else
                        {
                            //wenn einmal nicht übereinstimmt - nicht mehr zuordnen.
                            return;
                        }
                    }
                    else
                    {
                        // Empty rows are only collected here; they are filled after every article
                        // cell on the page has passed the alignment check.
                        useRowIndizes.Add(row.Index);
                    }
                }
            }

            foreach (int index in useRowIndizes)
            {
                // row.Index is used as a position in dataTable.Rows, so row indexes must match
                // their position in the collection.
                LineItemDataRow row = dataTable.Rows[index];
                // With at least two aligned cells, the column's left edge is considered reliable,
                // and a word starting at that edge is taken. With one or none, the search falls
                // back to the word that starts where the last article cell ended.
                if (found > 1)
                {
                    //in Zelle mit der Breite
                    if (row != null)
                    {
                        // The bottom of the row's first OCR line anchors the vertical match.
                        int bottom = reader.GetLine(row.FirstLine).Region.Bottom;
                        var Iword = reader.Words.Where(v => v.Region.Left.IsSimilar(left, height));
                        // The vertical tolerance is height / 3 * 2 in integer arithmetic: a height
                        // of 20 gives 20 / 3 = 6, then 6 * 2 = 12 pixels. Words already marked
                        // Recognized are skipped so that no word is reused.
                        var word = Iword.FirstOrDefault(v => !v.Recognized && v.Region.Bottom.IsSimilar(bottom, height / 3 * 2));

                        if (word != null)
                        {
                            dataTable.Rows[index].AddDataCell(articleNumberColumn, word.CreateDataCell(
                                            RecognitionType.ArticleNumber,
                                            RecognitionSource.NormalOcr), true);
                        }
                    }
                }
                else
                {
                    //im ersten Wort vor der Zelle
                    if (right != 0)
                    {
                        // right stays 0 when no article cell was found on the page, so the branch
                        // above skips this search in that case.
                        int bottom = reader.GetLine(row.FirstLine).Region.Bottom;
                        int line = row.FirstLine;
                        // Here the horizontal tolerance is twice the height, and a word counts if
                        // it sits on the row's first line or near its bottom, and if its text
                        // passes IsArticleNumber.
                        var words = reader.Words.Where(v => !v.Recognized && v.Region.Left.IsSimilar(right, height * 2) && (v.Line == line || v.Region.Bottom.IsSimilar(bottom, height / 3 * 2)) && v.Text.IsArticleNumber());
                        if (words != null && words.Any())
                        {
                            dataTable.Rows[index].AddDataCell(articleNumberColumn, words.ElementAt(0).CreateDataCell(
                                    RecognitionType.ArticleNumber,
                                    RecognitionSource.NormalOcr), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the page-level driver for the article-number column. It seeds the column when it
        /// is empty, then adjusts the existing cells.
        /// </summary>
        private void FillArticleNumber(LineItemPageConfig pageConfigs, SinglePageResultReader reader)
        {
            if (!string.IsNullOrEmpty(articleNumberColumn))
            {
                LineItemDataColumn column = dataTable.Columns[articleNumberColumn];
                // The column is seeded only when it has no cells at all. A column that already has
                // some cells skips straight to the adjustment phase.
                if (column != null && column.CellCount == 0)
                {
                    FindWidestArticleNumber(reader, pageConfigs.HeaderFinder);
                }

                // The adjustment below runs only when the column's configuration has a field
                // validator, allows finding articles without a header, and the global
                // Configuration flag is also set.
                LineItemConfiguration sentenceConfiguration = lineItemConfiguration.FirstOrDefault(c => c.Fieldname == articleNumberColumn);

                if (sentenceConfiguration != null && sentenceConfiguration.FieldValidator != null &&
                    sentenceConfiguration.FindArticleWithoutHeader && Configuration.FindArticleNumberWithoutHeader)
                {
                    Rectangle headerRect = Rectangle.Empty;
                    int lastCellRight = 0;
                    int headerLeft = 0;
                    if (pageConfigs.HeaderFinder != null)
                    {
                        // The header field linked to the column gives the left bound for rows
                        // below the header. If it is not found, headerLeft stays 0 and no left
                        // bound applies.
                        var rect = pageConfigs.HeaderFinder.GetHeaderField(sentenceConfiguration.LinkedHeader, reader.Page);
                        if (rect != null)
                        {
                            headerRect = rect.Region;
                            headerLeft = rect.Region.Left;
                        }
                    }
                    foreach (LineItemDataRow row in dataTable.Rows)
                    {
                        if (row.Page == reader.Page)
                        {
                            if (row[articleNumberColumn] != null)
                            {
                                // Rows whose top lies above the header's top are passed a left
                                // bound of 0, because the header edge does not apply to them.
                                if (headerRect != Rectangle.Empty && row.Region(reader.Page).Top < headerRect.Top)
                                {
                                    FillArticleNumber(row[articleNumberColumn], reader, 0, lastCellRight);
                                }
                                else
                                {
                                    FillArticleNumber(row[articleNumberColumn], reader, headerLeft, lastCellRight);
                                }
                                // lastCellRight carries the previous row's article-cell right edge
                                // into the next call, so each row is adjusted relative to the row
                                // above it.
                                lastCellRight = row[articleNumberColumn].Region.Right;
                            }
                        }
                    }

                    var colum = dataTable.Columns[articleNumberColumn];
                    if (colum != null)
                    {
                        // A column region whose left edge is 0 is treated as having no usable
                        // position, and the realignment is skipped.
                        int left = colum.Region(reader.Page).Left;
                        if (left != 0)
                        {
                            // Despite the names, rightCells counts the cells aligned with the
                            // column's left edge and leftCells counts those that are not, each
                            // within its own cell height.
                            int rightCells = colum.LinkedDataCells.Where(c => c.Page == reader.Page && c.Region.Left.IsSimilar(left, c.Region.Height)).Count();
                            int leftCells = colum.LinkedDataCells.Where(c => c.Page == reader.Page && !c.Region.Left.IsSimilar(left, c.Region.Height)).Count();
                            // Realignment runs when the aligned cells clearly dominate. For
                            // example, 4 aligned cells qualify on their own; 2 aligned against 1
                            // unaligned also qualify. With 0 unaligned there is nothing to move,
                            // which the leftCells != 0 test covers.
                            if (rightCells > 3 || (leftCells != 0 && rightCells > 1 && rightCells > leftCells))
                            {
                                foreach (LineItemDataRow row in dataTable.Rows)
                                {
                                    if (row.Page == reader.Page)
                                    {
                                        // Only cells whose left edge is off the column edge are
                                        // passed to FillArticleLeft. Cells above the header again
                                        // get a bound of 0.
                                        if (row[articleNumberColumn] != null && !row[articleNumberColumn].Region.Left.IsSimilar(left, row[articleNumberColumn].Region.Height))
                                        {
                                            if (headerRect != Rectangle.Empty && row.Region(reader.Page).Top < headerRect.Top)
                                            {
                                                FillArticleLeft(row[articleNumberColumn], reader, 0);
                                            }
                                            else
                                            {
                                                FillArticleLeft(row[articleNumberColumn], reader, left);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (Testmode)
                    {
                        AddDetail("Table after filling up article number", detail, dataTable, reader.Page, reader);
                    }
                }
            }
        }

        /// <summary>
        /// Seeds an empty article-number column on the reader's page by looking for the widest text
        /// group that validates as an article number on each row. It returns as soon as one
        /// grouping has been written.
        /// </summary>
        private void FindWidestArticleNumber(SinglePageResultReader reader, LineItemHeaderFinder headerFInder)
        {

            if (useLearning)
            {
            }
            else
            {

                // When SimpleDmsChecker.IsDms matches this literal for the result file, no seeding
                // happens.
                if (SimpleDmsChecker.IsDms("Garsatix 1", Results.FileName, null))
                {
                    return;
                }

                // sentenceHeader is the left edge of the first configured sentence header on this
                // page, or 0 when it is unknown. CheckGroupedArticleItems uses it to reject
                // header-aligned groups with the wrong count.
                int sentenceHeader = 0;
                if (headerFInder != null)
                {
                    if (sentenceConfigurations != null && sentenceConfigurations.Any())
                    {
                        string firstSentenceHeader = sentenceConfigurations.ElementAt(0).LinkedHeader;
                        if (!string.IsNullOrEmpty(firstSentenceHeader))
                        {
                            var rect = headerFInder.GetHeaderField(firstSentenceHeader, reader.Page);
                            if (rect != null)
                            {
                                sentenceHeader = rect.Region.Left;
                            }
                        }
                    }
                }

                if (!string.IsNullOrEmpty(articleNumberColumn))
                {
                    LineItemConfiguration sentenceConfiguration = lineItemConfiguration.FirstOrDefault(c => c.Fieldname == articleNumberColumn);

                    if (sentenceConfiguration != null && sentenceConfiguration.FieldValidator != null &&
                        sentenceConfiguration.FindArticleWithoutHeader && Configuration.FindArticleNumberWithoutHeader)
                    {
                        // If the column already has more than one cell on this page, seeding is
                        // skipped.
                        if (dataTable.Columns[articleNumberColumn].Where(c => c.Page == reader.Page).Count() > 1)
                        {
                            return;
                        }

                        IFieldValidator validator = sentenceConfiguration.FieldValidator as IFieldValidator;

                        List<OcrItem> greatestArticleCandidates = new List<OcrItem>();
                        // numberOfGroupCells ends up as the number of rows on the page that have
                        // no article cell; the grouping step compares group sizes against it.
                        int firstLine = 0, lastLine = 0, numberOfGroupCells = 0; 

                        bool firstLineNotFound = false;

                        // pageRows lists every row index on the page. CheckGroupedArticleNumbers
                        // removes rows from it as it fills them.
                        List<int> pageRows = new List<int>();

                        foreach (LineItemDataRow row in dataTable.Rows)
                        {
                            if (row.Page == reader.Page)
                            {
                                pageRows.Add(row.Index);
                                if (row[articleNumberColumn] == null)
                                {
                                    numberOfGroupCells++;

                                    // The search looks at the row's topmost OCR line, the smallest
                                    // Line number among its cells.
                                    firstLine = row.Min(c => c.Line);

                                    var shortGroups = reader.GetShortGroupsAtLine(firstLine, true);
                                    if (shortGroups != null)
                                    {
                                        // A short group is a candidate when the validator accepts
                                        // it and it does not match badArticleRegex. Candidates are
                                        // ordered longest first.
                                        List<OcrItem> candidates = shortGroups.Where(v => validator.Validate(v, "", false) != null && !Regex.IsMatch(v.Text, badArticleRegex)).OrderByDescending(v => v.Text.Length).ToList();

                                        if (sentenceConfiguration.Regexes != null)
                                        {
                                            foreach (var shortGroup in shortGroups)
                                            {
                                                // Groups that match the configured regexes are added
                                                // even if the validator rejected them, without
                                                // creating duplicates.
                                                if (shortGroup.Text.IsMatch(sentenceConfiguration.Regexes))
                                                {
                                                    if (!candidates.Contains(shortGroup)) candidates.Add(shortGroup);
                                                }
                                            }
                                        }

                                        foreach (var addTorow in candidates)
                                        {
                                            // Each candidate is stamped with its row index, so
                                            // that once candidates from all rows are pooled and
                                            // regrouped, each one can still be written back to its
                                            // own row.
                                            addTorow.RowIndex = row.Index;
                                        }

                                        greatestArticleCandidates.AddRange(candidates);
                                    }
                                }
                            }
                        }

                        // This drops candidates that have exactly two inner items and start with 4
                        // to 20 digits followed by a space. It also keeps only texts longer than
                        // four characters.
                        var Iwords = greatestArticleCandidates.Where(v => (v.InnerItems == null || v.InnerItems.Count != 2 ||
                               !Regex.IsMatch(v.Text, $@"^\d{{4,20}}( )")) && v.Text.Length > 4);
                        var iLeftBorders = Iwords.OrderBy(c => c.Region.Left);
                        // Candidates are sorted by left edge and bucketed by GroupByLeftBorder.
                        // The result is keyed by left border, which CheckGroupedArticleNumbers
                        // passes on as the column edge.
                        var c1 = iLeftBorders.GroupByLeftBorder();

                        if (CheckGroupedArticleNumbers(numberOfGroupCells, c1, reader, pageRows, true, sentenceHeader))
                        {
                            if (Testmode)
                            {
                                this.AddDetail("Table after widest article number", detail, dataTable, reader.Page, reader);
                            }

                            return;
                        }
                        else
                        {
                            // The first pass found no acceptable group, so the candidate list is
                            // reset and rebuilt from the line below each row's first line.
                            greatestArticleCandidates = new List<OcrItem>();
                            if (!firstLineNotFound)
                            {
                                foreach (LineItemDataRow row in dataTable.Rows)
                                {
                                    if (row.Page == reader.Page)
                                    {
                                        if (row[articleNumberColumn] == null)
                                        {
                                            firstLine = row.Min(c => c.Line);
                                            lastLine = row.Max(c => c.Line);
                                            // Only rows that span more than one OCR line are
                                            // searched in this second pass.
                                            if (lastLine > firstLine)
                                            {
                                                var shortGroups = reader.GetShortGroupsAtLine(firstLine + 1, true);
                                                if (shortGroups != null)
                                                {
                                                    // The second pass repeats the validator and
                                                    // badArticleRegex test but does not add regex-only
                                                    // matches.
                                                    var candidates = shortGroups.Where(v => validator.Validate(v, "", false) != null && !Regex.IsMatch(v.Text, badArticleRegex)).OrderByDescending(v => v.Text.Length);
                                                    foreach (var cand in candidates)
                                                    {
                                                        cand.RowIndex = row.Index;
                                                    }

                                                    greatestArticleCandidates.AddRange(candidates);
                                                }
                                            }
                                        }
                                    }
                                }
                                // The same two-inner-item digit filter is applied again, but the
                                // length limit above four characters is dropped here.
                                Iwords = greatestArticleCandidates.Where(v => !(v.InnerItems != null && v.InnerItems.Count == 2 &&
                                    Regex.IsMatch(v.Text, $@"^\d{{4,20}}( )")));
                                iLeftBorders = Iwords.OrderBy(c => c.Region.Left);
                                c1 = iLeftBorders.GroupByLeftBorder();
                                // Passing false for firstLine makes CheckGroupedArticleNumbers
                                // also measure the remaining rows against the line below their
                                // first line.
                                if (CheckGroupedArticleNumbers(numberOfGroupCells, c1, reader, pageRows, false, sentenceHeader))
                                {
                                    if (Testmode)
                                    {
                                        this.AddDetail("Table after widest article number", detail, dataTable, reader.Page, reader);
                                    }

                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when a header edge is known, the group's left edge is within the
        /// first item's height of that header, and the group does not cover exactly rowCount rows.
        /// Every other case passes. For example, a group at the header with 3 items when 5 rows are
        /// empty is rejected.
        /// </summary>
        private bool CheckGroupedArticleItems(int sentenceHeader, int left, SinglePageResultReader reader, List<OcrItem> items, int rowCount)
        {
            if (sentenceHeader != 0 && items.Count > 0)
            {
                if (left.IsSimilar(sentenceHeader, items.ElementAt(0).Region.Height))
                {
                    if (items.Count != rowCount)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the left-border groups and writes the first acceptable one into the table. It then
        /// looks for a matching word in each remaining row of the page. It returns true once a
        /// group has been written and false if none qualified.
        /// </summary>
        private bool CheckGroupedArticleNumbers(
            int rowCount, Dictionary<int, List<OcrItem>> grouped, SinglePageResultReader reader, List<int> pageRows, bool firstLine, int sentenceHeader)
        {
            if (grouped != null && grouped.Count > 0)
            {
                // Groups are tried from largest to smallest, so the left edge shared by the most
                // rows wins.
                var orderedGroup = grouped.OrderByDescending(v => v.Value.Count);
                LineItemDataRow dataRow = null;
                OcrLine line = null;
                int left = 0, right = 1, height = 0;

                foreach (var itemGroup in orderedGroup)
                {
                    
                    var items = itemGroup.Value;

                    if (CheckGroupedArticleItems(sentenceHeader,  itemGroup.Key, reader, items, rowCount))
                    {
                        // A group is accepted if it has at least two items, covers every empty
                        // row, or the table has fewer than 4 empty rows. With 6 empty rows, a
                        // group of one item is skipped.
                        if (items.Count > 1 || items.Count == rowCount || rowCount < 4)
                        {
                            foreach (var item in items)
                            {
                                dataTable.Rows[item.RowIndex].AddDataCell(articleNumberColumn, item.CreateDataCell(
                                    RecognitionType.ArticleNumber,
                                    RecognitionSource.NormalOcr), true);

                                pageRows.Remove(item.RowIndex);
                                // left, right and height are overwritten on every pass, so they
                                // end up describing the last item written, and later matching uses
                                // that item's box.
                                left = item.Region.Left;
                                right = item.Region.Right;
                                height = item.Region.Height;
                            }

                            // Only the horizontal extent of this rectangle matters: it spans the
                            // last item's left to right edge, and its top and height are fixed at
                            // 1.
                            Rectangle leftRect = new Rectangle(left, 1, right - left, 1);

                            // pageRows now holds only the rows on the page that this group did not
                            // fill.
                            foreach (int index in pageRows)
                            {
                                dataRow = dataTable.Rows[index];
                                if (dataRow != null && dataRow.LinkedDataCells.Count > 0 && dataRow[articleNumberColumn] == null)
                                {
                                    //Zeile +1 nach unten
                                    int bottom = dataRow.LinkedDataCells.OrderBy(c => c.Region.Left).First().Region.Bottom;
                                    // In the first-line pass, line is never assigned and stays
                                    // null, so bottom keeps the value from the row's leftmost
                                    // cell.
                                    if (!firstLine)
                                    {
                                        line = reader.GetLine(dataRow.FirstLine + 1);
                                    }


                                    if (line != null)
                                    {
                                        // In the second pass, the bottom of the first item on the
                                        // line below the row's first line replaces the cell
                                        // bottom.
                                        bottom = line.InnerItems.ElementAt(0).Region.Bottom;
                                    }

                                    // The candidate word must start within one item height of the
                                    // written group's left edge.
                                    var Lwords = reader.Words.Where(v => v.Region.Left.IsSimilar(left, height));
                                    //schaue ob horizontale Ausrichtung passt
                                    var word = Lwords.FirstOrDefault(v => v.Region.Bottom.IsSimilar(bottom, height / 3 * 2));

                                    if (word != null)
                                    {
                                        dataTable.Rows[index].AddDataCell(articleNumberColumn, word.CreateDataCell(
                                            RecognitionType.ArticleNumber,
                                            RecognitionSource.NormalOcr), true);
                                    }

                                    //schaue ob Artikelnummer im Wort ist
                                    var articleNumberItem = reader.Words.FirstOrDefault(v => v.Region.Bottom.IsSimilar(bottom, height / 3 * 2) &&
                                            v.Region.IntersectVertical(leftRect) &&
                                            v.Text.IsArticleNumber());
                                    // A second search takes any word at the same height that
                                    // overlaps the group's horizontal span and looks like an
                                    // article number. When found, it is written after the aligned
                                    // word, with the same final argument as every other
                                    // AddDataCell call here.
                                    if (articleNumberItem != null)
                                    {
                                        dataTable.Rows[index].AddDataCell(articleNumberColumn, articleNumberItem.CreateDataCell(
                                                RecognitionType.ArticleNumber,
                                                RecognitionSource.NormalOcr), true);
                                    }
                                }
                            }

                            // Only the first group that passes both checks is used, and the method
                            // returns immediately after it.
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
