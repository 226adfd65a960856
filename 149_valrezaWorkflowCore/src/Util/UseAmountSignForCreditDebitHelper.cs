/*
 * Judges from the signs of amounts whether the amount sign should be used to tell credit from
 * debit. Every input, whether a field, a table cell or a row, is reduced to
 * IsDecimalValuePositive(decimal?), which gives true above zero, false below zero and null when no
 * sign can be read. One overload of UseAmountSignForCreditDebit weighs three net fields and a
 * gross field; the other looks at a line item table's column amount and its rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Workflow.Core.Util
{
    public class UseAmountSignForCreditDebitHelper
    {
        private static ILog _log = LogManager.GetLogger(typeof(UseAmountSignForCreditDebitHelper));

        /// <summary>
        /// Returns null if not possible to determine one.
        /// </summary>
        /// <param name="documentField"></param>
        /// <returns></returns>
        public static bool? IsDecimalValuePositive(DocumentField documentField)
        {
            if (documentField == null) return null;
            // as decimal? gives null when InternalValue is not a boxed decimal, for example a
            // double or a string, so such fields count as undetermined.
            var internalValue = documentField.InternalValue as decimal?;
            return IsDecimalValuePositive(internalValue);
        }

        /// <summary>
        /// Returns null if not possible to determine one.
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private static bool? IsDecimalValuePositive(LineItemDataCell cell)
        {
            if (cell == null) return null;
            var internalValue = cell.InternalValue as decimal?;
            return IsDecimalValuePositive(internalValue);
        }

        /// <summary>
        /// Returns null if not possible to determine one.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static bool? IsDecimalValuePositive(LineItemDataRow row)
        {
            // The cell is looked up by these internal names via GetCellByInternalNames; no
            // matching cell gives null.
            LineItemDataCell cell = row.GetCellByInternalNames("TotalPrice", "TotalPriceGross", "PostingNet", "PostingGross");
            if (cell !=  null)
            {
                var result = IsDecimalValuePositive(cell);
                return result;
            }

            return null;
        }

        /// <summary>
        /// Returns positive if valueOfField is > 0. Negative if valueOfField is < 0.
        /// Null if not possible to determine one.
        /// </summary>
        /// <param name="documentFieldInternalValue"></param>
        /// <returns></returns>
        public static bool? IsDecimalValuePositive(decimal? documentFieldInternalValue)
        {
            // Zero carries no sign and gives null like a missing value: -3.5 gives false, 2 gives
            // true, 0 gives null.
            if (documentFieldInternalValue == null) return null;
            var value = documentFieldInternalValue.Value;
            if (value > 0)
                return true;
            if (value < 0)
                return false;
            return null;
        }

        public static bool UseAmountSignForCreditDebit(DocumentField result4Net1, 
            DocumentField result4Net2, 
            DocumentField result4Net3, 
            DocumentField result4Gross)
        {
            try
            {
                List<bool?> hasPositiveValues = new List<bool?>
                {
                    IsDecimalValuePositive(result4Net1),
                    IsDecimalValuePositive(result4Net2),
                    IsDecimalValuePositive(result4Net3),
                };

                var resultGross = IsDecimalValuePositive(result4Gross);
                hasPositiveValues.Add(resultGross);

                // Fields with no readable sign are dropped; if none remain the answer is true.
                var hasPositiveValuesInList = hasPositiveValues
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .ToList();

                if (!hasPositiveValuesInList.Any())
                    return true;

                // The result is true as soon as one remaining amount is positive: net -10 and
                // gross -12 give false, net -10 and gross 5 give true.
                var hasPositiveValue = hasPositiveValuesInList.Any(isPositive => isPositive);

                var hasNegativeValue = hasPositiveValuesInList.Any(isPositive => !isPositive);

                if (resultGross == true)
                {
                    return hasPositiveValue;
                }

                return hasPositiveValue;
            }
            catch (Exception ex)
            {
                // Any exception is logged and the method falls back to true.
                _log.Error(ex);
            }
            return true;
        }

        public static bool UseAmountSignForCreditDebit(LineItemDataTable lineItemDataTable, bool documentTotalIsNegative)
        {
            // An empty table gives false.
            if (lineItemDataTable.Rows.Count == 0)
            {
                return false;
            }

            List<bool?> hasPositiveValues = new List<bool?>();

            // The first column amount that is not null is used, tried in this order from
            // TotalPriceGross to PostingNet.
            decimal? value = lineItemDataTable.GetColumnAmount("TotalPriceGross") ??
                             lineItemDataTable.GetColumnAmount("TotalPrice") ??
                             lineItemDataTable.GetColumnAmount("TotalPriceNetBeforeDiscount") ??
                             lineItemDataTable.GetColumnAmount("PostingGross") ??
                             lineItemDataTable.GetColumnAmount("PostingNet");
            if (value == null)
            {
                // A missing amount is only logged; the method continues.
                _log.Error("No amount found in table '" + lineItemDataTable.TableName + "'");
            }

            // This is the only path that returns true: the document total is negative and the
            // chosen column amount is below zero, e.g. -50. An amount of 50, or none at all, falls
            // through to false.
            if (documentTotalIsNegative && value != null && value < 0)
            {
                return true;
            }

            foreach (var row in lineItemDataTable.Rows)
            {
                // Each row's amount cell contributes its sign; zero or non-decimal cells are
                // skipped.
                LineItemDataCell cell = row.GetCellByInternalNames("TotalPriceGross", "TotalPrice", "TotalPriceNetBeforeDiscount", "PostingNet", "PostingGross");
                if (cell != null)
                {
                    var isDecimalValuePositive = IsDecimalValuePositive(cell);
                    if (isDecimalValuePositive != null)
                    {
                        hasPositiveValues.Add(isDecimalValuePositive);
                    }
                }
            }

            var hasPositiveValuesInList = hasPositiveValues
                .Where(x => x.HasValue)
                .Select(x => x.Value)
                .ToList();

            // With no signed cells the result is false.
            if (!hasPositiveValuesInList.Any())
                return false;

            var hasPositiveValue = hasPositiveValuesInList.Any(isPositive => isPositive);
            var allIsPositive = hasPositiveValuesInList.All(isPositive => isPositive);

            var hasNegativeValue = hasPositiveValuesInList.Any(isPositive => !isPositive);
            var allIsNegative = hasPositiveValuesInList.All(isPositive => !isPositive);

            return false;
        }
    }
}
