/*
 * Corrects the "Invoice Line Items" table after recognition, then calls the base Process. When the
 * simple DMS check matches, a row lacking Quantity gets it from the one OCR word found between its
 * article-number and description cells. A 6–8 digit number at the start of a description is copied
 * into an ArticleNumber2 column, which is created the first time it is needed. A second pass does
 * the same with a looser pattern, but only on pages whose header labels match.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.Recognition.LineItems;
using valreza.Recognition.PostScriptActions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LineItems;





namespace valreza.Recognition.Recognition.Analyzer
{
    public class CorrectLineItems : PostScriptActionBase
    {
        public override String ToString()
        {
            return "CorrectLineItems";
        }

        /// <summary>
        /// True only when the page holds a result under name and that result's text passes
        /// IsSimilar against value with a threshold of 80.
        /// </summary>
        private static bool HeaderExsists(KeyValuePair<int, Dictionary<string, RecognitionResult>> pr,string name, string value)
        {
            return  pr.Value.ContainsKey(name) && pr.Value[name].Text.IsSimilar(value, 80);
        }

        /// <summary>
        /// If Results is null or the table is missing, nothing is changed and only base.Process
        /// runs.
        /// </summary>
        public override void Process()
        {
            if(Results != null)
            {
                LineItemDataTable table = Results.GetTable("Invoice Line Items");
                // Evaluated once before the row loop because it depends on the file and OCR
                // results, not on any row.
                bool isVaudis = SimpleDmsChecker.IsDms("Vaudis", this.OcrFile, this.OcrResults);
                if (table != null)
                {
                    foreach (LineItemDataRow row in table.Rows)
                    {
                        // Only rows with an article number and a description but no quantity are
                        // repaired.
                        if(isVaudis && row["ArticleNumber"] != null && row["Quantity"] == null && row["Description"] != null)
                        {
                            LineItemDataCell columnArt = row["ArticleNumber"];
                            LineItemDataCell columnDesc = row["Description"];
                            // The article cell must lie entirely left of the description, and its
                            // text must hold no run of 6–9 digits: "A12" passes, "1234567" does
                            // not.
                            if (columnArt.Region.Right < columnDesc.Region.Left && !Regex.IsMatch(columnArt.Text, @"\d{6,9}"))
                            {
                                SinglePageResultReader reader = ocrResults.GetPage(row.Page);
                                OcrLine line = reader.GetLine(columnArt.Line);
                                if(line != null && line.InnerItems != null)
                                {
                                    // Candidates are single words (no space) lying horizontally
                                    // strictly between the article cell's right edge and the
                                    // description's left edge.
                                    List<OcrItem> otherItems = line.InnerItems.Where(c => !c.Text.Contains(" ") && c.Region.Left > columnArt.Region.Right && c.Region.Right < columnDesc.Region.Left).ToList();
                                    // Exactly one candidate is required, so an ambiguous gap
                                    // leaves Quantity empty.
                                    if(otherItems.Count() == 1)
                                    {
                                        // Anchored only at the start, so "2", "12,5" and "3.250"
                                        // match, and "12pcs" also matches because there is no end
                                        // anchor.
                                        if(Regex.IsMatch(otherItems.First().Text, @"^\d{1,2}([,.]\d{1,3})?"))
                                        {
                                            // The link and text are set again after adding the
                                            // cell so that both come from the chosen OCR word.
                                            row.AddDataCell("Quantity", otherItems.First().CreateDataCell(), true);
                                            row["Quantity"].LinkedOcrItem = otherItems.First();
                                            row["Quantity"].Text = otherItems.First().Text;
                                        }
                                    }
                                }
                            }
                        }
                        LineItemDataCell ed = row["Description"];
                        if(ed != null)
                        {
                            // Markers are required on both sides: "*1234567*" matches, and
                            // trimming leaves "1234567".
                            String parttern = @"^[*'•]\d{6,8}[*'•]";
                            if (Regex.IsMatch(ed.Text, parttern))
                            {
                                String hinweisNr = Regex.Match(ed.Text, parttern).Value.Trim('*', '\'','•');
                                // The column is added only when a match occurs, so other tables
                                // keep their columns unchanged.
                                if (table.Columns["ArticleNumber2"] == null)
                                {
                                    table.Columns.Add("ArticleNumber2");
                                }
                                OcrItem otherItem = null;
                                Rectangle region = Rectangle.Empty;
                                // The cell takes its region and link from the first inner item of
                                // the description's OCR item. Without one, the region stays
                                // Rectangle.Empty and the link stays null.
                                if (ed.LinkedOcrItem != null && ed.LinkedOcrItem.InnerItems != null)
                                {
                                    otherItem = ed.LinkedOcrItem.InnerItems.FirstOrDefault();
                                    if (otherItem != null)
                                        region = otherItem.Region;
                                }
                                row.AddDataCell("ArticleNumber2", hinweisNr, region, false, row.Page, true);
                                row["ArticleNumber2"].LinkedOcrItem = otherItem;
                                row["ArticleNumber2"].Text = hinweisNr;
                            }
                        }
                    }

                    foreach (var pr in Results.PageResults)
                    {
                        // The page qualifies when it has both the description and number labels,
                        // plus either the total-price or the quantity label.
                        if(HeaderExsists(pr, "Pos_Label_Description", "bezeichnung") &&
                            HeaderExsists(pr, "Pos_Label_ArticleNumber","Nr.") &&
                                (HeaderExsists(pr, "Pos_Label_TotalPrice", "betrag") ||
                                    HeaderExsists(pr, "Pos_Label_Quantity", "menge einheit")))
                        {
                            foreach (LineItemDataRow row in table.Rows)
                            {
                                // Each qualifying page handles only its own rows.
                                if (row.Page != pr.Key)
                                    continue;
                                SinglePageResultReader reader = ocrResults.GetPage(row.Page);
                                if (reader != null)
                                {
                                    LineItemDataCell ed = row["Description"];
                                    if (ed != null)
                                    {
                                        // Markers are optional here, so a plain leading "12345678"
                                        // matches too. For "123456789" the match is "12345678",
                                        // because at most 8 digits are taken.
                                        String parttern = @"^[*'•]?\d{6,8}[*'•]?";
                                        if (Regex.IsMatch(ed.Text, parttern))
                                        {
                                            String hinweisNr = Regex.Match(ed.Text, parttern).Value.Trim('*', '\'', '•');
                                            if (table.Columns["ArticleNumber2"] == null)
                                            {
                                                table.Columns.Add("ArticleNumber2");
                                            }
                                            OcrItem otherItem = null;
                                            Rectangle region = Rectangle.Empty;
                                            if (ed.LinkedOcrItem != null && ed.LinkedOcrItem.InnerItems != null)
                                            {
                                                otherItem = ed.LinkedOcrItem.InnerItems.FirstOrDefault();
                                                if (otherItem != null)
                                                    region = otherItem.Region;
                                            }
                                            // When this pass matches, it replaces the
                                            // ArticleNumber2 cell from the first pass for the same
                                            // row.
                                            row.AddDataCell("ArticleNumber2", hinweisNr, region, false, reader.Page, true);
                                            row["ArticleNumber2"].LinkedOcrItem = otherItem;
                                            row["ArticleNumber2"].Text = hinweisNr;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            
            // Runs on every path, after any corrections.
            base.Process();
        }
    }
}
