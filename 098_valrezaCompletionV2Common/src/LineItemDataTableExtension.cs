/*
 * Sums one numeric column of a line-item table across all rows and returns a decimal. The column
 * is found either by field id or by internal name or name. Each cell goes through Sum, which
 * parses the cell's value and may replace it with its stored SumValue. Sum then adds the value, or
 * subtracts it when MustSubstract finds an "S" key in the row's DebitAndCreditSign cell. A column
 * that cannot be found logs a warning and gives 0.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;


namespace valreza.CompletionV2.Common
{
    public static class LineItemDataTableExtension
    {
        #region Public Methods

        /// <summary>
        /// Finds the column by internal name or name, then reads each row's cell through the
        /// column's FieldId.
        /// </summary>
        public static decimal GetSumForColumnByName(this LineItemDataTable model, string columnName)
        {
            var sum = 0.0M;

            var col = model.GetColumnByInternalNameOrName(columnName);
            if (col != null)
            {
                foreach (LineItemDataRow row in model.Rows)
                {
                    var cell = row.GetCellByFieldId(col.FieldId);
                    sum = Sum(sum, cell);
                }
            }
            else
            {
                _log.Warn("Spalte nicht auf Tabelle gefunden für die Summenberechnung " + model.TableName);
            }

            return sum;
        }

        public static decimal GetSumForColumn(this LineItemDataTable model, int columnId)
        {
            var sum = 0.0M;

            var col = model.GetColumnByFieldId(columnId);
            if (col != null)
            {
                foreach (LineItemDataRow row in model.Rows)
                {
                    // Unlike GetSumForColumnByName, cells here are fetched through the row indexer
                    // by ColumnName rather than by FieldId.
                    var cell = row[col.ColumnName];
                    sum = Sum(sum, cell);
                }
            }
            else
            {
                _log.Warn("Spalte nicht auf Tabelle gefunden für die Summenberechnung " + model.TableName);
            }

            return sum;
        }

        /// <summary>
        /// Uses the same column lookup as GetSumForColumnByName but reads cells by ColumnName, and
        /// returns 0 early when the column is missing.
        /// </summary>
        public static decimal GetSumForColumn(this LineItemDataTable model, string totalPriceInternalName)
        {
            var sum = 0.0M;

            var col = model.GetColumnByInternalNameOrName(totalPriceInternalName);
            if (col == null)
            {
                _log.Warn("Spalte nicht auf Tabelle gefunden für die Summenberechnung " + model.TableName);
                return sum;
            }

            foreach (LineItemDataRow row in model.Rows)
            {
                var cell = row[col.ColumnName];
                sum = Sum(sum, cell);
            }

            return sum;
        }

        #endregion Public Methods

        #region Private Methods

        private static decimal Sum(decimal sum, LineItemDataCell lineItemDataCell)
        {
            if (lineItemDataCell != null)
            {
                // InternalValue wins; Text is used only when InternalValue is null.
                var value = lineItemDataCell.InternalValue ?? lineItemDataCell.Text;

                var decimalValue = DecimalConverter.ToDecimal(value, 0.0M, false);

                if (lineItemDataCell.SumValue.HasValue)
                {
                    // Replaces the parsed value with the stored SumValue when IsSimilar, given
                    // 0.01, reports them close. For example, a parsed 10.004 with SumValue 10.00
                    // adds 10.00.
                    if (decimalValue.HasValue && decimalValue.IsSimilar(lineItemDataCell.SumValue, 0.01M))
                    {
                        decimalValue = lineItemDataCell.SumValue;
                    }
                }

                if (decimalValue.HasValue)
                {
                    var mustSubstract = MustSubstract(lineItemDataCell);
                    if (mustSubstract)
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
                    // A cell with no parsed value leaves the running sum unchanged.
                    _log.WarnFormat("No value to sum");
                }
            }
            else
            {
                // A null cell is logged as an error and likewise adds nothing.
                _log.ErrorFormat("No model to sum");
            }

            return sum;
        }

        /// <summary>
        /// Returns true only when the row's DebitAndCreditSign cell holds an IValueRow whose key is
        /// "S". A key of "H", an unknown key, a missing cell or a value that is not an IValueRow
        /// all lead to adding.
        /// </summary>
        private static bool MustSubstract(LineItemDataCell lineItemDataCell)
        {
            bool mustSubstract = false;
            var debitCellValue = lineItemDataCell.ParentRow.GetCellByInternalName("DebitAndCreditSign");
            if (debitCellValue != null)
            {
                var debitValue = debitCellValue.InternalValue as IValueRow;
                if (debitValue != null)
                {
                    switch (debitValue.Key)
                    {
                        case "S":
                            mustSubstract = true;
                            break;
                        case "H":
                            break;
                        default:
                            // An unknown key only breaks into an attached debugger; the value is
                            // still added.
                            DebugCTTools.BreakIfDebuggerIsAttached("Soll / Haben Kennzeichen unbekannt!");
                            break;
                    }
                }
            }

            return mustSubstract;
        }

        #endregion Private Methods

        #region Private Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemDataTableExtension));

        #endregion Private Fields
    }
}
