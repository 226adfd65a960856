/*
 * Builds and cleans the line-item table of `LineItemFinder`, which the other members read and
 * change through `dataTable`, `mainStructure`, `ocrResults` and `Configuration`.
 * `ProcessRecognition` goes through the OCR pages, skips some of them, and stops once five minutes
 * have passed. It runs page recognition on each remaining page and then applies a fixed series of
 * post steps to the table. `ProcessPageStructureRecognition` either reads the lines inside a
 * configured region into new rows or, in fill-up mode, tries the lines that are still unused and
 * lets the main structure complete the existing rows. `ProcessLearning` builds rows from words
 * that line up on a shared right border. `RemoveSubTotalAndZeroColumns` then drops rows that look
 * like totals, tax lines, bank details, footers or zero positions.
 */
namespace valreza.Recognition.LineItems {
    using valreza.AF.Common;
    using valreza.AF.Common.Extensions;
    using static valreza.AF.Common.Extensions.OcrItemExtensions;
    using valreza.AF.Common.PageOcr;
    using valreza.AF.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Recognition.LineItems.Learning;
    using valreza.Recognition.LineItems.LineItemRules;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public partial class LineItemFinder : RecognitionBase {

        /// <summary>
        /// Rows are first collected in `removes` and only deleted from `dataTable.Rows` after every
        /// check. This avoids changing the row collection while it is being enumerated. Without
        /// `lineItemConfiguration` nothing is removed at all.
        /// </summary>
        private void RemoveSubTotalAndZeroColumns() {
            if (lineItemConfiguration == null) {
                return;
            }
            List<valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataRow> removes = new List<valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataRow>();

            // For the item named exactly "Invoice Line Items", a row with three or fewer linked
            // cells and no `TotalPrice` cell is marked, whatever its text.
            if (ItemName == "Invoice Line Items") {
                foreach (var row in dataTable.Rows) {
                    if (row.LinkedDataCells.Count <= 3 && row.LinkedDataCells.Where(c => c.ParentColumn.ColumnName == "TotalPrice").Count() == 0) {
                        removes.Add(row);
                    }
                }
            }


            // Only the first configuration with `RemoveSubTotal` and the first one of field type
            // `Description` are used. The subtotal check and the description checks each run only
            // when their configuration exists.
            LineItemConfiguration subTotalConfiguration = lineItemConfiguration.FirstOrDefault(c => c.RemoveSubTotal);
            LineItemConfiguration descriptionConfiguration = lineItemConfiguration.FirstOrDefault(c => c.Fieldtype == FieldType.Description);
            bool removeZeroPositions = false;
            if (Configuration != null && Configuration.RemoveZeroPositions) {
                removeZeroPositions = true;
            }

            if (subTotalConfiguration != null) {
                foreach (LineItemDataRow row in dataTable.Rows) {
                    // Short rows with one or two cells are checked. The cell whose left edge
                    // equals the row's left edge is taken, and the OCR words to its left are
                    // searched for "Summe" or "Nettopreis" at 90 similarity. The first hit marks
                    // the row and ends the word scan.
                    if (row.Count() < 3 && row.Any()) {
                        var cell = row.LinkedDataCells.FirstOrDefault(c => c.Region.Left == row.Region(row.Page).Left);
                        if (cell != null && cell.LinkedOcrItem != null) {
                            var ltests = cell.LinkedOcrItem.GetLeftWordsWide(ocrResults.GetPage(row.Page), WordType.Ocr);
                            if (ltests != null) {
                                foreach (var l in ltests) {
                                    if (l.Text.IsSimilar("Summe", 90, true) || l.Text.IsSimilar("Nettopreis", 90, true)) {
                                        if (!removes.Contains(row)) {
                                            removes.Add(row);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (descriptionConfiguration != null) {
                // `lastPageFooterRow` holds a footer row found on the current page. It is reset
                // whenever the page number changes, so a footer only removes later rows on its own
                // page.
                LineItemDataRow lastPageFooterRow = null;
                int lastPage = 1;

                System.Globalization.CultureInfo culture = GetCulture();

                foreach (var row in dataTable.Rows) {
                    if (lastPage != row.Page) {
                        lastPageFooterRow = null;
                    }
                    lastPage = row.Page;

                    LineItemDataCell cell = row[descriptionConfiguration.Fieldname];
                    string textFromCell;

                    if (cell != null) {

                        // Only the first text line of the description is tested, e.g. "Summe
                        // netto\nPos 3" becomes "Summe netto", so anchors like `$` apply to that
                        // line.
                        textFromCell = cell.Text;
                        if (cell.Text.IndexOf('\n') > -1) {
                            textFromCell = textFromCell.Substring(0, cell.Text.IndexOf('\n'));
                        }

                        if (_isMibag && Regex.IsMatch(textFromCell, "Titel \\d")) {
                            if (!removes.Contains(row)) {
                                removes.Add(row);
                            }
                        }

                        // Case-insensitive labels for sums, carry-overs, VAT, totals and similar
                        // summary lines. Several alternatives accept "nn" or "rn" in place of "m",
                        // e.g. "Sunnme" or "gesarntkosten".
                        if (Regex.IsMatch(textFromCell, "\\* ?Su(m|nn)(m|nn)e|ohne Umlagen$|Su(m|nn)(m|nn)e Geb..?hren|Su(m|nn)(m|nn)e Sonderk|Su(m|nn)(m|nn)e Miet|Sonderk.einz.Nutzer|Geb..r.n ohne Umlage|zwischensu...?.?e|(ue|ü)bertrag|Li..?.?ertrag\\:|Mehrwertste|wertsteuer|SFR\\/STD|^Gesamt$|^Total$|Zeitbasis|(gesa(m|rn)tkos.en)|(summe titel)|(summe gewerk)|(summe zusammen)|(gesa(m|rn)tkos.en|handelsregis)|(mwst 19)|(su(m|rn)(m|rn)e netto)|(dt. ?Festnetz)", RegexOptions.IgnoreCase)) {
                            if (!removes.Contains(row)) {
                                removes.Add(row);
                            }
                        }

                        // Descriptions that match the shared subtotal pattern of
                        // `TotalAmountSumRule` are removed. Text containing "Montage-A" (spaces
                        // ignored) or "berlingo" in any case is kept.
                        if (Regex.IsMatch(textFromCell, TotalAmountSumRule.zwischenSumme, RegexOptions.IgnoreCase)) {
                            if (!removes.Contains(row) && !textFromCell.Replace(" ", "").Contains("Montage-A") && 
                                !textFromCell.ToLower().Contains("berlingo")) {
                                removes.Add(row);
                            }
                        }

                        // A description starting with "Summe", or with "rn" for either "m" (e.g.
                        // "Surnrne"), is removed.
                        if (Regex.IsMatch(textFromCell, "^(su((rn)|m)((rn)|m)e)", RegexOptions.IgnoreCase)) {
                            if (!removes.Contains(row)) {
                                removes.Add(row);
                            }
                        }
                        // Descriptions that mention bank details ("Bankverb", "Kreditban") are
                        // dropped.
                        if (Regex.IsMatch(textFromCell, "(Bankverb)|(Kreditban)", RegexOptions.IgnoreCase)) {
                            if (!removes.Contains(row)) {
                                removes.Add(row);
                            }
                        }

                    }
                    // The next checks use the whole OCR line of the row's first linked cell. This
                    // text can include words outside the description column, so they also catch
                    // rows without a description cell.
                    var lineCells = row.LinkedDataCells;

                    if (lineCells.Any()) {
                        SinglePageResultReader pageReader = ocrResults.GetPage(row.Page);
                        if (pageReader != null) {
                            OcrLine ocrLine = pageReader.GetLine(row.LinkedDataCells[0].Line);
                            if (ocrLine != null) {
                                if (Regex.IsMatch(ocrLine.Text, "zwischensu...?.?e|(ue|ü)bertrag|gesa.?.t steuer|gesa.?.t lohn|gesa.?.t teile|mwst von|umsatzsteuer|gesamt ersatzteile|gesamt rabatt|gesamt lackierung|summe eingriff|(summe titel)|handel.?regis|(Zah.un.sbe.?.?in.?un.?en\\:)|(mwst 19)|(umsatz.?.?euer 19)|kanto |gesa..?tkoste|gesa.?.t teile|(nettogesamt)|(betriebswirt)", RegexOptions.IgnoreCase)) {
                                    if (!removes.Contains(row)) {
                                        removes.Add(row);
                                    }
                                }
                                // Lines with IBAN, VAT id, account or bank-code numbers, "tel.:"
                                // or a street with a house number are treated as address or bank
                                // footer text.
                                if (Regex.IsMatch(ocrLine.Text, "(iban[,.:])|(us.(-|\\.)id.?nr)|(konto.?.?\\d)|(blz.?.?\\d)|(tel\\.\\:)|(stra(ß|ss)e ?\\d)", RegexOptions.IgnoreCase)) {
                                    if (!removes.Contains(row)) {
                                        removes.Add(row);
                                    }
                                }
                                // A line naming a calculation system marks a footer. The row is
                                // removed and remembered, and every later row on the same page
                                // whose region bottom lies below it is removed as well (see the
                                // check below). The row is remembered only if it was not already
                                // marked.
                                if (Regex.IsMatch(ocrLine.Text, "(system ?audatex)|(DAT Kalk)", RegexOptions.IgnoreCase)) {
                                    if (!removes.Contains(row)) {
                                        removes.Add(row);
                                        lastPageFooterRow = row;
                                    }
                                }
                                if (descriptionConfiguration != null) {
                                    if (row[descriptionConfiguration.Fieldname] != null) {
                                        // A description that is only "mwst" or "mwst." is removed.
                                        if (Regex.IsMatch(row[descriptionConfiguration.Fieldname].Text, "^(mwst\\.?)$", RegexOptions.IgnoreCase)) {
                                            if (!removes.Contains(row)) {
                                                removes.Add(row);
                                            }
                                        }
                                    }
                                }
                                
                                // Removes rows below the footer row remembered for this page by
                                // comparing region bottoms on that page. For example, with the
                                // footer bottom at 1800, a row whose bottom is 1850 is dropped.
                                if (lastPageFooterRow != null && row != lastPageFooterRow && row.Page == lastPageFooterRow.Page && row.Region(lastPageFooterRow.Page).Bottom > lastPageFooterRow.Region(lastPageFooterRow.Page).Bottom) {
                                    removes.Add(row);
                                }
                                // For short rows (fewer than three cells), any "mwst" anywhere on
                                // the OCR line is enough to drop them.
                                if (row.LinkedDataCells.Count < 3) {
                                    if (Regex.IsMatch(ocrLine.Text, "mwst", RegexOptions.IgnoreCase)) {
                                        if (!removes.Contains(row)) {
                                            removes.Add(row);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // When `_isSprint` is set, rows that have neither `UnitPrice` nor `Quantity`
                    // are removed.
                    if (_isSprint && row["UnitPrice"] == null && row["Quantity"] == null && !removes.Contains(row)) {
                        removes.Add(row);
                    }

                    // The zero-position test uses `TotalPrice` when that cell exists. If it does
                    // not, the test falls back to `UnitPrice`, but only if the table has a
                    // `TotalPrice` column. Amounts are parsed with `GetCulture()`, e.g. "0,00"
                    // under a German culture gives 0. When neither branch applies and `TotalPrice`
                    // is missing, item names containing "Invoice Line Items" still drop the row.
                    if (removeZeroPositions && row["TotalPrice"] != null && !removes.Contains(row)) {
                        if (row["TotalPrice"].Text.ConvertAmount(culture) == 0) {
                            removes.Add(row);
                        }
                    } else if (removeZeroPositions && row["TotalPrice"] == null && !removes.Contains(row) && row["UnitPrice"] != null && columnNames.Contains("TotalPrice")) {
                        if (row["UnitPrice"].Text.ConvertAmount(culture) == 0) {
                            removes.Add(row);
                        }
                    } else if (row["TotalPrice"] == null && ItemName.Contains("Invoice Line Items")) {
                        if (!removes.Contains(row)) {
                            removes.Add(row);
                        }
                    }
                }
            }

            // Deletion happens here, after all rows have been checked.
            foreach (LineItemDataRow row in removes) {
                dataTable.Rows.Remove(row);
            }
        }



        /// <summary>
        /// Returns true only from the non-fill-up path, when `ProcessLinesWithStructure` reports a
        /// result. The fill-up path always returns false. Nothing is done without `mainStructure`
        /// and `regionConfig`.
        /// </summary>
        private bool ProcessPageStructureRecognition(SinglePageResultReader reader, LineItemPageConfig regionConfig, bool fillUp, bool checkCount, bool checkEmptyLines) {
            // If the structure came from the vertical rule and the DMS check for "ATU" passes, the
            // page is left alone and the method returns false.
            if (_foundByVerticalRule) {
                if (valreza.Recognition.Recognition.LineItems.SimpleDmsChecker.IsDms("ATU", OcrFile, OcrResults, -1)) {
                    return false;
                }
            }

            bool retValueFound = false;

            if (mainStructure != null && regionConfig != null) {
                IEnumerable<OcrLine> linesAsOcr = null;

                // Without fill-up, new rows are read from the OCR lines inside the configured
                // region.
                if (!fillUp) {
                    linesAsOcr = reader.GetLinesAtRectangle(regionConfig.Region);


                    bool forceToInsertFirstRow = false;
                    if (regionConfig.TopHeaderFinderLine > -1) {
                        if (OcrResults.OcrPlugin != null && OcrResults.OcrPlugin.GetType() == typeof(valreza.AF.Common.PageOcr.QuickPdfLibrary.QuickPdfLibraryPlugin)) {
                            var startLineIndex = reader.GetLine(regionConfig.TopHeaderFinderLine + 1);
                            if (startLineIndex != null && startLineIndex.Region.IntersectsWith(regionConfig.Region) && !linesAsOcr.Contains(startLineIndex)) {
                                linesAsOcr = linesAsOcr.ToList();
                                ((List<OcrLine>)linesAsOcr).Insert(0, startLineIndex);
                                forceToInsertFirstRow = true;
                            }
                        }
                    }

                    // The lines already used by rows on this page are passed in, so they are not
                    // read into rows twice.
                    retValueFound = ProcessLinesWithStructure(linesAsOcr, reader, checkCount, false, regionConfig.Region, forceToInsertFirstRow, dataTable.Lines(reader.Page).ToList());
                } else if (fillUp) {
                    // Fill-up with `checkEmptyLines` only runs when the page already has rows. It
                    // searches lines whose bottom lies strictly between the region top and bottom.
                    // Without a header finder, the top of the page's first row is used as the top
                    // instead.
                    if (checkEmptyLines) {
                        IEnumerable<int> linesInts = dataTable.Lines(reader.Page);
                        if (linesInts != null && linesInts.Any()) {
                            int bottom = regionConfig.Region.Bottom;
                            int top = regionConfig.Region.Top;

                            if (regionConfig.HeaderFinder == null) {
                                var uhRow = dataTable.Rows.FirstOrDefault(c => c.Page == reader.Page);

                                if (uhRow != null) {
                                    top = uhRow.Region(reader.Page).Top;
                                }
                            }

                            linesAsOcr = reader.OcrLines.Where(v => v.Region.Bottom > top && v.Region.Bottom < bottom);

                            if (linesAsOcr != null) {
                                // Lines already used by rows are excluded, and `KickOutBadLine`
                                // trims the rest before the structure step runs. The result of
                                // that step is ignored.
                                linesAsOcr = linesAsOcr.Where(v => !linesInts.Contains(v.LineIndex)).ToList();
                                KickOutBadLine(ref linesAsOcr);
                                if (Testmode) {
                                    if (LineItemTrace.Detail != null) {
                                        LineItemTrace.Detail2 = AddDetail("Versuche neue Reihen mit struktur zu finden ", LineItemTrace.Detail, reader.Page);
                                    }
                                }

                                ProcessLinesWithStructure(linesAsOcr.ToArray(), reader, checkCount, true, regionConfig.Region, false, dataTable.Lines(reader.Page).ToList());
                            }
                        }
                    }

                    if (Testmode) {
                        if (LineItemTrace.Detail != null) {
                            LineItemTrace.Detail2 = AddDetail("Versuche Reihen aufzufüllen ", LineItemTrace.Detail, reader.Page);
                        }
                        LineItemTrace.LastBase = this;
                    }
                    // Each existing row on this page is then passed to `mainStructure.FillUp` to
                    // complete its missing cells.
                    foreach (var row in dataTable.Rows) {
                        if (row.Page == reader.Page) {
                            if (Testmode) {
                                if (LineItemTrace.Detail != null) {
                                    LineItemTrace.Detail3 = AddDetail("Versuche Reihe aufzufüllen " + row.ToString(), row.Region(reader.Page), 
                                        LineItemTrace.Detail2, reader.Page);
                                }
                            }
                            mainStructure.FillUp(row, reader, Configuration);
                        }
                    }
                }
            }

            return retValueFound;
        }

        private void KickOutBadLine(ref IEnumerable<OcrLine> lines) {
            if (ItemName != "Invoice Line Items") {
                var badLine = lines.FirstOrDefault(c => c.Text.Contains("DAT Kalk"));
                if (badLine != null) {
                    lines = lines.Where(c => c.LineIndex < badLine.LineIndex).ToList();
                }
            }
        }

        /// <summary>
        /// The header finder is connected to the structure for this page first, because the
        /// right-most configuration's rectangles are read right after. At least one attached
        /// rectangle must exist.
        /// </summary>
        private void ProcessLearning(SinglePageResultReader reader) {
            ConnectHeaderFinderAndStructure(null, reader.Page);
            
            Rectangle connectOfAllRectangles = mainStructure.maxRightConfiguration.AttachedRectangles[0];

            foreach (var r in mainStructure.maxRightConfiguration.AttachedRectangles) {
                connectOfAllRectangles = connectOfAllRectangles.ConnectRectangle(r);
            }

            // The search band spans the full page height. It starts 1000 px left of the joined
            // rectangles and ends 2000 px right of them. For example, X=500 and width 200 give
            // X=-500 and width 3200, a right edge of 2700.
            OcrItem[] wordsAtColumn = 
                reader.GetItemsAtRectangle(new Rectangle(connectOfAllRectangles.X - 1000, 0, connectOfAllRectangles.Width + 3000, reader.ImageHeight),
                    WordType.Ocr);


            
            if (wordsAtColumn != null) {
                // Only words matching the format of the right-most configuration are kept. They
                // are ordered by right edge, and the widest word comes first on ties.
                var items = wordsAtColumn.Where(v => LineItemExtensions.CheckAgainstLineItemConfigurationFormat
                    (v, 
                    mainStructure.maxRightConfiguration, 
                    null, 
                    Configuration))
                    .OrderBy(v => v.Region.Right).ThenByDescending(v => v.Region.Width);

                // Words are grouped by right border, and the group with the most words is taken as
                // the main column. Each of its words starts a learned row on its own OCR line.
                var allwordsGroupedByRight = Extensions.GroupByRightBorder(items).OrderByDescending(c => c.Value.Count);
                if (allwordsGroupedByRight != null && allwordsGroupedByRight.Any()) {

                    KeyValuePair<int, List<OcrItem>> maxGroup = allwordsGroupedByRight.ElementAt(0);
                    bool foundLines = false;

                    foreach(var a in maxGroup.Value) {
                        RowColumnResult rowColumnResult = mainStructure.GetRowLearning(reader.GetLine(a.Line), reader, true, 0, Configuration, a);
                        if (rowColumnResult != null) {
                            BuildRow(rowColumnResult, null, false, reader.Page); 
                            foundLines = true;
                        }
                    }

                    // Only when the main column produced rows are the other groups tried. These
                    // are groups whose right border `IsSimilar` accepts against the main one, with
                    // three times the height of the group's first word as tolerance (e.g. 20 px
                    // words give 60).
                    if (foundLines) {
                        var otherParagraphs = allwordsGroupedByRight.Where(v => v.Key != maxGroup.Key && v.Key.IsSimilar(maxGroup.Key, v.Value.ElementAt(0).Region.Height * 3));
                        foreach (var pair in otherParagraphs) {
                            foreach (var a in pair.Value) {
                                RowColumnResult rowColumnResult = mainStructure.GetRowLearning(reader.GetLine(a.Line), reader, true, 0, Configuration, a);
                                if (rowColumnResult != null) {
                                    BuildRow(rowColumnResult, null, false, reader.Page);
                                }
                            }
                        }
                    }
                }
            }                       
        }

        /// <summary>
        /// Resets the per-run flags, then runs recognition page by page and applies the post steps
        /// in order. With a learning combination, each page that is processed gets a single region
        /// with top header "LEARNING", plus `learningFinder` as top finder when it is set.
        /// </summary>
        private void ProcessRecognition(LearningCombination combination = null) {
            verticalMatched = false;
            rowRegionField = null;

            Configuration.foundDiscount = false;

            if (positionRule != null) {
                positionRule.ProcessedForImage = false;
            }


            if (lineItemConfiguration != null || useLearning) {      
                rowFinder.HeaderStructure = null;
                Stopwatch sw = new Stopwatch();

                sw.Start();
                // With no `RecognitionSettings` the checker is null and no page is skipped.
                valreza.Learning.Core.Services.Recognition.PageSkipChecker checker = CreatePageSkipChecker();

                foreach (SinglePageResultReader reader in ocrResults.OcrPages) {
                    if (checker != null) {
                        if (checker.MustSkip(reader.Page, ocrResults.OcrPages.Count)) {
                            continue;
                        }
                    }
                    var swPage = new Stopwatch();
                    swPage.Start();

                    OnLineItemPageStarted(reader.Page, "", ocrResults.PageCount);
                    // Page recognition runs only when both the item condition and the automatic
                    // condition hold for this page. Page start and end events and the log entry
                    // happen either way.
                    if (CheckCondition() && AutoCondition(reader.Page, ItemName, FindMainScriptProcessor().RecognitionContainer, FindMainScriptProcessor().ScriptName)) {
                        if (combination != null) {

                            lineItemRegions = null;
                            LineItemRegionConfiguration conf = new LineItemRegionConfiguration();
                            conf.LineItemHeaderTop = new string[] { "LEARNING" };
                            lineItemRegions = new LineItemRegionConfiguration[] { conf };

                            if (learningFinder != null) {
                                conf.topFinders = new List<LineItemHeaderFinder>();
                                conf.topFinders.Add(learningFinder);
                            }
                        }
                        ProcessPageRecognition(reader);
                    }

                    swPage.Stop();
                    OnLineItemPageCompleted(reader.Page, reader.XmlFile, ocrResults.PageCount, swPage.ElapsedMilliseconds);
                    _log.InfoFormat("ProcessRecognition for Page {0} in {1}", reader.Page, valreza.AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(swPage.Elapsed));

                    // The time budget is checked after each page, so the page that crosses five
                    // minutes still finishes. The post steps below still run on the rows found so
                    // far.
                    if (sw.Elapsed.TotalMinutes > 5) {
                        _log.ErrorFormat("Skip LineItem-FF Recognition from TimeOut after {0} Minutes", sw.Elapsed.TotalMinutes);
                        break;
                    }
                }
                sw.Stop();
                _log.InfoFormat("ProcessRecognition: {0}", valreza.AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));


                // The description parser runs before the subtotal and footer cleanup, so it still
                // sees rows that are removed later.
                new valreza.Recognition.Recognition.LineItems.DescriptionParser().Parse
                    (dataTable, Results, ocrResults, LineItemConfiguration.ToList());


                PostCorrectPoNumber();
                RemoveSubTotalAndZeroColumns();

                FindKeywordsInPositions(ocrResults);

                // A failure while sorting is logged and swallowed, so the later normalizing and
                // row-removal steps still run.
                if (dataTable != null) {
                    try {
                        if (Configuration != null && Configuration.SortColumns) {
                            dataTable.SortColumns();
                        }
                        dataTable.SortRows();

                    } catch (Exception ex) {
                        _log.Error(ex);
                    }

                    PostAnalyzing();
                    RemovePositionText();
                    CorrectAmounts();
                    NormalizeUnits();

                    new valreza.Recognition.Recognition.LineItems.LineItemNormalizer().FillArticleNumberFromSentence(dataTable, ocrResults);
                    new valreza.Recognition.Recognition.LineItems.LineItemRowRemover().RemoveBadRows(dataTable, ocrResults);
                }
            }
        }

        /// <summary>
        /// Returns a checker built from the counts of top and bottom pages to use, or null when no
        /// recognition settings are set. `MustSkip` is then asked per page, together with the total
        /// page count.
        /// </summary>
        private valreza.Learning.Core.Services.Recognition.PageSkipChecker CreatePageSkipChecker() {
            if (RecognitionSettings != null) {
                var checker = new valreza.Learning.Core.Services.Recognition.PageSkipChecker(RecognitionSettings.CountOfTopPagesTosUse, RecognitionSettings.CountOfBottomPagesTosUse);
                return checker;
            }
            return null;
        }
    }
}
