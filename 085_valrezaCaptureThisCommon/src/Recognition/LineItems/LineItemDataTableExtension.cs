/*
 * Sums numeric columns of a line-item table and renders the table as text. Each sum method finds a
 * column by internal name, display name or field id and walks the rows. It reads each cell's
 * amount and adds it, or subtracts it when the row's DebitAndCreditSign cell holds the key "S".
 * GetColumnAmount and GetColumnAmountPerTaxRate read cells through GetCellAmount and the
 * column-based MustSubtract. The GetSumForColumn family goes through Sum, which converts with
 * DecimalConverter, prefers a close SumValue and uses the cell-based MustSubtract. All methods
 * share one static logger for unparsable values and missing columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static valreza.AF.Common.Extensions.MathExtensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common.Converter;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public static class LineItemDataTableExtension
    {
        #region member
        /// <summary>
        /// Shared by every method here. One bad cell or unknown column is reported to it while the
        /// calculation carries on.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemDataTableExtension));
        #endregion

        #region sum columns

        /// <summary>
        /// Die Summe der Inhaltsfelder der angegebenen Spalte.
        /// </summary>
        /// <param name="lineItemDataTable"></param>
        /// <param name="internalNameOrColumnName"></param>
        /// <returns></returns>
        public static decimal? GetColumnAmount(this LineItemDataTable lineItemDataTable, string internalNameOrColumnName)
        {
            // Stays null until a row yields a number. Callers can then tell a column with no
            // readable amounts (null) from one whose amounts cancel out (0).
            decimal? sum = null;

            // A blank name returns null before the table is touched.
            if (string.IsNullOrWhiteSpace(internalNameOrColumnName))
            {
                return sum;
            }

            var lineItemDataColumn = lineItemDataTable.GetColumnByInternalNameOrName(internalNameOrColumnName);
            if (lineItemDataColumn != null)
            {
                // Looked up once for the whole table. When it is null, MustSubtract adds every
                // value.
                var debitAndCreditColumn = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");

                foreach (LineItemDataRow row in lineItemDataTable.Rows)
                {
                    // Rows without this column are skipped rather than counted as zero.
                    if (row.ContainsColumn(lineItemDataColumn.ColumnName))
                    {
                        var cell = row[lineItemDataColumn.ColumnName];

                        if (cell != null)
                        {
                            var v = GetCellAmount(cell);

                            if (v.HasValue)
                            {
                                if (!sum.HasValue)
                                {
                                    sum = 0.0M;
                                }

                                // Example: amounts 10 with sign H and 4 with sign S give 10 - 4 =
                                // 6. Without a sign column the same rows give 14.
                                var mustSubtract = MustSubtract(debitAndCreditColumn, row);
                                if (mustSubtract)
                                {
                                    sum -= v.Value;
                                }
                                else
                                {
                                    sum += v.Value;
                                }
                            }
                        }
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// Die Summe der Inhaltsfelder der angegebenen Spalte getrennt nach MwSt-Satz.
        /// </summary>
        /// <param name="lineItemDataTable"></param>
        /// <param name="internalNameOrColumnName"></param>
        /// <returns></returns>
        public static Dictionary<decimal?, decimal?> GetColumnAmountPerTaxRate(this LineItemDataTable lineItemDataTable, string internalNameOrColumnName)
        {
            // Keyed by tax rate, each value being the signed sum of the column for rows with that
            // rate. The dictionary stays empty for a null or empty table, a blank name or an
            // unknown column. It also stays empty when no row has both an amount and a tax rate.
            var sum = new Dictionary<decimal?, decimal?>();

            if (lineItemDataTable == null || lineItemDataTable.Rows.Count == 0)
            {
                return sum;
            }

            if (string.IsNullOrWhiteSpace(internalNameOrColumnName))
            {
                return sum;
            }

            var lineItemDataColumn = lineItemDataTable.GetColumnByInternalNameOrName(internalNameOrColumnName);
            if (lineItemDataColumn != null)
            {
                var debitAndCreditColumn = lineItemDataTable.GetColumnByInternalNameOrName("DebitAndCreditSign");

                // Without a TaxRate column every row reaches the continue below, so the result
                // stays empty.
                var taxRateColumn = lineItemDataTable.GetColumnByInternalNameOrName("TaxRate");

                foreach (LineItemDataRow row in lineItemDataTable.Rows)
                {
                    // The try wraps each row separately. An exception in one row is logged and
                    // only that row is left out of the totals.
                    try
                    {
                        if (row.ContainsColumn(lineItemDataColumn.ColumnName))
                        {
                            var cell = row[lineItemDataColumn.ColumnName];

                            if (cell != null)
                            {
                                var v = GetCellAmount(cell);

                                if (v.HasValue)
                                {
                                    decimal? taxRate = null;
                                    if (taxRateColumn != null)
                                    {
                                        var taxRateCell = row.GetCellByColumn(taxRateColumn);

                                        if (taxRateCell != null)
                                        {
                                            taxRate = GetCellAmount(taxRateCell);
                                        }
                                    }

                                    // Rows whose tax rate is missing or unreadable are dropped
                                    // rather than collected under a null key.
                                    if (!taxRate.HasValue)
                                    {
                                        continue;
                                    }

                                    // An unseen rate leaves taxRateSummand null, which is then
                                    // started at 0. Example: rows (100, 19), (50, 7) and (20, 19,
                                    // sign S) give {19: 80, 7: 50}.
                                    sum.TryGetValue(taxRate, out var taxRateSummand);

                                    if (!taxRateSummand.HasValue)
                                    {
                                        taxRateSummand = 0.0M;
                                    }

                                    var mustSubtract = MustSubtract(debitAndCreditColumn, row);
                                    if (mustSubtract)
                                    {
                                        taxRateSummand -= v.Value;
                                    }
                                    else
                                    {
                                        taxRateSummand += v.Value;
                                    }

                                    // The indexer both adds a new rate and replaces the running
                                    // total of a rate already present.
                                    sum[taxRate] = taxRateSummand;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// Bei einer Zeile ist eine DebitAndCreditColumn angegeben
        /// und der Wert in der DebitAndCreditColumn ist "S",
        /// dann wird der Wert für die Summenbildung abgezogen.
        /// 
        /// Ist nichts angegeben oder ein anderer Wert in der DebitAndCreditColumn,
        /// dann wird der Wert addiert.
        /// </summary>
        /// <param name="debitAndCreditColumn"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private static bool MustSubtract(LineItemDataColumn debitAndCreditColumn, LineItemDataRow row)
        {
            var mustSubtract = false;

            if (debitAndCreditColumn != null)
            {
                var debitAndCreditCell = row.GetCellByColumn(debitAndCreditColumn);

                if (debitAndCreditCell != null)
                {
                    // Only a value row whose Key is exactly "S" subtracts. Plain text in the sign
                    // cell, another key, a missing cell or a missing column all leave the value
                    // added.
                    if (debitAndCreditCell.InternalValue is IValueRow debitAndCreditRow)
                    {
                        if (debitAndCreditRow.Key == "S")
                            mustSubtract = true;
                    }
                }
            }

            return mustSubtract;
        }

        /// <summary>
        /// Gibt den Wert der LineItemDataCell zurück.
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private static decimal? GetCellAmount(LineItemDataCell cell)
        {
            // A boxed decimal in InternalValue is used directly. Any other type yields null here,
            // and the text is parsed instead.
            decimal? amount = cell.InternalValue as decimal?;

            if (!amount.HasValue)
            {
                if (!string.IsNullOrEmpty(cell.Text))
                {
                    // decimal.TryParse without a format provider follows the current culture's
                    // decimal and group separators.
                    if (decimal.TryParse(cell.Text, out var decimalAmount))
                    {
                        amount = decimalAmount;
                    }
                    else
                    {
                        // An unparsable text is logged and returns null, so callers skip that cell
                        // instead of counting it as zero.
                        _log.Error("Can not parse " + cell.Text);
                    }
                }
            }

            return amount;
        }

        /// <summary>
        /// Summiert die zu einer Spalte gehörenden LineItemDataCell.
        /// Zur Berechnung der Summe wird das Kennzeichen DebitAndCreditSign
        /// für Soll- oder Habenbuchung ausgewertet.
        /// </summary>
        /// <param name="lineItemDataTable"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static decimal GetSumForColumnByName(this LineItemDataTable lineItemDataTable, string columnName, bool useDebitAndCreditSign = true)
        {
            // Unlike GetColumnAmount, this returns 0 both for an empty column and for a missing
            // one. The missing case shows only in the log.
            decimal sum = 0.0M;
            var column = lineItemDataTable.GetColumnByInternalNameOrName(columnName);
            if (column != null)
            {
                foreach (LineItemDataRow row in lineItemDataTable.Rows)
                {
                    // The cell is found through the column's FieldId, while the field-id overload
                    // below indexes the row by column name.
                    var cell = row.GetCellByFieldId(column.FieldId);

                    if (cell != null)
                    {
                        // useDebitAndCreditSign passes straight to Sum. With false, every cell is
                        // added regardless of its sign.
                        sum = Sum(sum, cell, useDebitAndCreditSign);
                    }
                }
            }
            else
            {
                _log.Warn("Spalte nicht auf Tabelle gefunden für die Summenberechnung " + lineItemDataTable.TableName);
            }
            return sum;
        }

        /// <summary>
        /// Summiert die zu einer Spalte gehörenden LineItemDataCell.
        /// </summary>
        /// <param name="lineItemDataTable"></param>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public static decimal GetSumForColumn(this LineItemDataTable lineItemDataTable, int fieldId, bool ignoreCreditDebit = false)
        {
            decimal sum = 0.0M;
            var column = lineItemDataTable.GetColumnByFieldId(fieldId);
            if (column != null)
            {
                foreach (LineItemDataRow row in lineItemDataTable.Rows)
                {
                    // The column was found by field id, but the cell is looked up by the column's
                    // name.
                    var cell = row[column.ColumnName];

                    if (cell != null)
                    {
                        // ignoreCreditDebit is inverted because Sum takes the opposite flag. With
                        // true, raw values are summed without looking at the sign.
                        sum = Sum(sum, cell, !ignoreCreditDebit);
                    }
                }
            }
            else
            {
                _log.Warn("Spalte nicht auf Tabelle gefunden für die Summenberechnung " + lineItemDataTable.TableName);
            }
            return sum;
        }
        #endregion

        #region sum

        /// <summary>
        /// Berechnet die Summe der in der Spalte mit dem gegebenen Namen.
        /// Zur Berechnung der Summe wird das Kennzeichen DebitAndCreditSign
        /// für Soll- oder Habenbuchung ausgewertet.
        /// </summary>
        /// <param name="lineItemDataTable"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static decimal GetSumForColumn(this LineItemDataTable lineItemDataTable, string columnName, bool ignoreCreditDebit = false)
        {
            // Delegates to the row-collection overload, which finds the column through the
            // collection's own DataTable.
            var sum = GetSumForColumn(lineItemDataTable.Rows, columnName, ignoreCreditDebit);
            return sum;
        }

        /// <summary>
        /// Berechnet die Summe der in der Spalte mit dem gegebenen Namen.
        /// Zur Berechnung der Summe wird das Kennzeichen DebitAndCreditSign
        /// für Soll- oder Habenbuchung ausgewertet.
        /// </summary>
        /// <param name="lineItemDataRowCollection"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public static decimal GetSumForColumn(this LineItemDataRowCollection lineItemDataRowCollection, string columnName, bool ignoreCreditDebit = false)
        {
            var sum = 0.0M;
            // An unknown column name returns 0, like the other sums.
            var column = lineItemDataRowCollection.DataTable.GetColumnByInternalNameOrName(columnName);
            if (column == null)
            {
                return sum;
            }

            foreach (LineItemDataRow row in lineItemDataRowCollection)
            {
                var cell = row[column.ColumnName];

                if (cell != null)
                {
                    // Every cell found is passed to Sum, which leaves the total unchanged for a
                    // value it cannot convert.
                    sum = Sum(sum, cell, !ignoreCreditDebit);
                }
            }
            return sum;
        }

        /// <summary>
        /// Summiert die Zelle entweder als Debit oder Credit auf die sum.
        /// In der Zelle kann nun auch zusätzlich das Feld
        /// DebitAndCreditSign mit dem Wert einer DebitCreditRow angegeben werden.
        /// </summary>
        /// <param name="sum"></param>
        /// <param name="lineItemDataCell"></param>
        /// <returns></returns>
        private static decimal Sum(decimal sum, LineItemDataCell lineItemDataCell, bool useDebitAndCreditSign = true)
        {
            if (lineItemDataCell != null)
            {
                // InternalValue takes precedence. The displayed text is converted only when no
                // internal value is set.
                object value = lineItemDataCell.InternalValue;

                if (value == null)
                    value = lineItemDataCell.Text;

                var decimalValue = DecimalConverter.ToDecimal(value, 0.0M, false);

                // When SumValue is set and IsSimilar accepts it against the converted value with
                // tolerance 0.01M, SumValue is added instead of the converted value. When
                // IsSimilar does not accept it, the converted value is kept.
                if (lineItemDataCell.SumValue.HasValue)
                {
                    if(decimalValue.HasValue && decimalValue.IsSimilar(lineItemDataCell.SumValue, 0.01M))
                    {
                        decimalValue = lineItemDataCell.SumValue;
                    }
                }

                // When decimalValue is null the cell is logged and sum is returned unchanged.
                if (decimalValue.HasValue)
                {
                    // Short-circuit: with useDebitAndCreditSign false, the sign cell is never
                    // read.
                    var mustSubtract = useDebitAndCreditSign && MustSubtract(lineItemDataCell);
                    if (mustSubtract)
                    {
                        sum -= decimalValue.Value;
                    }
                    else
                    {
                        sum += decimalValue.Value;
                    }
                }
                else
                {
                    _log.Warn("No value in " + lineItemDataCell.ColumnName + " to sum");
                }
            }
            else
            {
                _log.Warn("No LineItemDataCell to sum / Argument is NULL");
            }

            return sum;
        }

        /// <summary>
        /// Wertet das Feld DebitAndCreditSign der Zeile der Zelle aus.
        /// Bei "S" wird der Wert abgezogen, bei "H" addiert.
        /// </summary>
        /// <param name="lineItemDataCell"></param>
        /// <returns></returns>
        private static bool MustSubtract(LineItemDataCell lineItemDataCell)
        {
            var mustSubtract = false;

            // The sign is read from the cell's own parent row by internal name, so no column
            // object is needed here.
            var debitAndCreditCell = lineItemDataCell.ParentRow.GetCellByInternalName("DebitAndCreditSign");

            if (debitAndCreditCell != null)
            {
                if (debitAndCreditCell.InternalValue is IValueRow debitAndCreditRow)
                {
                    // Keys compare case-sensitively. "S" subtracts, while "H" adds. Any other key
                    // also adds, after calling DebugCTTools.BreakIfDebuggerIsAttached.
                    switch (debitAndCreditRow.Key)
                    {
                        case "S":
                            mustSubtract = true;
                            break;
                        case "H":
                            break;
                        default:
                            DebugCTTools.BreakIfDebuggerIsAttached("Soll / Haben Kennzeichen unbekannt!");
                            break;
                    }
                }
            }

            return mustSubtract;
        }

        /// <summary>
        /// Gibt die Tabelle als String inkl. aller Zeilen aus.
        /// </summary>
        /// <param name="lineItemDataTable"></param>
        /// <returns></returns>
        public static string ToStringWithAllLines(this LineItemDataTable lineItemDataTable, bool withColumnNames = true)
        {
            var sb = new StringBuilder();

            try
            {
                // Keeps only columns with at least one filled cell, in table order. Header names
                // and row cells are written from the same selection, so they line up.
                var columnsToInclude = new List<LineItemDataColumn>(lineItemDataTable.Columns.Count);

                if (withColumnNames)
                {
                    sb.Append("Page.Line | ");
                }

                for (int i = 0; i < lineItemDataTable.Columns.Count; i++)
                {
                    var column = lineItemDataTable.Columns[i];
                    if (column.FilledCellCount > 0)
                    {
                        columnsToInclude.Add(column);

                        if (withColumnNames)
                        {
                            sb.Append(column.ColumnName);

                            if (i + 1 < lineItemDataTable.Columns.Count)
                            {
                                sb.Append(" | ");
                            }
                        }
                    }
                }

                if (withColumnNames)
                {
                    sb.AppendLine();
                }

                foreach (LineItemDataRow lineItemDataRow in lineItemDataTable.Rows)
                {
                    try
                    {
                        sb.Append(lineItemDataRow.Page.ToString() + "." + lineItemDataRow.FirstLine.ToString() + " | ");

                        for (int i = 0; i < columnsToInclude.Count; i++)
                        {
                            var lineItemDataColumn = columnsToInclude[i];
                            var cell = lineItemDataRow.GetCellByColumn(lineItemDataColumn);

                            if (cell != null)
                            {
                                // Tabs and line breaks inside a cell become spaces, so each table
                                // row stays on one output line.
                                var text = cell.Text.Replace("\t", " ").Replace(Environment.NewLine, " ");
                                sb.Append(text);
                            }
                            else
                            {
                                // A row without a cell for an included column prints NULL, so the
                                // column positions still match the header.
                                sb.Append("NULL");
                            }

                            if (i + 1 < columnsToInclude.Count)
                            {
                                sb.Append(" | ");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing row is logged. Because the line break below is outside this
                        // try, the row still ends its output line after whatever was already
                        // written.
                        _log.Error(e);
                    }

                    sb.AppendLine();
                }
            }
            catch (Exception e)
            {
                // An exception outside the row loop is logged, and the text built up to that point
                // is returned.
                _log.Error(e);
            }

            var value = sb.ToString();
            return value;
        }
        #endregion
    }
}
