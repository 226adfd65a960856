/*
 * Works out a line-item column's left or right border. It starts from the table's own estimate and
 * lets the header finder narrow it, in some modes only when the neighbouring header's column
 * already has cells. A static rule decides, per page and item name, whether line items are
 * recognized, based on which pages the container's classification assigns to the expert
 * (Rechnung_Gutachter) or workshop (Rechnung_Werkstatt) invoice types. When learning is on, the
 * header finder is bound to the learned main structure, each field's rectangles are fitted and
 * shifted so the topmost field sits at Y 0, and the structure height is then recomputed. Two
 * helpers widen an article-number cell's OCR item through a page reader, and two more raise the
 * page started and completed events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Core;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Learning;
using valreza.Recognition.Recognition.LineItems;

namespace valreza.Recognition.LineItems
{
    public partial class LineItemFinder : RecognitionBase
    {
        /// <summary>
        /// A non-zero tempBorder is treated as already decided and returned untouched; only zero
        /// triggers a computation. A null table yields 0, meaning no border. Otherwise the table's
        /// estimate for the column on this page comes first, and the header finder may then tighten
        /// it.
        /// </summary>
        public int GetRightBorder(int tempBorder, int page, LineItemPageConfig pageConfigs, LineItemDataTable table, string columnName)
        {
            if (tempBorder == 0)
            {
                if (table == null)
                {
                    return 0;
                }
                tempBorder = table.GetRightBorderFrom(table.Columns[columnName], page, null);
                if (checkHeaderForSentence && pageConfigs.HeaderFinder != null)
                {
                    int headerFinderBorder = pageConfigs.HeaderFinder.GetRightBorderFrom(table.Columns[columnName], page);
                    // The header border only replaces the table border when it is non-zero and
                    // further left, so the narrower column wins; e.g. a table border of 850 and a
                    // header border of 790 give 790, while a header border of 900 keeps 850.
                    if (headerFinderBorder != 0 && headerFinderBorder < tempBorder)
                    {
                        // Without mustContainValues the tighter header border is accepted
                        // directly.
                        if (!mustContainValues)
                        {
                            tempBorder = headerFinderBorder;
                        }
                        else
                        {
                            // The border is matched back to the header field whose left edge sits
                            // exactly on it; if no header field matches exactly, the table border
                            // stays.
                            RecognitionResult rr = pageConfigs.HeaderFinder.HeaderFields[page].FirstOrDefault(c => c.Region.Left == headerFinderBorder);
                            if (rr != null)
                            {
                                // That header is only honoured if a configuration is linked to it
                                // and the matching column in this finder's dataTable field, not
                                // the table argument, already holds at least one cell. An empty or
                                // missing column leaves the table border in place.
                                LineItemConfiguration lic = lineItemConfiguration.FirstOrDefault(c => c.LinkedHeader == rr.ItemName);
                                if (lic != null)
                                {
                                    LineItemDataColumn column = dataTable.Columns[lic.Fieldname];
                                    if (column != null && column.CellCount > 0)
                                    {
                                        tempBorder = headerFinderBorder;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return tempBorder;
        }

        /// <summary>
        /// Same contract as GetRightBorder: a non-zero input is returned as is and a null table
        /// gives 0. Here the table estimate is taken for the given row.
        /// </summary>
        public int GetLeftBorder(int tempBorder, int page, LineItemPageConfig pageConfigs, LineItemDataTable table, string columnName, LineItemDataRow row)
        {
            if (tempBorder == 0)
            {
                if (table == null)
                {
                    return 0;
                }
                tempBorder = table.GetLeftBorderFrom(table.Columns[columnName], page, row);
                if (checkHeaderForSentence && pageConfigs.HeaderFinder != null)
                {
                    int headerFinderBorder = pageConfigs.HeaderFinder.GetLeftBorderFrom(table.Columns[columnName], page);
                    // Mirroring the right border, the tighter (larger) non-zero value wins.
                    if (headerFinderBorder != 0 && headerFinderBorder > tempBorder)
                    {
                        if (!mustContainValues)
                        {
                            tempBorder = headerFinderBorder;
                        }
                        else
                        {
                            // Here the header field whose right edge equals the border is looked
                            // up. The same non-empty column check as in GetRightBorder then
                            // decides whether the header border is kept.
                            RecognitionResult rr = pageConfigs.HeaderFinder.HeaderFields[page].FirstOrDefault(c => c.Region.Right == headerFinderBorder);
                            if (rr != null)
                            {
                                LineItemConfiguration lic = lineItemConfiguration.FirstOrDefault(c => c.LinkedHeader == rr.ItemName);
                                if (lic != null)
                                {
                                    LineItemDataColumn column = dataTable.Columns[lic.Fieldname];
                                    if (column != null && column.CellCount > 0)
                                    {
                                        tempBorder = headerFinderBorder;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return tempBorder;
        }

        /// <summary>
        /// Raised through OnLineItemPageCompleted with page, image, page count and elapsed
        /// milliseconds.
        /// </summary>
        public event PageRecognitionCompletedEventHandler LineItemPageRecognitionCompleted;

        /// <summary>
        /// Raised through OnLineItemPageStarted with page, image and page count.
        /// </summary>
        public event PageRecognitionStartedEventHandler LineItemPageRecognitionStarted;

        /// <summary>
        /// Returns whether itemName may be recognized on page. Example with expert pages {1} and
        /// workshop pages {2,3}: the main item is false on page 1, true on page 2 and false on page
        /// 4, and the expert item is true on page 1 and false on page 2. Any other item name falls
        /// through every branch and gets true.
        /// </summary>
        public static bool AutoCondition(int page, string itemName, RecognitionContainer container, string scriptName)
        {
	        // Both lists are fetched up front; only the workshop list may be swapped below, and
	        // only for the main item.
	        List<int> pagesGu = valreza.Recognition.Recognition.LineItems.ClassificationPageAnalyzer.GetPagesForType(container, "Rechnung_Gutachter");
	        List<int> pagesWs = valreza.Recognition.Recognition.LineItems.ClassificationPageAnalyzer.GetPagesForType(container, "Rechnung_Werkstatt");

	        // For the main item, pages of the order-confirmation type, when there are any, replace
	        // the workshop pages in every later check.
	        if (itemName == "Invoice Line Items")
	        {
		        List<int> pagesOrder = valreza.Recognition.Recognition.LineItems.ClassificationPageAnalyzer.GetPagesForType(container, "ATU Auftragsbestätigung");
		        if (pagesOrder != null && pagesOrder.Any())
		        {
			        pagesWs = pagesOrder;
		        }
	        }
	        // Expert pages take priority. The expert item is confined to them, and the main item
	        // is refused on them even if the page is also in the workshop list.
	        if (pagesGu.Any())
	        {
		        if (itemName == "Invoice Line Items_Gutachter")
		        {
			        if (pagesGu.Contains(page))
			        {
				        return true;
			        }
			        return false;
		        }

		        if (itemName == "Invoice Line Items")
		        {
			        if (pagesGu.Contains(page))
			        {
				        return false;
			        }
		        }
	        }
	        // When the expert list is empty the expert item reaches here and ends up false whether
	        // or not the page is a workshop page. The main item is confined to workshop pages.
	        if (pagesWs.Any())
	        {
		        if (itemName == "Invoice Line Items_Gutachter")
		        {
			        if (pagesWs.Contains(page))
			        {
				        return false;
			        }
		        }
		        else if (itemName == "Invoice Line Items")
		        {
			        if (pagesWs.Contains(page))
			        {
				        return true;
			        }
			        return false;
		        }
	        }

	        // Fallback when no classified page decided: the main item is refused for this one
	        // script name, the expert item is always refused, and every other case is allowed.
	        if (itemName == "Invoice Line Items" && scriptName == "Rechnungen/Kostenvoranschläge")
	        {
		        return false;
	        }
	        if (itemName == "Invoice Line Items_Gutachter")
	        {
		        return false;
	        }
	        return true;
        }

        #region Methods

        /// <summary>
        /// Does nothing unless learning is enabled and both mainStructure and currentTableCache
        /// exist. It hooks the header finder into the learned structure and fills each field's
        /// computed rectangle per attached index. Positions are made relative to the topmost field,
        /// and the structure height is recomputed afterwards.
        /// </summary>
        private void ConnectHeaderFinderAndStructure(LineItemHeaderFinder finder, int page)
        {
            if (!this.useLearning)
            {
                return;
            }

            if (mainStructure != null && this.currentTableCache != null)
            {
                // In Testmode the learned regions before adjustment are written as a detail for
                // this page; Dictionary.Add throws on a duplicate Fieldname.
                if (this.Testmode)
                {
                    Dictionary<string, Rectangle> dictionary = new Dictionary<string, Rectangle>();
                    if (mainStructure.LineItemConfiguration != null)
                    {
                        foreach (var structure in mainStructure.StructureConfigurations)
                        {
                            dictionary.Add(structure.Fieldname, structure.Region);
                        }

                        AddDetail("Haupt-Struktur auf Seite (erste region) " + page, string.Empty, dictionary, detail, page);
                    }
                }

                mainStructure.LearningHeaderFinder = finder;
                foreach (var structure in mainStructure.StructureConfigurations)
                {
                    if (finder != null)
                    {
                        structure.InitializeRegions(finder, page);

                        // Columns are linked to this page's header fields only when no column is
                        // already linked to a header on another page; columns with a null link
                        // don't block this.
                        if (dataTable.Columns.Where(c => c.LinkedHeader != null && c.LinkedHeader.Page != page).Count() == 0)
                        {
                            var linkedHeader = finder.GetHeaderField(structure.Fieldname, page);
                            LineItemDataColumn column = this.dataTable.Columns[structure.Fieldname];
                            if (column != null)
                            {
                                column.LinkedHeader = linkedHeader;
                            }
                        }
                    }
                    else
                    {
                        // Without a finder every slot is Empty, one per attached rectangle. The
                        // index loop below therefore skips fitting and falls to the
                        // attached-rectangle branch.
                        structure.ComputedRectangles = new List<Rectangle>();
                        foreach (var rect in structure.AttachedRectangles)
                        {
                            structure.ComputedRectangles.Add(Rectangle.Empty);
                        }
                    }
                }

                if (mainStructure.StructureConfigurations.Count > 0)
                {
                    // The loop bound comes from the first configuration. Every configuration needs
                    // at least that many attached and computed entries, otherwise indexing throws.
                    for (int index = 0; index < mainStructure.StructureConfigurations[0].AttachedRectangles.Count; index++)
                    {
                        // Runs when at least one field got a computed rectangle at this index; the
                        // missing ones are derived from it.
                        if (mainStructure.StructureConfigurations.Where(c => c.ComputedRectangles[index] == Rectangle.Empty).Count() != mainStructure.StructureConfigurations.Count)
                        {
                            // Alle Felder die berechnet wurden
                            var computed = mainStructure.StructureConfigurations.Where(c => c.ComputedRectangles[index] != Rectangle.Empty);

                            // Alle Felder die nicht berechnet wurden
                            var notComputed = mainStructure.StructureConfigurations.Where(c => c.ComputedRectangles[index] == Rectangle.Empty && c.AttachedRectangles[index] != Rectangle.Empty);

                            // Der Preis oder die Anzahl wird bevorzugt phasen fitted
                            var fisrtComputed = computed.FirstOrDefault(c => c.Fieldtype == FieldType.Quantity);
                            if (fisrtComputed == null)
                            {
                                fisrtComputed = computed.FirstOrDefault(c => c.Fieldtype == FieldType.Price);
                            }

                            // Wenn der Preis bzw die Anzahl nicht gelernt wurde wird ein anderes Element benutzt
                            if (fisrtComputed == null)
                            {
                                // computed cannot be empty here because the enclosing check
                                // guarantees a non-empty computed rectangle, so First does not
                                // throw.
                                fisrtComputed = computed.First();
                            }

                            foreach (var structure_conf in notComputed)
                            {
                                // Each missing field is placed by FitTogether using the anchor's
                                // attached rectangle, its own attached rectangle and the anchor's
                                // computed rectangle. Fields whose attached rectangle is empty are
                                // not in notComputed and stay empty.
                                structure_conf.ComputedRectangles[index] = LearningExtensions.FitTogether(fisrtComputed.AttachedRectangles[index], structure_conf.AttachedRectangles[index], fisrtComputed.ComputedRectangles[index]);
                            }
                        }

                        // Computed positions are used only when every field now has one; otherwise
                        // the learned attached positions are used instead.
                        if (mainStructure.StructureConfigurations.Where(c => c.ComputedRectangles[index] == Rectangle.Empty).Count() == 0)
                        {
                            var orderByConf = mainStructure.StructureConfigurations.Where(v => v.ComputedRectangles[index] != Rectangle.Empty).OrderBy(v => v.ComputedRectangles[index].Y);

                            // Alle Messungen sollten um den y-Differenz der ersten Messung abgezogen werden
                            var firstConfigurationComputed = orderByConf.ElementAt(0);
                            // minY is read before the first rectangle is rewritten, so every other
                            // field is shifted by the original top; e.g. Ys 410, 440 and 500
                            // become 0, 30 and 90.
                            var minYComputed = firstConfigurationComputed.ComputedRectangles[index].Y;
                            firstConfigurationComputed.ComputedRectangles[index] = new Rectangle(firstConfigurationComputed.ComputedRectangles[index].X, 0, firstConfigurationComputed.ComputedRectangles[index].Width, firstConfigurationComputed.ComputedRectangles[index].Height);
                            foreach (var config in orderByConf)
                            {
                                if (config != firstConfigurationComputed && config.ComputedRectangles[index] != Rectangle.Empty)
                                {
                                    config.ComputedRectangles[index] = new Rectangle(config.ComputedRectangles[index].X, config.ComputedRectangles[index].Y - minYComputed, config.ComputedRectangles[index].Width, config.ComputedRectangles[index].Height);
                                }
                                // Region is taken from slot 0 for every field, the first one
                                // included, whatever index is being processed.
                                config.Region = config.ComputedRectangles[0];
                            }
                        }
                        else
                        {
                            // At least one field must have a non-empty attached rectangle at this
                            // index, or ElementAt(0) throws. Fields with an empty attached
                            // rectangle are left out and keep their computed slot as it was.
                            var orderByConf = mainStructure.StructureConfigurations.Where(v => v.AttachedRectangles[index] != Rectangle.Empty).OrderBy(v => v.AttachedRectangles[index].Y);

                            // Alle Messungen sollten um den y-Differenz der ersten Messung abgezogen werden
                            var firstConfigurationAttached = orderByConf.ElementAt(0);
                            var minYAttached = firstConfigurationAttached.AttachedRectangles[index].Y;
                            // The computed slot is rebuilt from the attached rectangle with the
                            // top field at Y 0; e.g. attached Ys 120, 150 and 200 give 0, 30 and
                            // 80. Region is not updated in this branch.
                            firstConfigurationAttached.ComputedRectangles[index] = new Rectangle(firstConfigurationAttached.AttachedRectangles[index].X, 0, firstConfigurationAttached.AttachedRectangles[index].Width, firstConfigurationAttached.AttachedRectangles[index].Height);
                            foreach (var config in orderByConf)
                            {
                                if (config != firstConfigurationAttached && config.AttachedRectangles[index] != Rectangle.Empty)
                                {
                                    config.ComputedRectangles[index] = new Rectangle(config.AttachedRectangles[index].X, config.AttachedRectangles[index].Y - minYAttached, config.AttachedRectangles[index].Width, config.AttachedRectangles[index].Height);
                                }
                            }
                        }
                    }
                }

                // Height is recomputed only after all indices have been normalized.
                mainStructure.ComputeStructureHeight();

                // In Testmode the adjusted rectangles for each index are written as a separate
                // detail.
                if (Testmode)
                {
                    // Nach der Anpassung dessen was wir haben wird die Result Structure hinzugefügt
                    if (mainStructure.LineItemConfiguration != null)
                    {
                        if (mainStructure.StructureConfigurations.Count > 0)
                        {
                            // Schreibt die Area in die TestImage hinzu
                            for (int index = 0; index < mainStructure.StructureConfigurations[0].AttachedRectangles.Count; index++)
                            {
                                Dictionary<string, Rectangle> dictionary = new Dictionary<string, Rectangle>();
                                foreach (var structure in mainStructure.StructureConfigurations)
                                {
                                    dictionary.Add(structure.Fieldname, structure.ComputedRectangles[index]);
                                }

                                AddDetail("Haupt-Struktur auf Seite " + page + " nach Anpassung Index " + index, string.Empty, dictionary, detail, page);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the reader or the cell is null. Otherwise the linked OCR item is
        /// replaced by one extended through the reader between left and bestRightBorder, and the
        /// cell text is copied from it so both stay in step.
        /// </summary>
        private void FillArticleNumber(LineItemDataCell cell, SinglePageResultReader reader, int left, int bestRightBorder)
        {
            if (reader != null && cell != null)
            {
                cell.LinkedOcrItem = cell.LinkedOcrItem.FillArticleNumber(reader, 0, left, bestRightBorder);
                cell.Text = cell.LinkedOcrItem.Text;
            }
        }

        private void FillArticleLeft(LineItemDataCell cell, SinglePageResultReader reader, int left)
        {
            if (reader != null && cell != null)
            {
                // The left bound is moved 10 units further left before the search; e.g. left 300
                // searches from 290.
                cell.LinkedOcrItem = cell.LinkedOcrItem.FillArticleNumberLeft(reader, left - 10);
                cell.Text = cell.LinkedOcrItem.Text;
            }
        }

        /// <summary>
        /// Raises LineItemPageRecognitionCompleted with this finder as sender; with no subscribers
        /// nothing happens.
        /// </summary>
        private void OnLineItemPageCompleted(int page, string image, int pageCount, long elapsedMilliseconds)
        {
            if (this.LineItemPageRecognitionCompleted != null)
            {
                this.LineItemPageRecognitionCompleted(this, new PageRecognitionCompletedEventArgs(page, image, pageCount, elapsedMilliseconds));
            }
        }

        /// <summary>
        /// Raises LineItemPageRecognitionStarted with this finder as sender; with no subscribers
        /// nothing happens.
        /// </summary>
        private void OnLineItemPageStarted(int page, string image, int pageCount)
        {
            if (this.LineItemPageRecognitionStarted != null)
            {
                this.LineItemPageRecognitionStarted(this, new PageRecognitionStartedEventArgs(page, image, pageCount));
            }
        }

        #endregion Methods
    }
}
