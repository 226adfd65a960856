/*
 * Extracts line-item rows from multi-page OCR text into a named LineItemDataTable by matching each
 * OCR line against configured regular expressions whose named groups match the column names.
 * Analyze first finds starting rows, then the nearest ending row after each start, and then parses
 * the body rows between them. All passes share one matchedLines list so that no OCR line produces
 * two rows. GetRegion ties each captured value back to OCR items on that line to give it a
 * rectangle and a linked item. Afterwards, empty rows and rows whose "AW" cell is out of line with
 * the ending row's "AW" column are dropped, and the table is sorted.
 */
using valreza.AF.Common.PageOcr;
using valreza.Data.MasterData;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.Cache;
using valreza.Recognition.LineItems;
using valreza.Recognition.LineItems.LineItemRules;
using valreza.Recognition.Recognition.LineItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using static valreza.AF.Common.Extensions.MathExtensions;
using static valreza.AF.Common.Extensions.RegionExtensions;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Recognition.Recognition.LineItems
{
    public class TableAnalyzer
    {
        /// <summary>
        /// Used only when no table of the given name exists yet in the result set; every pattern's
        /// named groups are read by these names.
        /// </summary>
        public string[] Columns { get; set; }
        public string[] StartingRowRegexes { get; set; }
        public string[] RowRegexes { get; set; }
        public string[] EndingRowRegexes { get; set; }
        /// <summary>
        /// When false, any line matching BadLine (case-insensitive, untrimmed text) is skipped in
        /// every pass before the row patterns are tried.
        /// </summary>
        public bool ProcessBadLines { get; set; }

        public static string BadLine =
            "(ZWISCHENSU(M|rn|nn)(M|rn|nn)E)|SCHENSUMME|(UE|Ü|U|L)(P|B)E?RTRAG|USt\\.\\-Betrag|gesamt lohn|gesamt teile|brutto|warenwert|GESAMTSUMME|summe artikel|Kundenanteil|Versicherungsanteil|summe arbeitslohn|summe ersatzteile|arbeitswerte|^( )?ersatzteile|(Zuschlag auf)|(Summe titel)|(angebotssu)|(USt.-Code)|(USt..?.?Basis\\:?)|(leistungsdat..?.? e.tspr.ch)|(die ?vers.?cherun.? ?zahl)|(lob oder tadel)|(Zahlbetrag Kunde)|(Selbstbeteiligung)|(19 % MwSt.)|(Reparaturkosten ?ohne)|(Summe Netto)|(gesamt teil)|(MWST 19)|(endsumme)|(S.?.?.?.?e Ersatzteile)|(S.?.?.?.?e Lohnarbeiten)|(arbei(t|l)spre(i|l)s)|(Gesa..?tbetra(g|o))|(su(m|rn)(m|rn)e arbeit)|Total Peinture|SFR\\/STD|Gesamt Lackierung|Total Lackmaterial|(von|auf) Seite|sous.?.?total|zusammenzug|zwischentotal|Li..?.?ertr(a|o)g\\:?|(Netto ?-Auftragswert)|( Fax\\: ?\\+?[0-9])|(Ust-Idn)|(Telefon\\:? ?\\+?[0-9])|(Telefax\\:? ?\\+?[0-9])|(nettogesa(rn|m)tpre.s)|(betriebswirt)|(konto\\:)|(iban\\:)|(SWIFT\\:)|(Deutsche Bank)|(Postbank)|(Sparkasse)|(Amtsgericht)|(gmbh)|(dortmund)|(münchen)|(berlin)|(köln)|(hannover)|(frankfurt)|(hamburg)|(düsseldorf)|(gerichtsstand)|(steuernummer)|(bankverbindung)|(iban de)|(telefon 0)|(geschäftsführer)|(amtsgericht)|(hrb-nr)|(steuer-nr)|(Rep.-Ende)|(Rep.-Beginn)|(Schaden Nr\\:)|(KOM\\:)|(system audatex)";

        /// <summary>
        /// Fills or extends the table named tableName inside results. A new table is added to
        /// results only if it ends up with at least one row.
        /// </summary>
        public void Analyze(MultiPageResultReader ocrResults, string tableName, RecognitionResultSet results)
        {
            try
            {
                if (ocrResults == null || ocrResults.OcrPages == null || ocrResults.PageCount == 0) return;
                var table = results.DataTables.FirstOrDefault(c => c.TableName == tableName);
                if (table == null)
                {
                    table = new LineItemDataTable(tableName);
                    foreach (var colName in this.Columns)
                    {
                        table.Columns.Add(colName);
                    }
                }
                var matchedLines = new List<OcrLine>();
                // Start rows are keyed by their line index within the page, and only the first row
                // per index is kept, so starts on different pages with the same index collapse to
                // one entry.
                var starts = GetRows(ocrResults, results, table, this.StartingRowRegexes, matchedLines);
                var zeitbasisRights = new Dictionary<int, int>();
                if (starts.Any())
                {
                    // Starts are processed in line-index order. Since matchedLines is shared, a
                    // line claimed as a body row under an earlier start can't be claimed again
                    // later.
                    foreach (var start in starts.OrderBy(c => c.Key))
                    {
                        // Ending rows are searched only from the start's page onward, and on the
                        // start page only below the start line.
                        var ends = GetRows(ocrResults, results, table, this.EndingRowRegexes, matchedLines, startat: start.Value, startAtLine: start.Key);
                        if (ends != null && ends.Any())
                        {
                            // The first end is the earliest by page, then by line index. Its "AW"
                            // right edge is recorded once per page as the reference for the column
                            // check below.
                            var fe = ends.OrderBy(c => c.Value.Page).ThenBy(c => c.Key).FirstOrDefault();
                            if (fe.Value != null && fe.Value["AW"] != null)
                            {
                                if (!zeitbasisRights.ContainsKey(fe.Value.Page) && fe.Value["AW"].Region.Right > 0)
                                    zeitbasisRights.Add(fe.Value.Page, fe.Value["AW"].Region.Right);
                            }

                            // Body rows lie strictly between the start and end lines. On pages in
                            // between, every line qualifies.
                            GetRows(ocrResults, results, table, this.RowRegexes, matchedLines, startat: start.Value, endat: fe.Value, startAtLine: start.Key, endAtLine: fe.Key);
                        }
                    }
                }

                // Start and end rows were added to the table too, so they are subject to the same
                // removal checks as body rows.
                var toRemove = new List<LineItemDataRow>();
                foreach (var row in table.Rows)
                {
                    if (row.LinkedDataCells.All(c => string.IsNullOrEmpty(c.Text)))
                    {
                        toRemove.Add(row);
                    }

                    if (zeitbasisRights.Count > 0)
                    {
                        // A page with no recorded end uses the first recorded right edge. For
                        // example, with only page 1 → 500 recorded, a page-2 row is compared
                        // against 500.
                        var uis = zeitbasisRights.ContainsKey(row.Page) ? zeitbasisRights[row.Page] : zeitbasisRights.FirstOrDefault().Value;
                        // The row is dropped when its non-empty "AW" cell's right edge is not
                        // IsSimilar to the reference, with the cell's height passed as the third
                        // argument.
                        if (uis > 0 && row["AW"] != null && !string.IsNullOrEmpty(row["AW"].Text) && !row["AW"].Region.Right.IsSimilar(uis, row["AW"].Region.Height))
                        {
                            toRemove.Add(row);
                        }
                    }
                }

                foreach (var toR in toRemove)
                {
                    table.Rows.Remove(toR);
                }

                if (table.Rows.Any() && !results.DataTables.Contains(table))
                {
                    results.DataTables.Add(table);
                }
                // Rows were appended in pattern order and then page order, not reading order, so a
                // final sort is needed.
                table.SortRows();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Tries every pattern against every eligible line and adds a new row to the table for each
        /// match. The result maps line index to the first row created on that index. Every matched
        /// line is appended to matchedLines, which the caller relies on across calls.
        /// </summary>
        private Dictionary<int, LineItemDataRow> GetRows(MultiPageResultReader ocrResults, RecognitionResultSet results, LineItemDataTable table, string[] regexes, List<OcrLine> matchedLines, LineItemDataRow startat = null, LineItemDataRow endat = null, bool stopatFirst = false, int startAtLine = -1, int endAtLine = -1)
        {
            var startDict = new Dictionary<int, LineItemDataRow>();
            foreach (var reader in ocrResults.OcrPages)
            {
                // A non-null TotalAmountSumRule.PagesToProcess restricts all passes to the listed
                // pages.
                if (TotalAmountSumRule.PagesToProcess != null)
                {
                    if (!TotalAmountSumRule.PagesToProcess.Contains(reader.Page)) continue;
                }
                if (startat != null)
                {
                    if (reader.Page < startat.Page)
                        continue;
                }

                if (endat != null)
                {
                    if (reader.Page > endat.Page)
                        continue;
                }
                // Patterns form the outer loop, so an earlier pattern claims its lines on a page
                // before later patterns see them.
                foreach (var regex in regexes)
                {
                    foreach (var line in reader.OcrLines)
                    {
                        if (startAtLine > -1)
                        {
                            if ((startat == null || reader.Page == startat.Page) && line.LineIndex <= startAtLine)
                                continue;
                        }

                        if (endAtLine > -1)
                        {
                            if ((endat == null || reader.Page == endat.Page) && line.LineIndex >= endAtLine)
                                continue;
                        }
                        if (Regex.IsMatch(line.Text, BadLine, RegexOptions.IgnoreCase) && !this.ProcessBadLines)
                        {
                            continue;
                        }
                        if (matchedLines.Contains(line)) continue;
                        // Patterns run against trimmed text, while the BadLine check above uses
                        // the raw text.
                        var match = Regex.Match(line.Text.Trim(), regex, RegexOptions.IgnoreCase);
                        if (match != null && match.Success)
                        {
                            var newrow = new LineItemDataRow();
                            table.Rows.Add(newrow);
                            var usedOcrItems = new List<OcrItem>();
                            foreach (var col in table.Columns)
                            {
                                // GroupCollection's name indexer returns an unsuccessful group
                                // instead of null for unknown names, so a column without a
                                // matching group gets empty text.
                                if (match.Groups[col.ColumnName] != null)
                                {
                                    OcrItem ocr;
                                    var text = match.Groups[col.ColumnName].Value;
                                    if (col.ColumnName == "Zeitbasis")
                                    {
                                        // Any "Zeitbasis" capture containing an "o" or "O" is
                                        // replaced by the text "10" before it is stored.
                                        if (text.ToLower().Contains("o"))
                                            text = "10";
                                    }

                                    // usedOcrItems is per row, so two columns capturing the same
                                    // text on one line are mapped to different OCR items.
                                    newrow.AddDataCell(col.ColumnName, text, GetRegion(line, reader, match.Groups[col.ColumnName].Value, false, usedOcrItems, out ocr, isDescription: col.ColumnName == "Description"), false, reader.Page, true);
                                    newrow[col.ColumnName].LinkedOcrItem = ocr;
                                    newrow[col.ColumnName].Text = text;
                                    newrow[col.ColumnName].Page = reader.Page;
                                    if (ocr != null)
                                    {
                                        // Marks the linked OCR item as consumed by recognition.
                                        // When no region was found, ocr is null and nothing is
                                        // marked.
                                        ocr.Recognized = true;
                                    }
                                }
                            }

                            if (!startDict.ContainsKey(line.LineIndex))
                                startDict.Add(line.LineIndex, newrow);
                            matchedLines.Add(line);
                            if (stopatFirst)
                            {
                                return startDict;
                            }
                        }
                    }
                }
            }

            return startDict;
        }

        /// <summary>
        /// Returns the rectangle of the OCR items that spell text on the given line, and outputs
        /// the item, or a joined clone of several, through retItem. It returns Rectangle.Empty with
        /// a null item when nothing matches.
        /// </summary>
        private static Rectangle GetRegion(OcrLine line, SinglePageResultReader reader, string text, bool last, List<OcrItem> usedItems, out OcrItem retItem, bool isDescription = false)
        {
            retItem = null;
            if (isDescription)
            {
                // For descriptions, a trailing number of one or two digits with an optional
                // decimal part is cut off. For example, "Stoßfänger 2,5" becomes "Stoßfänger".
                if (Regex.IsMatch(text, " \\d{1,2}(([,.])\\d{1,3})?$"))
                {
                    text = Regex.Replace(text, " \\d{1,2}(([,.])\\d{1,3})?$", "");
                }
            }
            if (isDescription)
            {
                if (text.EndsWith(" 0,0"))
                {
                    text = text.Substring(0, text.Length - 4).TrimStart();
                }
            }

            // An exact short group on the same line is preferred. With last set, the last such
            // group wins instead of the first.
            var group = reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == text);
            if (last)
            {
                group = reader.ShortGroups.LastOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == text);
            }
            if (group == null)
            {
                // Falls back to a group whose text matches once commas in the target are written
                // as semicolons.
                group = reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == text.Replace(",", ";"));
            }

            if (group == null)
            {
                var newgroup = new List<OcrItem>();
                string curText = "";
                // Builds a run of consecutive unused items whose texts are each contained in the
                // target, resetting on any item that isn't. For "Tür vorne" with items "Ersatz",
                // "Tür", "vorne", the run becomes "Tür", then "Tür vorne", and the loop stops.
                foreach (var l in line.InnerItems)
                {
                    if (usedItems.Contains(l))
                        continue;
                    if (text.Contains(l.Text))
                    {
                        if (!string.IsNullOrEmpty(curText)) curText += " ";
                        curText += l.Text;
                        newgroup.Add(l);
                    }
                    else
                    {
                        curText = "";
                        newgroup = new List<OcrItem>();
                    }

                    if (curText == text)
                    {
                        break;
                    }
                }

                // A run that never equalled the target is still used if it is non-empty, so a
                // partial match yields a region covering only the matched part.
                if (!string.IsNullOrEmpty(curText) && newgroup.Any())
                {
                    // A description ending in a lone "1" item loses that item, as long as at least
                    // one other item remains.
                    if (isDescription && newgroup.Count > 1 && newgroup.Last().Text == "1")
                    {
                        newgroup.Remove(newgroup.Last());
                    }
                    // The region comes from ConnectRectangles applied to the run's item
                    // rectangles, starting from the first item.
                    var region = newgroup.Select(c => c.Region).First().ConnectRectangles(newgroup.Select(c => c.Region));
                    usedItems.AddRange(newgroup);
                    // Clones are joined so the original items stay untouched. The clone keeps the
                    // originals as its InnerItems.
                    var clone = newgroup.ElementAt(0).Clone(false);
                    if (newgroup.Count > 1)
                    {
                        foreach (var nitem in newgroup.Skip(1))
                        {
                            clone.Join(nitem.Clone(false));
                        }
                    }

                    retItem = clone;
                    clone.InnerItems = newgroup;
                    return region;
                }
            }
            retItem = group;
            if (group == null) return Rectangle.Empty;
            usedItems.Add(group);
            // The found group and its inner items are marked as used so later columns in this row
            // can't claim them again.
            if (group.InnerItems != null && group.InnerItems.Any()) usedItems.AddRange(group.InnerItems);
            return group.Region;
        }

        /// <summary>
        /// Copies an existing cell's text, region, validity and page into the row under columnName.
        /// Nothing is copied for a null cell.
        /// </summary>
        private static void AddDataCell(LineItemDataRow row, LineItemDataCell cell, string columnName)
        {
            if (cell != null)
            {
                row.AddDataCell(columnName, cell.Text, cell.Region, cell.Valid, cell.Page, true);
            }
        }
    }
}
