/*
 * Checks that the additional-cost sum equals the sum of the net totals in the "Nebenkosten"
 * line-item table. When it does, it marks the sum, every row total and the "Nebenkosten" category
 * rows of the "NebenkostenESK" block table as safe by calculation. PreValidationCheck loads both
 * tables into fields that Validate then reads, so it must run first.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    public class AdditionalCostSumEqualsAdditioalCostLineItems : ValidationBase
    {
        /// <summary>
        /// Set by PreValidationCheck; Validate reads the net totals of its rows.
        /// </summary>
        private ValidationInputTable _addCostTable;
        /// <summary>
        /// Block table whose "Nebenkosten" category rows are marked safe after a successful match.
        /// </summary>
        private ValidationInputTable _addCostBlockTable;

        public AdditionalCostSumEqualsAdditioalCostLineItems()
        {
            Name = "AdditionalCostSumEqualsAdditioalCostLineItems";
        }

        [PreConditionDescription("[_addCostTable] [_addCostBlockTable]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Without a captured sum there is nothing to compare the row totals against.
            if (container.SumAdditionalCosts.IsEmpty)
                return false;

            _addCostTable = container.GetLineItemTable("Nebenkosten");
            _addCostBlockTable = container.GetLineItemTable("NebenkostenESK");

            // Both tables must be present and not the shared Empty instance, and the cost table
            // needs at least one row for a sum to mean anything.
            if (_addCostTable == null || _addCostBlockTable == null || _addCostBlockTable.Equals(ValidationInputTable.Empty)
                || _addCostTable.Equals(ValidationInputTable.Empty) || _addCostTable.Rows.Count <= 0)
                return false;

            return true;
        }

        [ValidationDescription("[TotalPrice] + [TotalPrice] = [SumAdditionalCosts]", false)]
        [CellExampleHeadlineDescription("[TotalPrice] [TotalPrice] [SumAdditionalCosts]", false)]
        [CellExampleDescription("[SAFE] 5 +10 =15; [WRONG] 5 +10 =20", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            if (_addCostTable != null)
            {
                // Null row totals are passed on to IsSum as they are.
                var priceValues = _addCostTable.Rows.Select(v => v.TotalPriceNetAfterDiscount.Value).ToList();

                if (container.SumAdditionalCosts.Value.IsSum(priceValues, Config.SumTolerance))
                {
                    container.SumAdditionalCosts.Validity = ValidityContainer.SafeByCalculation;
                    foreach (var row in _addCostTable.Rows)
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // The block-table category is marked only after the sum and all row totals
                    // have been marked.
                    SetCategoryAsSafeByCalculation("Nebenkosten");

                    return true;
                }
            }
            return false;
        }

        private void SetCategoryAsSafeByCalculation(string category)
        {
            // The category match uses ==, so it is exact and case-sensitive: "nebenkosten" would
            // not be marked.
            var castedRow = _addCostBlockTable.Rows.Where(x => x.Category.Value == category);

            foreach (var row in castedRow)
            {
                row.Category.Validity = ValidityContainer.SafeByCalculation;
            }
        }
    }
}
