/*
 * Reconciles the labour, parts, summary and discount rows of a recognised line-item table, then
 * removes the summary and discount rows. Normalize binds the table and its linked type
 * definitions. Initialze resolves the shared columns and the row sets of five named types. Three
 * passes then copy figures from summary rows onto labour rows and from discount rows onto parts
 * rows. Amounts are parsed with the German culture, and the row sets are lazy queries, so each one
 * sees the table's rows as they are when it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
  public class NormalizeBradeto
  {
    /// <summary>
    /// Rule service whose CiRule is stamped on every row this class removes.
    /// </summary>
    private CiClassBaseService classBase;
    /// <summary>
    /// German number culture, passed to every amount parse and used for the discounted total text.
    /// </summary>
    CultureInfo ci = new CultureInfo("de-DE");
    /// <summary>
    /// Set on each Normalize call, so an instance holds the state of the last table it was given.
    /// </summary>
    LineItemTable lt = null;
    LineItemDataTable table = null;

    /// <summary>
    /// Column fields set by Initialze; each one's Name is the key used to index cells in any row.
    /// </summary>
    Field quantColumn = null;
    Field discColumn = null;
    Field totColumn = null;
    Field unitColumn = null;
    Field schluesselColumn = null;
    Field artColumn = null;

    /// <summary>
    /// Line-item types looked up by display name; aw also acts as the condition DiscountTyp2 checks
    /// before it acts.
    /// </summary>
    LineItemType aw = null;
    LineItemType disc = null;
    LineItemType lohn = null;
    LineItemType teile = null;
    LineItemType oel = null;
    /// <summary>
    /// Deferred Where queries over table.Rows, not copies, so each enumeration reads the current
    /// rows.
    /// </summary>
    IEnumerable<LineItemDataRow> discRows = null;
    IEnumerable<LineItemDataRow> awRows = null;

    IEnumerable<LineItemDataRow> lohnRows = null;
    IEnumerable<LineItemDataRow> teileRows = null;
    IEnumerable<LineItemDataRow> oelRows = null;

    private void Initialze()
    {
      // Each pass overwrites all six fields, so after the loop they hold only the matches from the
      // last type in lt.Types, or null where that type lacks the column. The key column is matched
      // by display Name, the others by InternalName.
      foreach (var lit in lt.Types)
      {
        quantColumn = lit.Fields.Values.FirstOrDefault(c => c.InternalName == "Quantity");
        discColumn = lit.Fields.Values.FirstOrDefault(c => c.InternalName == "Discount");
        totColumn = lit.Fields.Values.FirstOrDefault(c => c.InternalName == "TotalPrice");
        unitColumn = lit.Fields.Values.FirstOrDefault(c => c.InternalName == "UnitPrice");
        artColumn = lit.Fields.Values.FirstOrDefault(c => c.InternalName == "ArticleNo");
        schluesselColumn = lit.Fields.Values.FirstOrDefault(c => c.Name == "Verknüpfungselement");
      }
      aw = lt.GetType("AW Zusammenfassung");
      disc = lt.GetType("Rabatt");
      lohn = lt.GetType("Lohn");
      teile = lt.GetType("Teile");
      oel = lt.GetType("ÖL");
      // The lambdas capture the type objects and run later, when the passes and the removal loops
      // enumerate them.
      discRows = table.Rows.Where<LineItemDataRow>(c => c.LineItemTypeId == disc.Id);
      awRows = table.Rows.Where<LineItemDataRow>(c => c.LineItemTypeId == aw.Id);
      lohnRows = table.Rows.Where<LineItemDataRow>(c => c.LineItemTypeId == lohn.Id);
      teileRows = table.Rows.Where<LineItemDataRow>(c => c.LineItemTypeId == teile.Id);
      oelRows = table.Rows.Where<LineItemDataRow>(c => c.LineItemTypeId == oel.Id);

    }
    public void Normalize(LineItemDataTable table, CiClassBaseService classBase)
    {
      // A missing table, rule service or linked type table leaves the table untouched.
      if (table == null) return;
      if (classBase == null) return;
      this.classBase = classBase;
      lt = (LineItemTable)table.LinkedLineItemTable;
      this.table = table;
      if (lt == null) return;
      // Initialze must run first because all three passes read the columns and row sets it fills.
      Initialze();
      AwTyp1();
      AwTyp2();
      DiscountTyp2();

      // Raus mit der Spreu, die Kinder noch lernen müssen
      foreach (var row in awRows.ToList())
      {
        // ToList takes a snapshot first, because removing rows from table.Rows while the lazy
        // query still enumerates it would change the collection under it.
        table.Rows.Remove(row);
        row.DeletedSource = this.classBase.CiRule;
      }

      foreach (var row in discRows.ToList())
      {
        table.Rows.Remove(row);
        row.DeletedSource = this.classBase.CiRule;
      }
    }

    // Mit Menge im AW
    private void AwTyp1()
    {
      // Handles summaries that have a quantity and a total but no unit price, and spreads the
      // total over the labour rows they cover.
      foreach (LineItemDataRow aw in awRows)
      {
        if (aw[unitColumn.Name] == null && aw[quantColumn.Name] != null && aw[totColumn.Name] != null)
        {
          LineItemDataCell quant = aw[quantColumn.Name];
          LineItemDataCell total = aw[totColumn.Name];
          decimal? q = quant.Text.ConvertAmount(ci);
          decimal? to = total.Text.ConvertAmount(ci);
          if (q.HasValue && to.HasValue)
          {
            // Lohnsumme ermitteln
            decimal summeMenge = 0.0M;
            // Only labour rows above this summary row and below the previous summary row count
            // towards its quantity; rows without a parsable quantity add nothing.
            var vorherigeLohnZeilen = lohnRows.Where<LineItemDataRow>(c => c.Index < aw.Index && !awRows.Any(a => a.Index > c.Index && a.Index < aw.Index));
            foreach (var vorher in vorherigeLohnZeilen)
            {
              if (vorher[quantColumn.Name] != null)
              {
                decimal? d = vorher[quantColumn.Name].Text.ConvertAmount(ci);
                if (d.HasValue)
                {
                  summeMenge = summeMenge + d.Value;
                }
              }
            }

            // Die Menge im AW muss übereinstimmen mit der Summe der Mengen der Lohnzeilen vor dieser
            if ((decimal)summeMenge == (decimal)q)
            {
              // Dann ermitteln wir die Summe der Lohnzeilen
              foreach (LineItemDataRow lohn in vorherigeLohnZeilen)
              {
                if (lohn[quantColumn.Name] != null)
                {
                  decimal? lohnmenge = lohn[quantColumn.Name].Text.ConvertAmount(ci);

                  // f is this row's share of the summary total in proportion to its quantity, and
                  // newQ is its unit price. Example: a summary of 3 units for 150 with labour rows
                  // of 1 and 2 units gives shares of 150/(3/1)=50 and 150/(3/2)=100, and a unit
                  // price of 50 for each.
                  decimal? f = to / (q / lohnmenge);
                  // Rounded mercantile to two places and turned into text without a culture,
                  // unlike the parse, which uses ci.
                  string st = f.Round(2, RoundingMode.Mercantile).ToString(); ;
                  decimal? newQ = f / lohnmenge;
                  string st2 = newQ.Round(2, RoundingMode.Mercantile).ToString(); ;
                  LineItemDataCell unit = LineItemExtensions.CreateDataCell(st2, lohn.Page, RecognitionType.Cell, lohn.DataTable.RecognitionSource, unitColumn.Name, unitColumn.Id);
                  LineItemDataCell total2 = LineItemExtensions.CreateDataCell(st, lohn.Page, RecognitionType.Cell, lohn.DataTable.RecognitionSource, totColumn.Name, totColumn.Id);
                  lohn.AddDataCell(totColumn.Name, total2, true);
                  lohn.AddDataCell(unitColumn.Name, unit, true);
                }
              }
            }
          }
        }
      }
    }

    // Mit Schlüssel im AW
    private void AwTyp2()
    {
      // Only summaries with a unit price, quantity, total and key are used, and of those only
      // where unit price times quantity equals the total exactly.
      foreach (LineItemDataRow aw in awRows)
      {
        if (aw[unitColumn.Name] != null && aw[quantColumn.Name] != null && aw[totColumn.Name] != null && aw[schluesselColumn.Name] != null)
        {
          LineItemDataCell quant = aw[quantColumn.Name];
          LineItemDataCell total = aw[totColumn.Name];
          LineItemDataCell schluessel = aw[schluesselColumn.Name];
          LineItemDataCell unit = aw[unitColumn.Name];
          decimal? t = total.Text.ConvertAmount(ci);
          decimal? q = quant.Text.ConvertAmount(ci);
          decimal? u = unit.Text.ConvertAmount(ci);
          string schl = schluessel.Text;
          if (t.HasValue && q.HasValue && u.HasValue)
          {
            if ((u.Value * q.Value) != t)
            {
              continue;
            }

            // Wir suchen den Code
            foreach (LineItemDataRow lohn in lohnRows)
            {
              if (lohn[quantColumn.Name] != null && lohn[schluesselColumn.Name] != null)
              {
                decimal? lohnmenge = lohn[quantColumn.Name].Text.ConvertAmount(ci);
                // An unparsable quantity is null, so it compares false here and is stopped by the
                // HasValue check below.
                if (lohnmenge > q)
                {
                  continue;
                }

                string s = lohn[schluesselColumn.Name].Text;
                // Exact key match. The labour row gets a total of unit price × its quantity, e.g.
                // 12.50 × 2 = 25.00, plus the summary's unit price.
                if (lohnmenge.HasValue && schl == s)
                {
                  decimal? f = u * lohnmenge;

                  // Wir setzen Summe
                  f = f.Round(2, RoundingMode.Mercantile);
                  string st = f.ToString();
                  LineItemDataCell total2 = LineItemExtensions.CreateDataCell(st, lohn[schluesselColumn.Name].Page, RecognitionType.Cell, lohn.DataTable.RecognitionSource, totColumn.Name, totColumn.Id);
                  lohn.AddDataCell(totColumn.Name, total2, true);

                  // Wir setzen auch den Einheitspreis
                  st = u.ToString();
                  LineItemDataCell unit2 = LineItemExtensions.CreateDataCell(st, lohn[schluesselColumn.Name].Page, RecognitionType.Cell, lohn.DataTable.RecognitionSource, unitColumn.Name, unitColumn.Id);
                  lohn.AddDataCell(unitColumn.Name, unit2, true);
                }
              }
            }
          }
        }
      }
    }
    // Mit Schlüssel im Rabatt
    // Rabatt
    private void DiscountTyp2()
    {
      foreach (LineItemDataRow disc in discRows)
      {
        if (disc[unitColumn.Name] != null && disc[discColumn.Name] != null && disc[totColumn.Name] != null && disc[schluesselColumn.Name] != null)
        {
          LineItemDataCell unit = disc[unitColumn.Name];
          LineItemDataCell discount = disc[discColumn.Name];
          LineItemDataCell total = disc[totColumn.Name];
          LineItemDataCell schluessel = disc[schluesselColumn.Name];
          decimal? br = unit.Text.ConvertAmount(ci);
          decimal? t = total.Text.ConvertAmount(ci);
          decimal? d = discount.Text.ConvertAmount(ci);
          string schl = schluessel.Text;
          // this.aw is the summary type field, so no discount is applied when the table has no
          // summary type.
          if (t.HasValue && this.aw != null && d.HasValue)
          {
            // Wir suchen den Code
            foreach (LineItemDataRow teile in teileRows)
            {
              if (teile[quantColumn.Name] != null && teile[schluesselColumn.Name] != null)
              {
                decimal? teilemenge = teile[quantColumn.Name].Text.ConvertAmount(ci);
                // ?. gives null when the unit price cell is missing, and the row is then skipped.
                decimal? neunitT = teile[unitColumn.Name]?.Text.ConvertAmount(ci);
                string s = teile[schluesselColumn.Name].Text;
                // Every "RG" is stripped from the discount key before the exact comparison.
                if (neunitT.HasValue && schl.Replace("RG","") == s)
                {
                  // Wir setzen Discount

                  string st = d.ToString();
                  LineItemDataCell discount2 = LineItemExtensions.CreateDataCell(st, teile[schluesselColumn.Name].Page, RecognitionType.Cell, teile.DataTable.RecognitionSource, discColumn.Name, discColumn.Id);
                  teile.AddDataCell(discColumn.Name, discount2, true);

                  // Wir setzen Neue Summe
                  st = ((neunitT.Value - neunitT.Value*(d.Value/100m)) * (teilemenge ?? 1m)).ToString("f",ci);
                  LineItemDataCell neunit = LineItemExtensions.CreateDataCell(st, teile[schluesselColumn.Name].Page, RecognitionType.Cell, teile.DataTable.RecognitionSource, totColumn.Name, totColumn.Id);
                  teile.AddDataCell(totColumn.Name, neunit, true);
                }
              }
            }
          }
        }
      }
    }
  }
}
