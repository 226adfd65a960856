/*
 * Checks an appraisal document's recognized line-item tables and summary fields for deductions and
 * collects them in one PruefErgebnis. Check runs three steps in a fixed order. FillWageData
 * gathers per-class wage figures and paint wage from the ESK tables. CheckVerbringung looks for a
 * Verbringung booking in the EP tables of Lackierung, Nebenkosten, Ersatzteile and then
 * Arbeitslohn, and CheckUpe removes the UPE surcharge from the spare part totals. The Arbeitslohn
 * Verbringung path reads the wage lines and Zeitbasis that FillWageData writes, so that step must
 * come first. Cell values are read either as a decimal InternalValue or by parsing the cell text
 * as currency in the current culture.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace valreza.Gutachten.Regeln.Differenzabzuege
{
    /// <summary>
    /// The class holds no fields, and every call to Check builds a fresh PruefErgebnis, so one
    /// instance can serve several documents in turn.
    /// </summary>
    public class DifferenzAbzugsprüfung
    {
        /// <summary>
        /// Tries the non-wage blocks in the fixed order Lackierung, Nebenkosten, Ersatzteile and
        /// stops at the first one that yields a Verbringung amount. The Arbeitslohn table is
        /// searched only when none of them does, so a Verbringung booked in two blocks is taken
        /// from the earlier block only.
        /// </summary>
        private void CheckVerbringung(DocumentContainer document, PruefErgebnis ergebnis)
        {
            bool gefunden = CheckNoWageVerbringung(document, ergebnis, "Lackierung");
            if (!gefunden)
                gefunden = CheckNoWageVerbringung(document, ergebnis, "Nebenkosten");
            if (!gefunden)
                gefunden = CheckNoWageVerbringung(document, ergebnis, "Ersatzteile");
            if (!gefunden)
                this.CheckWageVerbringung(document, ergebnis);
        }

        /// <summary>
        /// Returns true only when the block's EP table holds a Verbringung row whose TotalPrice
        /// cell carries a decimal InternalValue; in that case ergebnis.Verbringung is replaced with
        /// the block name and amount. A block name outside the three handled cases leaves the table
        /// null and returns false. A row found with a non-decimal amount also returns false, so the
        /// caller moves on to the next block.
        /// </summary>
        private bool CheckNoWageVerbringung(DocumentContainer document, PruefErgebnis ergebnis, string block)
        {
            LineItemDataTable table = null;
            DocumentField gesamtsummeBlock = null;

            switch (block)
            {
                case "Lackierung":
                    // Table and sum field are matched by exact, case-sensitive name, and if
                    // several match, the first in the collection wins.
                    table = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "LackierungEP");
                    gesamtsummeBlock = document.FieldCollection.Select(v => v.Value).FirstOrDefault(v => v.FieldName.Equals("Summe Lackierung", StringComparison.Ordinal));
                    break;
                case "Nebenkosten":
                    table = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "NebenkostenEP");
                    gesamtsummeBlock = document.FieldCollection.Select(v => v.Value).FirstOrDefault(v => v.FieldName.Equals("Summe Nebenkosten", StringComparison.Ordinal));
                    break;
                case "Ersatzteile":
                    table = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "ErsatzteileEP");
                    gesamtsummeBlock = document.FieldCollection.Select(v => v.Value).FirstOrDefault(v => v.FieldName.Equals("Summe Ersatzteile", StringComparison.Ordinal));
                    break;
            }

            if (table != null)
            {
                LineItemDataRow verbringungRow = this.FindVerbringungRow(table);
                if (verbringungRow != null)
                {
                    LineItemDataCell amountCol = GetCell("TotalPrice", table, verbringungRow);
                    if (amountCol != null)
                        if (amountCol.InternalValue is decimal)
                        {
                            ergebnis.Verbringung = new VerbringungErgebnis()
                            {
                                Block = block,
                                Betrag = (decimal)amountCol.InternalValue
                            };
                            // The block sums are set only when the sum field exists and holds a
                            // decimal; otherwise they stay as the new VerbringungErgebnis has
                            // them, and the method still returns true. Example: Summe Lackierung
                            // 850.00 and Verbringung 120.00 give a corrected sum of 730.00.
                            if (gesamtsummeBlock != null)
                                if (gesamtsummeBlock.InternalValue is decimal)
                                {
                                    ergebnis.Verbringung.OriginaleBlockSumme = (decimal)gesamtsummeBlock.InternalValue;
                                    ergebnis.Verbringung.KorrigierteBlockSumme = (decimal)gesamtsummeBlock.InternalValue - ergebnis.Verbringung.Betrag;
                                }
                            return true;
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the column by its internal field name, then the row's cell under that column's
        /// display name. Returns null when the table, the row or the column is missing, or when the
        /// row has no cell there.
        /// </summary>
        private LineItemDataCell GetCell(string internalName, LineItemDataTable table, LineItemDataRow row)
        {
            if (table != null && row != null)
            {
                var pmCol = table.GetColumnByInternalNameOfField(internalName);
                if (pmCol != null)
                {
                    var date = row[pmCol.ColumnName];
                    if (date != null)
                        return date;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first row whose BookingCode text equals 0200 or Verbringung ignoring case,
        /// or contains Verbringung with that exact casing. So Verbringung Fahrzeug matches but
        /// verbringung fahrzeug does not. Returns null when there is no BookingCode column, and
        /// later matching rows are ignored.
        /// </summary>
        private LineItemDataRow FindVerbringungRow(LineItemDataTable table)
        {
            LineItemDataRow res = null;
            if (table != null)
            {
                var bookingCodeCol = table.GetColumnByInternalNameOfField("BookingCode");
                if (bookingCodeCol != null)
                    foreach (var row in table.Rows)
                    {
                        LineItemDataCell codeCell = (LineItemDataCell)row[bookingCodeCol.ColumnName];
                        if (codeCell != null)
                            if (codeCell.Text.Equals("0200", StringComparison.OrdinalIgnoreCase) ||
                                codeCell.Text.Equals("Verbringung", StringComparison.OrdinalIgnoreCase) ||
                                codeCell.Text.Contains("Verbringung"))
                            {
                                res = row;
                                break;
                            }
                    }
            }
            return res;
        }

        /// <summary>
        /// Fills one wage line for wageData.Klasse from all matching rows of the wage table and of
        /// the additional cost table. Quantities and totals are summed across both tables, while
        /// the rate is overwritten by each row whose UnitPrice cell has a value, so the last such
        /// row decides it. The results are written into wageData rather than returned.
        /// </summary>
        private void GetClassWageData(LineItemDataTable wageTable, LineItemDataTable addCostTable, int timeBase, Lohnzeile wageData)
        {            
            decimal time = 0;
            decimal rate = 0;
            decimal price = 0;

            if (wageTable != null)
            {
                var priceCol = wageTable.GetColumnByInternalNameOfField("TotalPrice");
                var timeCol = wageTable.GetColumnByInternalNameOfField("Quantity");
                var perHourCol = wageTable.GetColumnByInternalNameOfField("UnitPrice");

                var rows = this.FindWageClassRows(wageData.Klasse, wageTable);

                foreach (var itemRow in rows)
                {
                    LineItemDataRow row = itemRow;
                    var priceCell = row[priceCol.ColumnName];
                    var timeCell = row[timeCol.ColumnName];
                    var perHourCell = row[perHourCol.ColumnName];

                    // decimal.TryParse sets rate to 0 when the text does not parse, so an
                    // unparsable unit price in a later row clears a rate read earlier. The
                    // InternalValue check only decides whether a cell counts; the number itself
                    // comes from the text, parsed with the currency symbols and group separators
                    // of the current culture.
                    if (perHourCell != null)
                        if (perHourCell.InternalValue != null)
                            decimal.TryParse(perHourCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out rate);
                    if (timeCell != null)
                        if (timeCell.InternalValue != null)
                        {
                            decimal res2;
                            // Only quantities that parse are added; a failed parse adds nothing
                            // and leaves the running sum as it was.
                            if (decimal.TryParse(timeCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out res2))
                                time += res2;
                        }

                    if (priceCell != null)
                        if (priceCell.InternalValue != null)
                        {
                            decimal res3;
                            if (decimal.TryParse(priceCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out res3))
                                price += res3;
                        }
                }
            }

            if (addCostTable != null)
            {
                var priceCol = addCostTable.GetColumnByInternalNameOfField("TotalPrice");
                var timeCol = addCostTable.GetColumnByInternalNameOfField("Quantity");
                var perHourCol = addCostTable.GetColumnByInternalNameOfField("UnitPrice");

                // Rows here are matched on AddCostFinalCategory instead of WageFinalCategory,
                // using the same exact, case-sensitive comparison against the class.
                var rows = this.FindWageClassAddCostRows(wageData.Klasse, addCostTable);

                foreach (var itemRow in rows)
                {
                    LineItemDataRow row = itemRow;
                    var priceCell = row[priceCol.ColumnName];
                    var timeCell = row[timeCol.ColumnName];
                    var perHourCell = row[perHourCol.ColumnName];

                    if (perHourCell != null)
                        if (perHourCell.InternalValue != null)
                            decimal.TryParse(perHourCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out rate);
                    if (timeCell != null)
                        if (timeCell.InternalValue != null)
                        {
                            decimal res2;
                            if (decimal.TryParse(timeCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out res2))
                                time = time + res2;
                        }

                    if (priceCell != null)
                        if (priceCell.InternalValue != null)
                        {
                            decimal res3;
                            if (decimal.TryParse(priceCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out res3))
                                price += res3;
                        }
                }
            }

            // A rate above 15 with a Zeitbasis above 1 is treated as an hourly rate and turned
            // into a rate per booked unit. Example: 120.00 per hour with Zeitbasis 10 becomes
            // 12.00 per unit, while a rate of 15 or less, or a Zeitbasis of 0 or 1, is stored
            // unchanged. Anzahl stays the summed quantity in booked units and is not divided.
            if (rate > 15 && timeBase > 1)
                rate = rate / timeBase;

            wageData.Einzelpreis = rate;
            wageData.Anzahl = time;
            wageData.Gesamtpreis = price;
        }

        /// <summary>
        /// Returns the first row whose PaintFinalCategory text contains lohn in any casing, so any
        /// category word with lohn inside it matches. The table is not null-checked here; the only
        /// caller checks it first.
        /// </summary>
        private LineItemDataRow FindPaintWageRow(LineItemDataTable table)
        {
            var catCol = table.GetColumnByInternalNameOfField("PaintFinalCategory");
            if (catCol != null)
                foreach (var row in table.Rows)
                {
                    LineItemDataCell cell = (LineItemDataCell)row[catCol.ColumnName];
                    if (cell != null)
                        if (!string.IsNullOrWhiteSpace(cell.Text) && cell.Text.ToLower().Contains("lohn"))
                            return row;
                }

            return null;
        }

        /// <summary>
        /// Unlike the wage row, the material row needs the whole category text to equal
        /// Lackiermaterial, ignoring case, and only the first match is returned.
        /// </summary>
        private LineItemDataRow FindPaintMaterialRow(LineItemDataTable table)
        {
            var catCol = table.GetColumnByInternalNameOfField("PaintFinalCategory");
            if (catCol != null)
                foreach (var row in table.Rows)
                {
                    LineItemDataCell cell = row[catCol.ColumnName];
                    if (cell != null)
                        if (!string.IsNullOrWhiteSpace(cell.Text) && cell.Text.Equals("Lackiermaterial", StringComparison.OrdinalIgnoreCase))
                            return row;
                }

            return null;
        }

        /// <summary>
        /// Works like GetClassWageData but reads a single paint wage row instead of summing a
        /// class, so Anzahl and Gesamtpreis come from that one row. The paint material total is
        /// returned through paintMaterial and stays 0 when the table, the row or a parsable price
        /// is missing.
        /// </summary>
        private void GetPaintWageData(LineItemDataTable wageTable, int timeBase, Lohnzeile wageData, out decimal paintMaterial)
        {
            decimal time = 0;
            decimal rate = 0;
            decimal price = 0;
            paintMaterial = 0;

            if (wageTable != null)
            {
                var priceCol = wageTable.GetColumnByInternalNameOfField("TotalPrice");
                var timeCol = wageTable.GetColumnByInternalNameOfField("Quantity");
                var perHourCol = wageTable.GetColumnByInternalNameOfField("UnitPrice");

                var row = this.FindPaintWageRow(wageTable);

                if (row != null)
                {
                    var priceCell = row[priceCol.ColumnName];
                    var timeCell = row[timeCol.ColumnName];
                    var perHourCell = row[perHourCol.ColumnName];

                    if (perHourCell != null)
                        if (perHourCell.InternalValue != null)
                            decimal.TryParse(perHourCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out rate);
                    if (timeCell != null)
                        if (timeCell.InternalValue != null)
                        {
                            decimal res2;
                            if (decimal.TryParse(timeCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out res2))
                                time = time + res2;
                        }

                    if (priceCell != null)
                        if (priceCell.InternalValue != null)
                        {
                            decimal res3;
                            if (decimal.TryParse(priceCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out res3))
                                price = price + res3;
                        }
                }

                // The row variable and the price column found above are reused for the material
                // row.
                row = this.FindPaintMaterialRow(wageTable);

                if (row != null)
                {
                    var priceCell = row[priceCol.ColumnName];
                    if (priceCell != null)
                        if (priceCell.InternalValue != null)
                        {
                            decimal res;
                            if (decimal.TryParse(priceCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out res))
                                paintMaterial = res;
                        }
                }
            }
            // Same hourly-to-unit conversion as in GetClassWageData. It also runs when no paint
            // wage row was found, in which case the rate is still 0 and stays 0.
            if (rate > 15 && timeBase > 1)
                rate = rate / timeBase;

            wageData.Einzelpreis = rate;
            wageData.Anzahl = time;
            wageData.Gesamtpreis = price;
        }

        /// <summary>
        /// Handles a Verbringung booked as labor in the ArbeitslohnEP table and takes its time and
        /// amount off the wage line of the same class. ergebnis.Verbringung is replaced with an
        /// empty result first, so it is non-null afterwards even when no row, class or parsable
        /// value is found.
        /// </summary>
        private void CheckWageVerbringung(DocumentContainer document, PruefErgebnis ergebnis)
        {
            ergebnis.Verbringung = new VerbringungErgebnis();

            // The Verbringung row comes from the EP table, while the wage lines it corrects were
            // built by FillWageData from ArbeitslohnESK.
            LineItemDataTable table = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "ArbeitslohnEP");
            var field = document.FieldCollection.Select(v => v.Value).FirstOrDefault(v => v.FieldName.Equals("Summe Arbeitslohn", StringComparison.Ordinal));

            if (table != null)
            {
                LineItemDataRow verbringungRow = this.FindVerbringungRow(table);
                if (verbringungRow != null)
                {
                    // WageClass is tried only when the row has no WageCategory cell at all. A
                    // WageCategory cell with blank text does not fall back and ends the check with
                    // just the empty result.
                    LineItemDataCell catCol = GetCell("WageCategory", table, verbringungRow);
                    if (catCol == null)
                        catCol = GetCell("WageClass", table, verbringungRow);
                    if (catCol != null && !string.IsNullOrWhiteSpace(catCol.Text))
                    {
                        string klasse = catCol.Text;
                        ergebnis.Verbringung.Klasse = klasse;
                        ergebnis.Verbringung.Block = "Arbeitslohn";

                        LineItemDataCell quantityCol = GetCell("Quantity", table, verbringungRow);
                        LineItemDataCell amountCol = GetCell("TotalPrice", table, verbringungRow);
                        // Both quantity and amount must be present and must parse as currency
                        // text; otherwise no figures are set and the corrected fields of the wage
                        // lines are not written here.
                        if (quantityCol != null)
                            if (quantityCol.InternalValue != null)
                                if (amountCol != null)
                                    if (amountCol.InternalValue != null)
                                    {
                                        decimal zeit = 0;
                                        decimal betrag = 0;

                                        if (decimal.TryParse(quantityCol.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out zeit))
                                            if (decimal.TryParse(amountCol.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out betrag))
                                            {
                                                decimal rate = 0;
                                                // Takes the per-unit rate of the wage line with the
                                                // same class. With several matches the last one
                                                // wins; with none the rate stays 0, so no division
                                                // happens below.
                                                foreach (Lohnzeile lohnzeile in ergebnis.Lohnprüfung.Lohnzeilen)
                                                {
                                                    if (klasse == lohnzeile.Klasse)
                                                        rate = lohnzeile.Einzelpreis;
                                                }
                                                // Same threshold as in GetClassWageData, applied to
                                                // the rate before division. Example: 20
                                                // booked units with Zeitbasis 10 become 2 hours
                                                // deducted. With Zeitbasis 0 or 1 the units are
                                                // taken as hours.
                                                if (rate * ergebnis.Lohnprüfung.Zeitbasis > 15)
                                                    if (ergebnis.Lohnprüfung.Zeitbasis > 1)
                                                        zeit = zeit / ergebnis.Lohnprüfung.Zeitbasis;

                                                ergebnis.Verbringung.Betrag = betrag;

                                                // Example: Summe Arbeitslohn 1500.00 and Verbringung
                                                // 96.00 give a corrected block sum of 1404.00.
                                                // Without a decimal sum field these stay unset, but
                                                // the wage lines are still corrected.
                                                if (field != null)
                                                    if (field.InternalValue is decimal)
                                                    {
                                                        ergebnis.Verbringung.OriginaleBlockSumme = (decimal)field.InternalValue;
                                                        ergebnis.Verbringung.KorrigierteBlockSumme = ergebnis.Verbringung.OriginaleBlockSumme - ergebnis.Verbringung.Betrag;
                                                    }

                                                // Every wage line gets its corrected fields written.
                                                // The matching class has the time and amount
                                                // deducted, and all other lines get unchanged values
                                                // with zero deductions. Because each deduction is
                                                // computed back from the corrected value,
                                                // AbgezogeneAnzahl equals zeit and AbgezogenerBetrag
                                                // equals betrag. Example: Gesamtpreis 600.00 less
                                                // 96.00 gives 504.00 with 96.00 deducted.
                                                foreach (Lohnzeile lohnzeile in ergebnis.Lohnprüfung.Lohnzeilen)
                                                {
                                                    if (klasse == lohnzeile.Klasse)
                                                    {
                                                        lohnzeile.KorrigierteAnzahl = lohnzeile.Anzahl - zeit;
                                                        lohnzeile.AbgezogeneAnzahl = lohnzeile.Anzahl - lohnzeile.KorrigierteAnzahl;

                                                        lohnzeile.KorrigierterGesamtPreis = lohnzeile.Gesamtpreis - betrag;
                                                        lohnzeile.AbgezogenerBetrag = lohnzeile.Gesamtpreis - lohnzeile.KorrigierterGesamtPreis;
                                                    }
                                                    else
                                                    {
                                                        lohnzeile.KorrigierteAnzahl = lohnzeile.Anzahl;
                                                        lohnzeile.AbgezogeneAnzahl = 0;
                                                        lohnzeile.KorrigierterGesamtPreis = lohnzeile.Gesamtpreis;
                                                        lohnzeile.AbgezogenerBetrag = 0;
                                                    }
                                                }
                                            }
                                    }
                    }
                }
            }
        }

        /// <summary>
        /// Rounds a to the given number of decimals according to the mode. Normal uses Math.Round's
        /// default round-half-to-even rule, so 2.345 gives 2.34, while Mercantile rounds halves
        /// away from zero and gives 2.35. Down floors the scaled value, so 2.349 gives 2.34 and
        /// -2.341 gives -2.35. Any other mode rounds up by ceiling, so 2.341 gives 2.35.
        /// </summary>
        public decimal Round(decimal a, int decimals, RoundingMode mode)
        {
            if (mode == RoundingMode.Normal)
                return Math.Round(a, decimals);
            if (mode == RoundingMode.Down)
            {
                double exp = Math.Pow(10, decimals);
                return Math.Floor(a * (decimal)exp) / (decimal)exp;
            }
            if (mode == RoundingMode.Mercantile)
                return Math.Round(a, decimals, MidpointRounding.AwayFromZero);
            double exp3 = Math.Pow(10, decimals);
            return Math.Ceiling(a * (decimal)exp3) / (decimal)exp3;
        }

        /// <summary>
        /// Collects every row whose AddCostFinalCategory text equals the class exactly,
        /// case-sensitive and without trimming. Blank cells are skipped, and a missing table or
        /// column gives an empty list rather than null.
        /// </summary>
        private List<LineItemDataRow> FindWageClassAddCostRows(string wageClass, LineItemDataTable table)
        {
            var res = new List<LineItemDataRow>();
            if (table != null)
            {
                var catCol = table.GetColumnByInternalNameOfField("AddCostFinalCategory");
                if (catCol != null)
                    foreach (var row in table.Rows)
                    {
                        LineItemDataCell cell = (LineItemDataCell)row[catCol.ColumnName];
                        if (cell != null)
                        {
                            if (string.IsNullOrWhiteSpace(cell.Text))
                                continue;
                            else
                                if (cell.Text == wageClass)
                                res.Add(row);
                        }
                    }
            }
            return res;
        }

        /// <summary>
        /// Same selection as FindWageClassAddCostRows, but on the WageFinalCategory column of the
        /// wage table.
        /// </summary>
        private List<LineItemDataRow> FindWageClassRows(string classValue, LineItemDataTable table)
        {
            var res = new List<LineItemDataRow>();

            if (table != null)
            {
                var catCol = table.GetColumnByInternalNameOfField("WageFinalCategory");
                if (catCol != null)
                    foreach (var row in table.Rows)
                    {
                        LineItemDataCell cell = (LineItemDataCell)row[catCol.ColumnName];
                        if (cell != null)
                        {
                            if (string.IsNullOrWhiteSpace(cell.Text))
                                continue;
                            else
                                if (cell.Text == classValue)
                                res.Add(row);
                        }
                    }
            }
            return res;
        }

        /// <summary>
        /// Removes the UPE surcharge percentage from the spare part and small part totals of the
        /// ErsatzteileESK table. ergebnis.Upe is always replaced with a new result, so it is
        /// non-null afterwards. Figures are set only when the table exists and the UPE-Aufschlag
        /// text parses to a value above 0.
        /// </summary>
        private void CheckUpe(DocumentContainer document, PruefErgebnis ergebnis)
        {
            ergebnis.Upe = new UpeErgebnis();

            var fieldUpeAufschlag = document.FieldCollection.Select(v => v.Value).FirstOrDefault(v => v.FieldName == "UPE-Aufschlag");
            LineItemDataTable table = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "ErsatzteileESK");
            if (fieldUpeAufschlag != null && table != null)
                if (fieldUpeAufschlag.InternalValue != null)
                {
                    decimal upe = 0;
                    if (decimal.TryParse(fieldUpeAufschlag.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out upe))
                    {
                        if (upe > 0)
                        {
                            ergebnis.Upe.Upe = upe;
                            // UpeSatz uses Math.Round's round-half-to-even rule on decimal, so
                            // 12.5 gives 12 and 13.5 gives 14, while Upe keeps the exact value.
                            ergebnis.Upe.UpeSatz = (int)Math.Round(upe);

                            decimal price = 0;
                            decimal priceSpecial = 0;
                            // Each total is taken from the first row with that category only. A
                            // price that fails to parse becomes 0, and its block is then skipped
                            // below.
                            LineItemDataRow row = this.FindPartRow(table, "Ersatzteile");
                            LineItemDataRow rowSpecial = this.FindPartRow(table, "Kleinersatzteile");

                            if (row != null)
                            {
                                var priceCell = GetCell("TotalPrice", table, row);
                                if (priceCell != null)
                                    if (priceCell.InternalValue != null)
                                        decimal.TryParse(priceCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out price);
                            }
                            if (rowSpecial != null)
                            {
                                var priceCell = GetCell("TotalPrice", table, rowSpecial);
                                if (priceCell != null)
                                    if (priceCell.InternalValue != null)
                                        decimal.TryParse(priceCell.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out priceSpecial);
                            }

                            // The surcharged price is divided by 1 plus the rate, not reduced by
                            // the rate itself. Example: 1190.00 with 19 percent gives 1000.00 and
                            // a deduction of 190.00. 100.00 with 10 percent gives 90.909...,
                            // rounded to 90.91, with a deduction of 9.09.
                            if (price > 0)
                            {
                                ergebnis.Upe.OriginalTeilepreis = price;
                                decimal upeDiv = 1 + upe / 100;
                                decimal newPrice = price / upeDiv;
                                newPrice = Round(newPrice, 2, RoundingMode.Mercantile);
                                ergebnis.Upe.KorrigierterTeilepreis = newPrice;
                                ergebnis.Upe.AbgezogenerTeilepreis = ergebnis.Upe.OriginalTeilepreis - ergebnis.Upe.KorrigierterTeilepreis;
                            }

                            // Applies the same correction to the small parts total. It is kept in
                            // its own fields, so either total can be present without the other.
                            if (priceSpecial > 0)
                            {
                                ergebnis.Upe.OriginalKleinersatzteile = priceSpecial;
                                decimal upeDiv = 1 + upe / 100;
                                decimal newPrice = priceSpecial / upeDiv;
                                newPrice = Round(newPrice, 2, RoundingMode.Mercantile);
                                ergebnis.Upe.KorrigierterKleinersatzteilepreis = newPrice;
                                ergebnis.Upe.AbgezogenerKleinersatzteilepreis = ergebnis.Upe.OriginalKleinersatzteile - ergebnis.Upe.KorrigierterKleinersatzteilepreis;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Returns the first row whose PartFinalCategory equals cat, ignoring case. The whole text
        /// must match, so Ersatzteile does not pick up the Kleinersatzteile row.
        /// </summary>
        private LineItemDataRow FindPartRow(LineItemDataTable table, string cat)
        {
            if (table != null)
            {
                var catCol = table.GetColumnByInternalNameOfField("PartFinalCategory");
                if (catCol != null)
                    foreach (var row in table.Rows)
                    {
                        LineItemDataCell cell = (LineItemDataCell)row[catCol.ColumnName];
                        if (cell != null)
                            if (!string.IsNullOrWhiteSpace(cell.Text) && cell.Text.Equals(cat, StringComparison.OrdinalIgnoreCase))
                                return row;
                    }
            }
            return null;
        }

        /// <summary>
        /// Builds ergebnis.Lohnprüfung from the ESK tables. Zeitbasis Arbeitslohn is parsed as an
        /// integer and stays 0 when it is missing or not a whole number, which later disables every
        /// rate conversion.
        /// </summary>
        private void FillWageData(DocumentContainer document, PruefErgebnis ergebnis)
        {
            ergebnis.Lohnprüfung = new SvsErgebnis();

            int timebase = 0;
            var tbField = document.FieldCollection.Select(v => v.Value).FirstOrDefault(v => v.FieldName == "Zeitbasis Arbeitslohn");
            if (tbField != null)
                if (tbField.Text != null)
                    int.TryParse(tbField.Text, out timebase);
            ergebnis.Lohnprüfung.Zeitbasis = timebase;

            LineItemDataTable wageTable = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "ArbeitslohnESK");
            LineItemDataTable addCostTable = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "NebenkostenESK");
            // Wage lines for K1, E1 and M1 are added only when both the wage table and the
            // additional cost table exist; otherwise no lines are added here, and the labor
            // Verbringung check finds no class to correct. Each line is added before it is filled,
            // in this fixed class order.
            if (wageTable != null && addCostTable != null)
            {
                var klassen = new[] { "K1", "E1", "M1" };
                foreach (var klasse in klassen)
                {
                    Lohnzeile zeile = new Lohnzeile();
                    zeile.Klasse = klasse;
                    ergebnis.Lohnprüfung.Lohnzeilen.Add(zeile);
                    this.GetClassWageData(wageTable, addCostTable, timebase, zeile);                    
                }
            }

            // Paint data is filled independently of the wage classes and is written into the
            // existing LacklohnZeile instead of a new line.
            LineItemDataTable paintTable = document.LineItemData.Select(v => v.Value).FirstOrDefault(v => v.TableName == "LackierungESK");
            if (paintTable != null)
            {
                decimal paintMaterial = 0;
                this.GetPaintWageData(paintTable, timebase, ergebnis.Lohnprüfung.LacklohnZeile, out paintMaterial);
                ergebnis.Lohnprüfung.LackmaterialGesamt = paintMaterial;
            }
        }

        /// <summary>
        /// This is the entry point, and the order of calls is required. CheckVerbringung may take
        /// the Arbeitslohn path, which reads the wage lines and Zeitbasis that FillWageData writes.
        /// CheckUpe does not depend on the other two steps.
        /// </summary>
        public PruefErgebnis Check(DocumentContainer document)
        {
            PruefErgebnis ergebnis = new PruefErgebnis();

            this.FillWageData(document, ergebnis);
            this.CheckVerbringung(document, ergebnis);
            this.CheckUpe(document, ergebnis);

            return ergebnis;
        }
    }
}
