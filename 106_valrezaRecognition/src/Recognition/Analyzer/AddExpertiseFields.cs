/*
 * Builds paint-related ("Lackierung") text fields for an expertise document from OCR lines and a
 * stored "Kalkulation" calculation, and registers each one in Results. Process drives everything:
 * it reads the calculation, collects a table header across all pages, then adds text from the
 * calculation's paint section, its material subtype, and the "Lackierung" line-item table together
 * with the labelled paint cost block. Every builder keeps one RecognitionResult per field name,
 * creates and registers it on first use, and appends later page or group text with a line break.
 * GetTextBetweenLines and GetRegionBetweenLines turn line ranges into text and bounding rectangles
 * taken from ocrResults.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LearningSolution;
using valreza.Recognition.PostScriptActions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace valreza.Recognition.Recognition.Analyzer
{
   /// <summary>
   /// Post-script action that only adds fields; base.Process runs after all of them have been
   /// registered.
   /// </summary>
   public class AddExpertiseFields : PostScriptActionBase
   {
      public override string ToString()
      {
         return "Add Expertise Fields";
      }

      /// <summary>
      /// Does nothing unless Results.Variables holds "Kalkulation", which is cast to
      /// Endsummenkalkulation. The single header result is passed by ref through the page loop, so
      /// text from every page with a "Lackierung" entry ends up in one field.
      /// </summary>
      public override void Process()
      {
         if (!Results.Variables.ContainsKey("Kalkulation"))
            return;

         Endsummenkalkulation? calculation = null;

         if (Results.Variables != null && Results.Variables.ContainsKey("Kalkulation"))
         {
            calculation = (Endsummenkalkulation)Results.Variables["Kalkulation"];
         }

         if (calculation == null)
            return;

         RecognitionResult? resultTabellenkopf = null;
         foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResults in Results.PageResults)
         {
            Dictionary<string, RecognitionResult> page = pageResults.Value;
            AddResultTabellenkopf(page, pageResults, ref resultTabellenkopf);
         }

         // Each builder registers its own field name, so the order here only sets the order in
         // which results are added.
         AddLackierungEndsummenkalkulation(calculation);
         AddLackierungMaterial(calculation);


         AddLackierungTable(Results.GetTable("Lackierung"));


         base.Process();
      }

      /// <summary>
      /// Seeds "Lackierungstext Tabelle" from the line-item table when it has rows, then passes
      /// that result by ref to AddResultZeitkosten for each page. The labelled cost text is then
      /// appended to the same field rather than registered a second time.
      /// </summary>
      private void AddLackierungTable(LineItemDataTable? table)
      {
         // This starts as null, so AddResultZeitkosten clones and registers a new one when the
         // table is missing.
         RecognitionResult? resultLackierungstext = null;

         if (table != null && table.Rows.Any())
         {
            resultLackierungstext = new RecognitionResult();
            resultLackierungstext.Text = CreateTextFromTable(table);

            LineItemDataRow firstRow = table.Rows.First();
            resultLackierungstext.Page = firstRow.Page;
            resultLackierungstext.Region = table.GetRegion(firstRow.Page);
            resultLackierungstext.ItemName = "Lackierungstext Tabelle";

            // InternalValue mirrors Text here, and AddResultZeitkosten sets it again after
            // appending.
            resultLackierungstext.InternalValue = resultLackierungstext.Text;

            Results.AddResult(resultLackierungstext, false);
            Results.Fields.Add(resultLackierungstext.ItemName, resultLackierungstext);
         }

         foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResults in Results.PageResults)
         {
            Dictionary<string, RecognitionResult> page = pageResults.Value;
            AddResultZeitkosten(page, pageResults, ref resultLackierungstext);
         }
      }

      /// <summary>
      /// Renders the table as fixed-width text using one composite format string with a placeholder
      /// per column that has text. Each entry of a row's lines is then formatted against it.
      /// </summary>
      private string CreateTextFromTable(LineItemDataTable table)
      {
         var regions = new Dictionary<int, Rectangle>();

         // Columns are sorted first so that the placeholder order and the argument order built
         // from table.Columns below match.
         table.SortColumns();

         var columnDefinition = new StringBuilder();
         var nextColumnIndex = 0;
         foreach (LineItemDataColumn column in table.Columns)
         {
            // Lösche zunächst Zellen raus, die keinen Text haben
            List<LineItemDataCell> dataCells = column.LinkedDataCells
                                                     .Where(i => i.Text != null)
                                                     .ToList();

            // Only columns with at least one non-null cell text take a placeholder index, matching
            // the check in the row loop.
            if (dataCells.Any())
            {
               // Danach muss die maximale Zeilenlänge von einer Zelle ermittelt werden
               List<int> lines = dataCells
                                 .Select(y => y.Text.Split(new[]
                                                                        {
                                                                           Environment.NewLine
                                                                        },
                                                                        StringSplitOptions.
                                                                           RemoveEmptyEntries))
                                 .SelectMany(x => x).Select(x => x.Length)
                                 .ToList();

               if (lines.Any())
               {
                  int maxColumnLength = lines.Max(t => t);
                  // Width is the longest single cell line, capped at 40, plus 3 spaces of padding.
                  // For example, a longest line of 12 gives width 15, and one of 55 gives 43.
                  maxColumnLength = Math.Min(40, maxColumnLength); // Maximal 40 Zeichen

                  // "EUR" and "AW" use a positive width so amounts are right-aligned, e.g.
                  // "{0,15}". Every other column gets a negative width and is left-aligned, e.g.
                  // "{1,-15}".
                  if (column.ColumnName == "EUR" || column.ColumnName == "AW")
                  {
                     columnDefinition.AppendFormat("{{{0},{1}}}",
                                                   nextColumnIndex,
                                                   maxColumnLength + 3);
                  }
                  else
                  {
                     columnDefinition.AppendFormat("{{{0},-{1}}}",
                                                   nextColumnIndex,
                                                   maxColumnLength + 3);
                  }
               }

               nextColumnIndex++;
            }
         }

         var tableText = new StringBuilder();
         // Create format string from columns dynamically
         string format = columnDefinition.ToString();
         foreach (LineItemDataRow row in table.Rows)
         {
            var currentRow = new RowTextArrays();
            // Rows whose Page is not above zero are left out of the text entirely.
            if (row.Page > 0)
            {
               foreach (LineItemDataColumn column in table.Columns)
               {
                  // Columns with no linked cells that have text get no entry, which keeps the
                  // argument count in step with the placeholders built above. An empty cell still
                  // adds "" so its column stays aligned.
                  if (column.LinkedDataCells.Any(i => i.Text != null))
                  {
                     // Add all cells of the current row to list of cell texts
                     currentRow.CellTexts.Add(column.ColumnName, new List<string>());
                     var texts = currentRow.CellTexts[column.ColumnName];
                     LineItemDataCell? dataCell = row[column.ColumnName];
                     if (dataCell != null && !string.IsNullOrEmpty(dataCell.Text))
                     {
                        // Multi-line cells are split on Environment.NewLine with empty entries
                        // dropped, so each visible cell line becomes a separate entry.
                        var lines = dataCell.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                        texts.AddRange(lines);
                     }
                     else
                     {
                        texts.Add("");
                     }
                  }
               }

               // Add region of this row to collected rectangle list
               Rectangle region = row.Region(row.Page);
               if (!regions.ContainsKey(row.Page))
               {
                  regions.Add(row.Page, region);
               }
               else
               {
                  regions[row.Page] = region.ConnectRectangle(regions[row.Page]);
               }

               // Each list from GetLists is written as one output line formatted with the shared
               // format string. Lines are separated by a break only after the first, so the text
               // has no leading or trailing newline.
               List<List<string>> allRowList = currentRow.GetLists();
               foreach (List<string> rowList in allRowList)
               {
                  if (tableText.Length != 0)
                     tableText.AppendLine();
                  tableText.AppendFormat(format, rowList.ToArray());
               }
            }
         }

         string text = tableText.ToString();
         return text;
      }

      /// <summary>
      /// Takes the text between a start label and an end marker on one page and adds it to the
      /// shared result. When both labels exist, "Label_LackierMaterialkosten" wins because it is
      /// checked last. Pages without a start label leave the result unchanged apart from refreshing
      /// InternalValue.
      /// </summary>
      private RecognitionResult? AddResultZeitkosten(Dictionary<string, RecognitionResult> page, KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResults, ref RecognitionResult? result)
      {
         if (page.ContainsKey("Label_LackierZeitkosten") || page.ContainsKey("Label_LackierMaterialkosten"))
         {
            RecognitionResult? resultStart = null;
            if (page.ContainsKey("Label_LackierZeitkosten"))
            {
               resultStart = page["Label_LackierZeitkosten"];
            }
            if (page.ContainsKey("Label_LackierMaterialkosten"))
            {
               resultStart = page["Label_LackierMaterialkosten"];
            }
            RecognitionResult? resultEnd = page.Values.FirstOrDefault(c => c.ItemName == "GESAMT-LACKIERZEIT");
            int minDeltaY = 0;
            int maxDeltaY = 0;
            if (resultEnd == null)
            {
               resultEnd = page.Values.FirstOrDefault(c => c.ItemName == "Ersatzteile");
               maxDeltaY = -1;
            }
            if (resultStart != null && resultEnd != null)
            {
               minDeltaY = resultStart.Line + minDeltaY;
               maxDeltaY = resultEnd.Line + maxDeltaY;

               string text = GetTextBetweenLines(minDeltaY, maxDeltaY, pageResults.Key, resultStart.Page, resultEnd.Page);
               Rectangle region = GetRegionBetweenLines(minDeltaY, maxDeltaY, pageResults.Key, resultStart.Page, resultEnd.Page);

               if (result == null)
               {
                  // The first match clones the start label, keeping its other properties, then
                  // renames it and registers it. Its Region comes from this first span only; later
                  // pages only extend Text.
                  result = (RecognitionResult)resultStart.Clone();
                  result.ItemName = "Lackierungstext Tabelle";
                  result.Text = "";

                  Results.AddResult(result, false);
                  Results.Fields.Add(result.ItemName, result);

                  result.Region = region;
               }

               // Text from later pages is joined with Environment.NewLine. The empty check keeps
               // the first block from starting with a break.
               if (string.IsNullOrEmpty(result.Text))
               {
                  result.Text = text;
               }
               else
               {
                  result.Text += Environment.NewLine;
                  result.Text += text;
               }
            }
         }
         if (result != null)
         {
            result.InternalValue = result.Text;
         }

         return result;
      }

      /// <summary>
      /// Requires a calculation page above -1 and a Lackierung section. The first subtype whose
      /// lowercased name contains "material" supplies the OCR lines.
      /// </summary>
      private void AddLackierungMaterial(Endsummenkalkulation calculation)
      {
         if (calculation.Page > -1 && calculation.Lackierung != null)
         {
            Untertyp? lackMaterial = calculation.Lackierung.Untertypen.FirstOrDefault(c => c.Name.ToLower().Contains("material"));
            if (lackMaterial != null)
            {
               List<OcrLine> innerOcrLines = lackMaterial.Lines;

               // Lines without inner items are skipped, and the page of a line is the page of its
               // first inner item. Each page group is rendered from its lowest to its highest
               // LineIndex.
               IEnumerable<IGrouping<int, OcrLine>> ocrGroupByPage = innerOcrLines.Where(c => c.InnerItems != null && c.InnerItems.Any()).Select(c => c).GroupBy(c => c.InnerItems.First().Page);

               RecognitionResult? result = null;
               foreach (IGrouping<int, OcrLine> lineGroup in ocrGroupByPage)
               {
                  int minLine = lineGroup.Min(c => c.LineIndex);
                  int maxLine = lineGroup.Max(c => c.LineIndex);
                  int page = lineGroup.First().InnerItems.First().Page;

                  string text = GetTextBetweenLines(minLine, maxLine, page, page, page);
                  Rectangle region = GetRegionBetweenLines(minLine, maxLine, page, page, page);

                  // The field takes Page and Region from the first group only. Groups from further
                  // pages only append text.
                  if (result == null)
                  {
                     result = new RecognitionResult();
                     result.ItemName = "Lackierungstext Lackmaterial";
                     result.Text = "";
                     result.Page = lineGroup.First().InnerItems.First().Page;
                     result.Region = region;

                     Results.AddResult(result, false);
                     Results.Fields.Add(result.ItemName, result);
                  }

                  if (string.IsNullOrEmpty(result.Text))
                  {
                     result.Text = text;
                  }
                  else
                  {
                     result.Text += Environment.NewLine;
                     result.Text += text;
                  }
               }

               if (result != null)
               {
                  result.InternalValue = result.Text;
               }
            }
         }
      }

      /// <summary>
      /// Builds "Lackierungstext Endsummenkalkulation" from the lines linked to the calculation's
      /// paint section, starting at the "LACKIERUNG" label when that label is on the same page.
      /// </summary>
      private void AddLackierungEndsummenkalkulation(Endsummenkalkulation calculation)
      {
         if (calculation.Page > -1 && calculation.Lackierung != null && calculation.Lackierung.LinkedLines != null)
         {
            if (calculation.Page > 0) // Wegen einer else If Anweisung kann das aussortieren von nicht gefundenen Einträgen aus Results.PageResults nicht bei der Zuweisung der Kalkulation passieren, da wir wegen den Keys zur Seite wissen wollen, deswegen müssen wir hier nochmal prüfen, damit der Aufruf über den Key nicht fehlschlägt
            {
               // Indexing PageResults by calculation.Page throws if that page has no entry; the
               // guard above only excludes page numbers of zero or below.
               Dictionary<string, RecognitionResult> page = Results.PageResults[calculation.Page];
               RecognitionResult? lackierungLabel = null;
               if (page.ContainsKey("LACKIERUNG"))
               {
                  lackierungLabel = page["LACKIERUNG"];
               }

               IEnumerable<IGrouping<int, OcrLine>> ocrGroupByPage = calculation.Lackierung.LinkedLines.Where(c => c.InnerItems != null && c.InnerItems.Any()).Select(c => c).GroupBy(c => c.InnerItems.First().Page);

               RecognitionResult? result = null;
               foreach (IGrouping<int, OcrLine> lineGroup in ocrGroupByPage)
               {
                  int minLine = lineGroup.Min(c => c.LineIndex) - 1;
                  int maxLine = lineGroup.Max(c => c.LineIndex) + 1;
                  if (lackierungLabel != null && lackierungLabel.Line != minLine && lackierungLabel.Page == lineGroup.Key)
                  {
                     minLine = lackierungLabel.Line;
                  }
                  int linePage = lineGroup.First().InnerItems.First().Page;

                  string text = GetTextBetweenLines(minLine, maxLine, linePage, linePage, linePage);
                  Rectangle region = GetRegionBetweenLines(minLine, maxLine, linePage, linePage, linePage);

                  if (result == null)
                  {
                     result = new RecognitionResult();
                     result.ItemName = "Lackierungstext Endsummenkalkulation";
                     result.Text = "";
                     result.Page = lineGroup.First().InnerItems.First().Page;
                     result.Region = region;

                     Results.AddResult(result, false);
                     Results.Fields.Add(result.ItemName, result);
                  }

                  if (string.IsNullOrEmpty(result.Text))
                  {
                     result.Text = text;
                  }
                  else
                  {
                     result.Text += Environment.NewLine;
                     result.Text += text;
                  }
               }

               if (result != null)
               {
                  result.InternalValue = result.Text;
               }
            }
         }
      }

      /// <summary>
      /// Collects the table header between the page's "Lackierung" result and the lowest
      /// "Pos_Label_Lackierung…" label on that page. It accumulates into one field across pages,
      /// the same way AddResultZeitkosten does.
      /// </summary>
      private RecognitionResult? AddResultTabellenkopf(Dictionary<string, RecognitionResult> page, KeyValuePair<int, Dictionary<string, RecognitionResult>> pageResults, ref RecognitionResult? resultTabellenkopf)
      {
         if (page.ContainsKey("Lackierung"))
         {
            RecognitionResult resultStart = page["Lackierung"];
            List<RecognitionResult> resultsEnd = page.Values.Where(c => c.ItemName.StartsWith("Pos_Label_Lackierung")).ToList();
            if (resultStart != null && resultsEnd.Any())
            {
               // The label with the largest Line is chosen, so the span covers every position
               // label on the page.
               RecognitionResult resultLastEnd = resultsEnd.OrderByDescending(x => x.Line).First();

               int minDeltaY = resultStart.Line;
               int maxDeltaY = resultLastEnd.Line;

               string text = GetTextBetweenLines(minDeltaY, maxDeltaY, pageResults.Key, resultStart.Page, resultLastEnd.Page);
               Rectangle region = GetRegionBetweenLines(minDeltaY, maxDeltaY, pageResults.Key, resultStart.Page, resultLastEnd.Page);

               if (resultTabellenkopf == null)
               {
                  resultTabellenkopf = (RecognitionResult)resultStart.Clone();
                  resultTabellenkopf.ItemName = "Lackierungstext Tabellenkopf";
                  resultTabellenkopf.Text = "";

                  Results.AddResult(resultTabellenkopf, false);
                  Results.Fields.Add(resultTabellenkopf.ItemName, resultTabellenkopf);

                  resultTabellenkopf.Region = region;
               }

               if (string.IsNullOrEmpty(resultTabellenkopf.Text))
               {
                  resultTabellenkopf.Text = text;
               }
               else
               {
                  resultTabellenkopf.Text += Environment.NewLine;
                  resultTabellenkopf.Text += text;
               }
            }
         }
         if (resultTabellenkopf != null)
         {
            resultTabellenkopf.InternalValue = resultTabellenkopf.Text;
         }

         return resultTabellenkopf;
      }

      /// <summary>
      /// Returns the top line's rectangle joined with every line from topLine through bottomLine on
      /// the given one-based page. When the two label pages differ, nothing is joined and only the
      /// top line's rectangle is returned.
      /// </summary>
      private Rectangle GetRegionBetweenLines(int topLine, int bottomLine, int page, int toplinePage, int bottomLinePage)
      {
         // A top line of 0 is moved to 1 before the lookup. GetRegionBetweenLines and
         // GetTextBetweenLines apply the same rule, so they stay on the same span.
         if (topLine == 0)
            topLine = 1;

         // page is one-based, so the OCR page list is indexed with page - 1.
         OcrLine topOcrLine = ocrResults.OcrPages[page - 1].GetLine(topLine);

         Rectangle region = topOcrLine.Region;
         foreach (OcrLine ocrLine in ocrResults.OcrPages[page - 1].OcrLines)
         {
            if (toplinePage == bottomLinePage)
            {
               if (ocrLine.LineIndex >= topLine && ocrLine.LineIndex <= bottomLine)
               {
                  region = region.ConnectRectangle(ocrLine.Region);
               }
            }
         }

         return region;
      }

      /// <summary>
      /// Concatenates OCR line texts on the given one-based page, starting with the top line's
      /// text. The other lines are chosen by how toplinePage and bottomLinePage relate to page.
      /// </summary>
      private string GetTextBetweenLines(int topLine, int bottomLine, int page, int toplinePage, int bottomLinePage)
      {
         if (topLine == 0)
            topLine = 1;

         OcrLine topOcrLine = ocrResults.OcrPages[page - 1].GetLine(topLine);

         string connectedText = topOcrLine.Text;
         foreach (OcrLine ocrLine in ocrResults.OcrPages[page - 1].OcrLines)
         {
            if (toplinePage == bottomLinePage)
            {
               // On a single page, indexes above topLine through bottomLine are appended. The
               // strict lower bound keeps the top line, which is already in the text, from being
               // added twice.
               if (ocrLine.LineIndex > topLine && ocrLine.LineIndex <= bottomLine)
               {
                  if (!string.IsNullOrEmpty(connectedText))
                     connectedText += Environment.NewLine;

                  connectedText += ocrLine.Text;
               }
            }
            else if (page == toplinePage)
            {
               // When the range starts on this page but ends on another, every line at or below
               // topLine, down to the end of the page, is appended.
               if (ocrLine.LineIndex >= topLine)
               {
                  if (!string.IsNullOrEmpty(connectedText))
                     connectedText += Environment.NewLine;

                  connectedText += ocrLine.Text;
               }
            }
            else
            {
               // Otherwise this is treated as the continuation page, and lines from the top of the
               // page through bottomLine are appended.
               if (ocrLine.LineIndex <= bottomLine)
               {
                  if (!string.IsNullOrEmpty(connectedText))
                     connectedText += Environment.NewLine;

                  connectedText += ocrLine.Text;
               }
            }
         }

         return connectedText;
      }
   }
}
