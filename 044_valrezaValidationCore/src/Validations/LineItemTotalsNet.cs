/*
 * Marks NetTotal and each non-empty row net amount as safe by calculation when the row net amounts
 * add up to NetTotal within the configured tolerance.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTotalsNet : ValidationBase
    {
        public LineItemTotalsNet()
        {
            Name = "LineItemTotalsNet";
        }

        [PreConditionDescription("[NetTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty) return false;
            return true;
        }

        [ValidationDescription("[TotalPrice] + [TotalPrice] = [NetTotal]")]
        [CellExampleHeadlineDescription("[TotalPrice] [TotalPrice] [NetTotal]")]
        [CellExampleDescription("[SAFE] 50 +100 =150; [WRONG] 7 +100 =200")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Net total
            var rows = container.LineItems.Rows.Select(v => v.TotalPriceNetAfterDiscount.Value).ToList();
            // Every row takes part in the sum, e.g. 50 + 100 against a NetTotal of 150; if the sum
            // fails, nothing is marked.
            if (container.NetTotal.Value.IsSum(rows, Config.SumTolerance))
            {
                // only apply results for totals net if the calculation is correct
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                // apply results on all line items
                foreach (ValidationInputRow row in container.LineItems.Rows)
                {
                    // Empty rows keep their validity; only states change here, so RowValuesChanged
                    // is not set.
                    if (!row.TotalPriceNetAfterDiscount.IsEmpty)
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.RowStatesChanged = true;
                    }
                }
            }
            // Returns true whether or not the sum matched.
            return true;
        }
    }
}
