/*
 * For each line item, marks SinglePriceNetAfterDiscount, Count and TotalPriceNetAfterDiscount
 * SafeByCalculation when the total equals the single price times the count within
 * Config.ProductTolerance. Rows missing any of the three are skipped. No values are changed, and
 * the method returns true whatever the rows hold.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesNoDiscount : ValidationBase
    {
        public LineItemValuesNoDiscount()
        {
            Name = "LineItemValuesNoDiscount";
        }

        /// <summary>
        /// Reports false for every container, so no container content counts as an abort criterion
        /// for this check.
        /// </summary>
        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }

        [PreConditionDescription("[SinglePrice] [Count] [TotalPrice]")]
        [ValidationDescription("[SinglePrice] * [Count] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[SinglePrice] [Count] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 10 *5 =50; [WRONG] 10 *10 =90")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (ValidationInputRow row in container.LineItems.Rows)
            {
                if (row.SinglePriceNetAfterDiscount.IsEmpty
                    || row.Count.IsEmpty
                    || row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                List<decimal?> list = new List<decimal?> { row.SinglePriceNetAfterDiscount.Value, row.Count.Value };
                // The product uses Config's rounding settings before comparison. SinglePrice 10
                // and Count 5 match a total of 50, while a total of 50.5 matches only if
                // ProductTolerance allows 0.5.
                if (row.TotalPriceNetAfterDiscount.Value.IsProduct(list, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.RowStatesChanged = true;
                }
            }

            return true;
        }
    }
}
