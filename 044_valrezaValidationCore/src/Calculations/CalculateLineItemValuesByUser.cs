using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Calculations
{
    /* Summary: Columns containing userdata should not be overwritten by a calculation
     *          instead of doing that, fill empty columns
     */
    public class CalculateLineItemValuesByUser : ValidationCalculationBase
    {
        public CalculateLineItemValuesByUser()
        { Name = "LineItemValuesByUser"; }

        // If there is at least 1 line item and count and singleprice are checked by user and total price is empty
        // then calculate the totalprice
        protected override bool CheckPreCalculation(ValidationInputContainer container)
        {
            // Any non-empty table lets the calculation run; the per-row conditions are checked
            // inside.
            return container.LineItems.Rows.Count>0; 
        }
        protected override void Calculate(ValidationInputContainer container)
        {
            foreach (var row in container.LineItems.Rows)
            {
                // Only rows whose price and count were both confirmed by the user and whose total
                // is empty are filled.
                var calc1 = row.SinglePriceNetAfterDiscount.Validity == ValidityContainer.ValidatedByUser
                            && row.Count.Validity==ValidityContainer.ValidatedByUser
                            && row.TotalPriceNetAfterDiscount.IsEmpty;

                if (calc1)
                {
                    var factors = new List<decimal?>()
                    {
                        row.SinglePriceNetAfterDiscount.Value,
                        row.Count.Value
                    };

                    // A total entered by the user is never overwritten, although price and count
                    // are still marked below.
                    if (!row.TotalPriceNetAfterDiscount.IsUserInput)
                    {
                        // The total is rounded to two decimals, e.g. 3 x 12.345 gives 37.04.
                        row.TotalPriceNetAfterDiscount.Value = factors.CalculateProduct(forceRounding: true, roundDecimals: 2);
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    }

                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                    // Signals that the validity states of this row were changed.
                    row.RowStatesChanged = true;
                }
            }
        }
    }
}
