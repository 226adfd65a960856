/*
 * Builds invoice line items for one invoice layout from raw OCR lines and merges them into the
 * regular line-item table. For each page, ProcessPageRecognitionForBradeto scans every OCR line
 * for fixed-price lines and "Zu berechnende" labour summary lines, and writes the rows it derives
 * into a helper table. That helper table is shared across pages through the result set. After all
 * pages, PostProcess copies helper rows to the top of the "Invoice Line Items" table and drops
 * rows they duplicate. It then removes the helper tables and patches the remaining rows' article
 * numbers, quantities and unit prices from OCR geometry. So the per-page call must run on every
 * page before PostProcess.
 */
using System.Drawing;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LineItems;
using Region = System.Drawing.Region;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using System.Globalization;

namespace valreza.Recognition.Recognition.LineItems {
  public class BradetoTableAnalyzer {
    public void ProcessPageRecognitionForBradeto(SinglePageResultReader reader, string tableName, RecognitionResultSet results) {
      try {
        // Any other table name returns without touching the results, so this runs once per page
        // for the line-item table only.
        if (tableName != "Invoice Line Items") return;
        if (reader == null || reader.Words == null || !reader.Words.Any()) {
          return;
        }

        // The helper table is looked up by name first, so rows from later pages append to the
        // table created on an earlier page.
        var table = results.DataTables.FirstOrDefault(c => c.TableName == "BradetoTable");
        if (table == null) {
          table = new LineItemDataTable("BradetoTable");
          table.Columns.Add("ArticleNumber");
          table.Columns.Add("Description");
          table.Columns.Add("Quantity");
          table.Columns.Add("UnitPrice");
          table.Columns.Add("TotalPrice");
        }

        // Both analyzers see every line, so one line could yield rows from each.
        foreach (var ocrLine in reader.OcrLines) {
          AnalyzeFestpreis(reader, ocrLine, table);
          AnalyzeAWAnzahl(reader, ocrLine, table);
        }

        // A new table is only registered once it holds rows, and the Contains check stops a table
        // found by lookup from being added a second time.
        if (table.Rows.Any() && !results.DataTables.Contains(table)) {
          results.DataTables.Add(table);
        }
      } catch {
        throw;
      }
    }

    /// <summary>
    /// Matched case-sensitively in AnalyzeAWAnzahl and PostProcess, but case-insensitively when
    /// removing duplicate rows in WriteTableToInvoiceLineItems.
    /// </summary>
    static string _berechnende = @"berechnende";

    private static void AnalyzeFestpreis(SinglePageResultReader reader, OcrLine ocrLine, LineItemDataTable table) {
      // Expects a group code P1–P4, then " *", one character, "Festpre", one character, "s*", an
      // optional character, a space and an amount with two decimals. For example, "P2 Service *
      // Festpreis* 1.234,56" gives group "P2" and amount "1.234,56".
      var matchFestpreis = Regex.Match(ocrLine.Text, @"(?<group>P[1-4])(?<text>.*)? \*.Festpre.s\*.? (?<amount>(\d{1}\.)?\d{1,3}[,.]\d{2})");
      if (matchFestpreis.Success) {
        var group = matchFestpreis.Groups["group"].Value;
        var amount = matchFestpreis.Groups["amount"].Value;

        // Items are found by exact text, so if OCR split the token differently the item stays null
        // and the cell gets an empty region.
        OcrItem groupItem = ocrLine.InnerItems.FirstOrDefault(c => c.Text == group);
        OcrItem amountItem = ocrLine.InnerItems.FirstOrDefault(c => c.Text == amount);



        var articleNumbers = new List<string>();
        var descriptions = new List<string>();
        var linkedArticleItems = new List<OcrItem>();
        var linkedDescriptionItems = new List<OcrItem>();
        var descText = string.Empty;
        // Every later line on the page is searched with no stop, and lines that end with the same
        // group code are taken as the articles under this fixed price.
        var followingLines = reader.OcrLines.Where(c => c.LineIndex > ocrLine.LineIndex).ToList();
        foreach (var line in followingLines) {
          // Long article format such as "A123 456 78 90", then the description, then the group
          // code.
          var match2 = Regex.Match(line.Text, @"(?<article>[A-Z]\d{3} \d{3} \d{2} \d{2}( \d{2})?) (?<text>.*) (?<group>" + group + ")");
          if (match2.Success) {
            var articleNo = match2.Groups["article"].Value;
            var description = match2.Groups["text"].Value;
            if (!string.IsNullOrEmpty(descText)) descText += Environment.NewLine;
            descText += articleNo + " " + description;
            articleNumbers.Add(articleNo);
            descriptions.Add(description);
            // Null lookups are still added so both item lists stay index-aligned with
            // articleNumbers; nulls are filtered out when regions are built.
            linkedArticleItems.Add(reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == articleNo));
            linkedDescriptionItems.Add(reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == description));
          }

          // Short article formats: "12-3456", one capital and seven digits, or "Q" and two digits.
          var match = Regex.Match(line.Text, @"(?<article>(\d{2}-\d{4})|([A-Z]\d{7})|(Q\d{2})) (?<text>.*) (?<group>" + group + ")");
          if (match.Success) {
            var articleNo = match.Groups["article"].Value;
            var description = match.Groups["text"].Value;
            if (!string.IsNullOrEmpty(descText)) descText += Environment.NewLine;
            descText += articleNo + " " + description;
            articleNumbers.Add(articleNo);
            descriptions.Add(description);
            linkedArticleItems.Add(reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == articleNo));
            linkedDescriptionItems.Add(reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == description));
          }
        }

        // One row is written per fixed-price line even when no article lines are found; it then
        // holds only the total and the group code.
        var rowLeistung = new LineItemDataRow();
        table.Rows.Add(rowLeistung);
        rowLeistung.AddDataCell("TotalPrice", amount, amountItem != null ? amountItem.Region : Rectangle.Empty, false, reader.Page);
        // The group code itself serves as the article number of the fixed-price row.
        rowLeistung.AddDataCell("ArticleNumber", group, groupItem != null ? groupItem.Region : Rectangle.Empty, false, reader.Page);
        if (articleNumbers.Any()) {
          Rectangle articleRegion = Rectangle.Empty;
          Rectangle descRegion = Rectangle.Empty;
          // Article regions are merged into one rectangle first; the description regions are then
          // merged and joined onto it, so the final rectangle spans both columns.
          var regions = linkedArticleItems.Where(c => c != null).Select(x => x.Region).ToList();
          if (regions.Any()) {
            descRegion = regions.First().ConnectRectangles(regions);
            articleRegion = descRegion;
          }
          regions = linkedDescriptionItems.Where(c => c != null).Select(x => x.Region).ToList();
          if (regions.Any()) {
            descRegion = regions.First().ConnectRectangles(regions);
            articleRegion = articleRegion.ConnectRectangle(descRegion);
          }

          // The text holds one "article description" pair per matched line, joined by newlines,
          // placed on the combined region.
          rowLeistung.AddDataCell("Description", descText, articleRegion, false, reader.Page);
        }

      }

    }

    private static void AnalyzeAWAnzahl(SinglePageResultReader reader, OcrLine ocrLine, LineItemDataTable table) {
      // Greedy ".*" makes the last "count amount" pair on the line win. For example, "Zu
      // berechnende AW 12 1.234,56" gives aw "12" and amount "1.234,56".
      var matchAW = Regex.Match(ocrLine.Text, @"Zu " + _berechnende + @".* (?<aw>\d{1,2}) (?<amount>(\d{1}\.)?\d{1,3}[,.]\d{1,2})");
      if (matchAW.Success) {
        var aw = matchAW.Groups["aw"].Value;
        var amount = matchAW.Groups["amount"].Value;
        decimal? amountDecimal = amount.ConvertAmount(new CultureInfo("de-DE"));
        decimal? awDecimal = aw.ConvertAmount(new CultureInfo("de-DE"));

        var amountItem = ocrLine.InnerItems.FirstOrDefault(c => c.Text == amount);

        // Both values must parse and the count must be non-zero, because the unit price divides by
        // it.
        if (amountDecimal is not null && awDecimal is not null && awDecimal != 0) {
          // Example: 1234.56 / 12 = 102.88 per AW unit.
          decimal? unitPrice = (amountDecimal / awDecimal).Round(2);

          // Candidate detail lines lie above the summary line, within a 20-line window.
          var lines = GetLinesToAnalyzeAbove(reader, ocrLine);
          if (lines != null && lines.Any()) {
            var matchDetails = new List<ParsingLineMatch>();
            foreach (var line in lines) {
              // Detail line: article like "12-3456", a description without digits, an AW count and
              // an optional unit price, e.g. "12-3456 Bremsen prüfen 4".
              var matchDetail = Regex.Match(line.Text, @"(?<article>\d.?\d-\d{4}) (?<text>[^0-9]*) (?<aw>\d{1,2})( (?<unitprice>\d{1,3}[,.]\d{2}))?");
              if (matchDetail.Success) {
                var ocrDetails = new ParsingLineMatch();
                ocrDetails.OcrLine = line;
                ocrDetails.Description = matchDetail.Groups["text"].Value;
                ocrDetails.ArticleNumber = matchDetail.Groups["article"].Value;
                ocrDetails.AW = matchDetail.Groups["aw"].Value;
                ocrDetails.AwDecimal = ocrDetails.AW.ConvertAmount(new CultureInfo("de-DE"));
                if (matchDetail.Groups["unitprice"] != null) {
                  ocrDetails.UnitPrice = matchDetail.Groups["unitprice"].Value;
                }

                // Lines whose AW count does not parse are dropped, so the sum below never includes
                // a null.
                if (ocrDetails.AwDecimal is not null) {
                  matchDetails.Add(ocrDetails);
                }
              }
            }

            if (matchDetails.Any()) {

              var awSum = matchDetails.Sum(c => c.AwDecimal);
              // Rows are written only when the detail counts add up exactly to the summary count,
              // e.g. 4 + 8 = 12; any mismatch writes nothing.
              if (awSum == awDecimal) {
                foreach (var detail in matchDetails) {
                  var rowAw = new LineItemDataRow();
                  table.Rows.Add(rowAw);
                  // Each row's total is the shared unit price times its own count, e.g. 102.88 × 4
                  // = 411.52. Unit price and total are stored as decimal strings, not as OCR text.
                  var totalPrice = (unitPrice * detail.AwDecimal).Round(2);
                  rowAw.AddDataCell("TotalPrice", totalPrice.ToString(), Rectangle.Empty, false, reader.Page);
                  rowAw.AddDataCell("UnitPrice", unitPrice.ToString(), Rectangle.Empty, false, reader.Page);
                  rowAw.AddDataCell("ArticleNumber", detail.ArticleNumber, GetRegion(detail.OcrLine, reader, detail.ArticleNumber), false, reader.Page);
                  rowAw.AddDataCell("Description", detail.Description, GetRegion(detail.OcrLine, reader, detail.Description), false, reader.Page);
                  rowAw.AddDataCell("Quantity", detail.AW, GetRegion(detail.OcrLine, reader, detail.AW), false, reader.Page);
                  // With a single detail row, the summary amount belongs to that row, so its OCR
                  // item and region are linked to the total.
                  if (amountItem != null && matchDetails.Count == 1) {
                    rowAw["TotalPrice"].LinkedOcrItem = amountItem;
                    rowAw["TotalPrice"].Region = amountItem.Region;
                  }
                }
              }
            }


          }
        }
      }
    }

    /// <summary>
    /// Finds a short OCR group on the given line with exactly this text; an empty rectangle is
    /// returned when none matches.
    /// </summary>
    private static Rectangle GetRegion(OcrLine line, SinglePageResultReader reader, string text) {
      var item = reader.ShortGroups.FirstOrDefault(c => c != null && c.Line == line.LineIndex && c.Text == text);
      if (item == null) return Rectangle.Empty;
      return item.Region;
    }

    /// <summary>
    /// The stop line marks the top of the detail block. "Leistungsdatum:" is tried first, then
    /// "Arbeitsumfang", then the line two below "angenommen durch". The whole page is searched for
    /// each, and if none is found there is no upper bound besides the 20-line window.
    /// </summary>
    private static List<OcrLine> GetLinesToAnalyzeAbove(SinglePageResultReader reader, OcrLine ocrLine) {
      var lines = new List<OcrLine>();
      var stopLine = reader.OcrLines.FirstOrDefault(c => c.Text.Contains("Leistungsdatum:"));

      if (stopLine == null) {
        stopLine = reader.OcrLines.FirstOrDefault(c => c.Text.Contains("Arbeitsumfang"));
      }

      if (stopLine == null) {
        stopLine = reader.OcrLines.FirstOrDefault(c => c.Text.Contains("angenommen durch"));
        if (stopLine != null) stopLine = reader.OcrLines.FirstOrDefault(c => c.LineIndex == stopLine.LineIndex + 2);
      }


      foreach (var line in reader.OcrLines) {
        // Lines below the summary line are skipped by this empty branch; the summary line itself
        // is kept.
        if (line.LineIndex > ocrLine.LineIndex) {
        } else if (line.LineIndex < ocrLine.LineIndex - 20) {
          continue;
        } else if (stopLine is not null && line.LineIndex < stopLine.LineIndex) {
          continue;
        } else {
          lines.Add(line);
        }
      }

      return lines;
    }

    /// <summary>
    /// Runs after all pages. The "BradetoTable" rows take precedence, and "BradetoLohn" is only
    /// used when the main table is missing or empty. Both helper tables are then removed from the
    /// results. The line-item cleanup below runs only if at least one of them had rows.
    /// </summary>
    public static void PostProcess(RecognitionResultSet results, MultiPageResultReader reader) {
      var bradetoTableMain = results.DataTables.FirstOrDefault(c => c.TableName == "BradetoTable");
      var bradetoTableLohn = results.DataTables.FirstOrDefault(c => c.TableName == "BradetoLohn");
      if (bradetoTableMain is not null && bradetoTableMain.Rows.Any()) {
        WriteTableToInvoiceLineItems(results, bradetoTableMain, reader);
      }else if (bradetoTableLohn is not null) {
        WriteTableToInvoiceLineItems(results, bradetoTableLohn, reader);
      }
      if (bradetoTableLohn != null) results.DataTables.Remove(bradetoTableLohn);
      if (bradetoTableMain != null) results.DataTables.Remove(bradetoTableMain);
      if ((bradetoTableLohn == null || bradetoTableLohn.Rows.Count == 0) && (bradetoTableMain == null || bradetoTableMain.Rows.Count == 0)) return;

      var mainTable = results.DataTables.FirstOrDefault(
        c => c.TableName == "Invoice Line Items"
      );

      if (mainTable != null) {
        var rowsToRemove = new List<LineItemDataRow>();
        foreach (LineItemDataRow row in mainTable.Rows) {
          // Summary rows containing "berechnende" are queued for removal unless their Index is 0.
          // They are removed after the loop, because changing Rows while enumerating it would
          // throw.
          if (row["Description"] is not null && Regex.IsMatch(row["Description"].Text, _berechnende) && row.Index != 0) {
            rowsToRemove.Add(row);
          }

          var page = reader.GetPage(row.Page);

          //making sure the whole article number is used
          if (row["ArticleNumber"] is not null && page is not null) {
            var articleCell = row["ArticleNumber"];
            // The short group whose region equals the cell's region locates the OCR line. The
            // widest long group on that line in the long article format then replaces the cell's
            // text, region and link, e.g. "A123" becomes "A123 456 78 90".
            var ocritem = page.ShortGroups.FirstOrDefault(c => c.Region == articleCell.Region);
            if (ocritem is not null) {
              var ocrline = page.GetLine(ocritem.Line);
              if (ocrline is not null) {
                var correctArticleNumbers = page.LongGroups.Where(c => c.Line == ocrline.LineIndex && (Regex.IsMatch(c.Text, @"[A-Z]\d{3} \d{3} \d{2} \d{2}( \d{2})?"))).OrderByDescending(x => x.Region.Width).ToList();
                if (correctArticleNumbers.Any()) {
                  var correctArticle = correctArticleNumbers.First();
                  articleCell.Region = correctArticle.Region;
                  articleCell.LinkedOcrItem = correctArticle;
                  articleCell.Text = correctArticle.Text;
                }
              }
            }
          }

          // Only rows that lack a unit price but have article, total and description are filled
          // in.
          if (row["UnitPrice"] is null && row["ArticleNumber"] is not null
                             && row["TotalPrice"] is not null && row["Description"] is not null) {
            if (page is not null) {
              var articleCell = row["ArticleNumber"];
              var descCell = row["Description"];
              var totalCell = row["TotalPrice"];
              var totalItem = page.ShortGroups.FirstOrDefault(c => c.Region == totalCell.Region);
              // Hyphenated article with no quantity: the quantity is taken only when exactly one
              // item lies between the description and the total and it is a 1–3 digit number.
              if (totalItem is not null && articleCell.Text.Contains("-") && row["Quantity"] is null && descCell is not null) {
                var lastArticleLine = page.GetLine(totalItem.Line);
                if (lastArticleLine is not null) {
                  var quanitityItems = lastArticleLine.InnerItems.Where(c => c.Region.Left > descCell.Region.Right && c.Region.Right < totalItem.Region.Left && Regex.IsMatch(c.Text, @"^\d{1,3}$")).ToList();
                  if (quanitityItems.Count() == 1 && lastArticleLine.InnerItems.Count(c => c.Region.Left > descCell.Region.Right && c.Region.Right < totalItem.Region.Left) == 1) {
                    row.AddDataCell("Quantity", quanitityItems.FirstOrDefault().CreateDataCell(), true);
                  }

                }

              }
              else if (totalItem is not null && articleCell.Text.Length > 7 && !articleCell.Text.Contains("-")) {
                var lastArticleLine = page.GetLine(totalItem.Line);
                if (lastArticleLine is not null) {
                  var unitItems = lastArticleLine.InnerItems.Where(c => c.Region.Left > descCell.Region.Right
                                                                        && c.Text.IsAmount()
                                                                        && c.Region.Left < totalCell.Region.Left
                                                                        && Regex.IsMatch(c.Text, @"[,.]")).ToList();
                  if (unitItems.Count() == 1) {
                    row.AddDataCell("UnitPrice", unitItems.FirstOrDefault().CreateDataCell(), true);
                    if (row["Quantity"] is null) {
                      var quanitityItems = lastArticleLine.InnerItems.Where(c => c.Region.Left > descCell.Region.Right && c.Region.Right < unitItems.First().Region.Left && Regex.IsMatch(c.Text, @"^\d{1,3}$")).ToList();
                      if (quanitityItems.Count() == 1) {
                        row.AddDataCell("Quantity", quanitityItems.FirstOrDefault().CreateDataCell(), true);
                      }
                    }
                  }
                }
              }

            }
          }
        }

        foreach (var row in rowsToRemove) {
          mainTable.Rows.Remove(row);
        }
      }
    }

    /// <summary>
    /// Each helper row is inserted at index 0, so copied rows appear at the top in reverse order:
    /// helper rows A, B end up as B, A. When no "Invoice Line Items" table exists nothing is
    /// copied, yet PostProcess still removes the helper tables.
    /// </summary>
    private static void WriteTableToInvoiceLineItems(RecognitionResultSet results, LineItemDataTable bradetoTable, MultiPageResultReader reader) {
      var invoiceLineItems = results.DataTables.FirstOrDefault(c => c.TableName == "Invoice Line Items");
      if (invoiceLineItems is not null) {
        foreach (LineItemDataRow row in bradetoTable.Rows) {
          var newRow = new LineItemDataRow();
          invoiceLineItems.Rows.InsertAt(newRow, 0);

          // Several source columns map to one target. "AW-Anzahl" and "Quantity" both go to
          // Quantity, "Lohnarbeiten" to Description and "AW-Nummer" to ArticleNumber. Columns
          // missing from the source give null cells, which are skipped.
          var quantityCell = row["AW-Anzahl"];
          AddDataCell(newRow, quantityCell, "Quantity");
          var articleCell = row["ArticleNumber"];
          AddDataCell(newRow, articleCell, "ArticleNumber");
          var descriptionCell = row["Description"];
          AddDataCell(newRow, descriptionCell, "Description");
          var totalcell = row["TotalPrice"];
          AddDataCell(newRow, totalcell, "TotalPrice");
          var unitPriceCell = row["UnitPrice"];
          AddDataCell(newRow, unitPriceCell, "UnitPrice");
          var quantity2 = row["Quantity"];
          AddDataCell(newRow, quantity2, "Quantity");
          var lohnarbeiten = row["Lohnarbeiten"];
          AddDataCell(newRow, lohnarbeiten, "Description");
          var awnumber = row["AW-Nummer"];
          AddDataCell(newRow, awnumber, "ArticleNumber");

          // Labour rows from "BradetoLohn" may lack a total. It is taken from the quantity's OCR
          // line, but only when exactly one amount lies to the right of the quantity; with none or
          // several amounts the total stays empty.
          if (bradetoTable.TableName == "BradetoLohn" && newRow["TotalPrice"] is null && newRow["Quantity"] is not null) {
            var page = reader.GetPage(newRow.Page);
            if (page is not null) {
              // The word with the quantity's text and region identifies the OCR line that is
              // searched for amounts to its right.
              var quantityItem = page.Words.FirstOrDefault(c => c.Text == newRow["Quantity"].Text && c.Region == newRow["Quantity"].Region);
              if (quantityItem is not null) {
                var ocrLine = page.GetLine(quantityItem.Line);
                if (ocrLine is not null && ocrLine.InnerItems is not null) {
                  var totalPrices = ocrLine.InnerItems.Where(c => c.Region.Left > quantityItem.Region.Right && c.Text.IsAmount()).ToList();
                  if (totalPrices.Count() == 1) {
                    newRow.AddDataCell("TotalPrice", totalPrices.FirstOrDefault().CreateDataCell(), true);
                  }
                }
              }
            }
          }

          // If an existing row's total has the same non-empty region, it came from the same OCR
          // amount and is removed in favour of the copied row.
          if (newRow["TotalPrice"] is not null && invoiceLineItems.Rows.Any(c => c != newRow && c["TotalPrice"] is not null && newRow["TotalPrice"].Region == c["TotalPrice"].Region && c["TotalPrice"].Region != Rectangle.Empty )) {
            invoiceLineItems.Rows.Remove(invoiceLineItems.Rows.FirstOrDefault(c => c != newRow && c["TotalPrice"] is not null && newRow["TotalPrice"].Region == c["TotalPrice"].Region));
          }

          // An existing "berechnende" row with the same total text is replaced by the copied row.
          // The copied total inherits that row's region when its own is empty.
          if (newRow["TotalPrice"] is not null && invoiceLineItems.Rows.Any(c => c != newRow && c["TotalPrice"] is not null && newRow["TotalPrice"].Text == c["TotalPrice"].Text 
          && c["Description"] is not null && Regex.IsMatch(c["Description"].Text, _berechnende, RegexOptions.IgnoreCase))) {
            var toomuchcell = invoiceLineItems.Rows.FirstOrDefault(c => c != newRow && c["TotalPrice"] is not null && newRow["TotalPrice"].Text == c["TotalPrice"].Text
          && c["Description"] is not null && Regex.IsMatch(c["Description"].Text, _berechnende, RegexOptions.IgnoreCase));
            if (newRow["TotalPrice"].Region == Rectangle.Empty) {
              newRow["TotalPrice"].Region = toomuchcell["TotalPrice"].Region;
            }
            invoiceLineItems.Rows.Remove(toomuchcell);
          }

        }
      }
    }

    /// <summary>
    /// Copies text, region, validity and page into the target column; a null cell adds nothing.
    /// </summary>
    private static void AddDataCell(LineItemDataRow row, LineItemDataCell cell, String columnName) {
      if (cell is not null) {
        row.AddDataCell(columnName, cell.Text, cell.Region, cell.Valid, cell.Page);
      }
    }
  }
}
