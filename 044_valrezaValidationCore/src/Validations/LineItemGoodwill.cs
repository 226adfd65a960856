/*
 * Turns goodwill line items, recognized by the category Kulanz in any letter case, into negative
 * entries by forcing their count and net total after discount to zero or below. Each field is
 * changed only when it is not empty, and both value and calculated value receive the result. Rows
 * without a category and rows of any other category are untouched.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Normalization;

namespace valreza.Validation.Core.Validations
{
    public class LineItemGoodwill : ValidationBase
    {
        public LineItemGoodwill()
        {
            Name = nameof(LineItemGoodwill);
        }

        [PreConditionDescription("[Category]")]
        [ValidationDescription("[Category] = Kulanz [THEN] [Count] * -1 [TotalPrice] * -1")]
        [CellExampleHeadlineDescription("[Category] [Count] [TotalPrice]")]
        [CellExampleDescription("[SAFE] Kulanz -5 -25; [WRONG] XYZ 5 25")]
        protected override bool Validate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                if (row.Category.Equals(ValidationInputField<string>.Empty))
                {
                    continue;
                }

                if (string.Equals(row.Category.Value, "Kulanz", StringComparison.OrdinalIgnoreCase))
                {
                    if (!row.Count.IsEmpty)
                    {
                        // Taking the absolute value first makes the sign flip idempotent: 5
                        // becomes -5 and -5 stays -5, while a null value becomes 0.
                        row.Count.Value = Math.Abs(row.Count.Value ?? 0) * -1;
                        row.Count.CalculatedValue = row.Count.Value!.Value;
                    }
                    if (!row.TotalPriceNetAfterDiscount.IsEmpty)
                    {
                        row.TotalPriceNetAfterDiscount.Value = Math.Abs(row.TotalPriceNetAfterDiscount.Value ?? 0) * -1;
                        row.TotalPriceNetAfterDiscount.CalculatedValue = row.TotalPriceNetAfterDiscount.Value.Value;
                    }
                }
            }

            return true;
        }
    }
}
