/*
 * Checks each wage line item against a price per time unit, looked up by category from the wage
 * block and additional-costs block tables. PreValidationCheck loads all three tables into fields
 * that Validate reads. It declines when any of them is the empty table or when the wage table has
 * no rows. Validate builds a map from category to single price. It then accepts each wage row
 * whose total matches either count times time base divided by 100 times price, or count times
 * price. A matching row gets its count marked safe, and its category as well when no other
 * category shares that price.
 */
using System.Collections.Generic;

using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.LineItems
{
    public class TimeBasedWageLineItemRows : ValidationBase
    {
        /// <summary>
        /// These fields are set in PreValidationCheck and read in Validate, which therefore depends
        /// on that call having run first on the same instance.
        /// </summary>
        private ValidationInputTable _wageTable;
        private ValidationInputTable _wageBlockTable;
        private ValidationInputTable _addCostsBlockTable;

        public TimeBasedWageLineItemRows()
        {
            this.Name = "TimeBasedWageLineItemRows";
        }

        [PreConditionDescription("[_wageTable] [_wageBlockTable] [_addCostsBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _wageTable = container.GetLineItemTable("Arbeitslohn");
            _wageBlockTable = container.GetLineItemTable("ArbeitslohnESK");
            _addCostsBlockTable = container.GetLineItemTable("NebenkostenESK");

            // Reads as: decline unless all three tables are non-empty and the wage table has at
            // least one row.
            if (!(
                    !_wageBlockTable.Equals(ValidationInputTable.Empty) &&
                    !_addCostsBlockTable.Equals(ValidationInputTable.Empty) &&
                    !_wageTable.Equals(ValidationInputTable.Empty)) ||
                !(_wageTable.Rows.Count > 0))
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("( [Count] * [TimeBase] ) / 100 * [pricePerTimeUnit] = [TotalPrice] [OR] [Count] * [pricePerTimeUnit] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[Count] [pricePerTimeUnit] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 100 *5 =500; [WRONG] 50 *2 =57")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var pricePerMinute = 100;

            var dict = new Dictionary<string, decimal>();
            // The wage block table is filled first, and FillPricePerCategory keeps the first price
            // seen for a category. So for a category in both tables, the wage block price wins.
            FillPricePerCategory(dict, _wageBlockTable.Rows);
            FillPricePerCategory(dict, _addCostsBlockTable.Rows);

            var success = true;
            foreach(var row in _wageTable.Rows)
            {
                var category = row.Category.Value;
                if (!string.IsNullOrEmpty(category))
                {
                    var useExactMapping = false;
                    var pricePerTimeUnit = 0.0m;
                    // useExactMapping records whether the category was found as a key as it
                    // stands; it decides which keys OnlyOnePrice4AllCategories skips.
                    if (dict.ContainsKey(category))
                    {
                        pricePerTimeUnit = dict[category];
                        useExactMapping = true;
                    }

                    // Fallback search: a key matches when RemoveNonNumberChars applied to it
                    // equals the row's category. The loop does not stop at the first match, so
                    // with several matching keys the last one enumerated supplies the price. A
                    // mapped price of zero also falls through to this search.
                    if (pricePerTimeUnit == 0.0m)
                    {
                        foreach (var kvp in dict)
                        {
                            if (kvp.Key.RemoveNonNumberChars() == category)
                            {
                                pricePerTimeUnit = kvp.Value;
                            }
                        }
                    }

                    if (pricePerTimeUnit != 0.0m)
                    {
                        // Example: a count of 10, a time base of 50 and a price of 100 give 10 *
                        // 50 / 100 * 100 = 500, while the count-only formula gives 1000, so a row
                        // total of 500 passes the first test. A null count or time base makes the
                        // product null, and that test is skipped.
                        var priceByTime = (row.Count.Value * container.TimeBase.Value) / pricePerMinute * pricePerTimeUnit;
                        var priceByCount = row.Count.Value * pricePerTimeUnit;

                        // The time-based formula is tried first; once either formula fits within
                        // Config.ProductTolerance, continue skips the failure flag.
                        if (priceByTime != null && row.TotalPriceNetAfterDiscount.Value != null && priceByTime.Value.IsInTolerance(row.TotalPriceNetAfterDiscount.Value.Value, Config.ProductTolerance))
                        {
                            row.Count.Validity = ValidityContainer.SafeByCalculation;
                            if (OnlyOnePrice4AllCategories(useExactMapping, category, pricePerTimeUnit, dict))
                                row.Category.Validity = ValidityContainer.SafeByCalculation;
                            continue;
                        }

                        if (priceByCount != null && row.TotalPriceNetAfterDiscount.Value != null && priceByCount.Value.IsInTolerance(row.TotalPriceNetAfterDiscount.Value.Value, Config.ProductTolerance))
                        {
                            row.Count.Validity = ValidityContainer.SafeByCalculation;
                            if (OnlyOnePrice4AllCategories(useExactMapping, category, pricePerTimeUnit, dict))
                                row.Category.Validity = ValidityContainer.SafeByCalculation;
                            continue;
                        }
                    }
                }

                // Reached for rows with an empty category, with no price found, or where neither
                // formula matches. One such row makes the whole result false, but the remaining
                // rows are still processed and marked.
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Counts the other dictionary entries that have the same price, skipping the row's own
        /// category: by exact key, or by every key matching after RemoveNonNumberChars. The
        /// category is confirmed only when that count is zero, since a price shared with another
        /// category cannot tell the two apart.
        /// </summary>
        private static bool OnlyOnePrice4AllCategories(bool useExactMapping, string category, decimal pricePerTimeUnit, Dictionary<string, decimal> dict)
        {
            var numberSamePrices = 0;
            foreach (var kvp in dict)
            {
                if (!useExactMapping && kvp.Key.RemoveNonNumberChars() == category.RemoveNonNumberChars())
                {
                    continue;
                }

                if (useExactMapping && kvp.Key == category)
                {
                    continue;
                }

                if (kvp.Value == pricePerTimeUnit)
                    numberSamePrices +=1;
            }

            return (numberSamePrices == 0);
        }

        private static void FillPricePerCategory(Dictionary<string, decimal> dict, ValidationInputRowList validationInputRows)
        {
            foreach (var row in validationInputRows)
            {
                // Null categories are skipped, and a category already present keeps its first
                // price; rows without a single price add nothing.
                if (row.Category.Value == null || dict.ContainsKey(row.Category.Value))
                {
                    continue;
                }

                if (row.SinglePriceNetAfterDiscount.Value != null) dict[row.Category.Value] = row.SinglePriceNetAfterDiscount.Value.Value;
            }
        }
    }
}
