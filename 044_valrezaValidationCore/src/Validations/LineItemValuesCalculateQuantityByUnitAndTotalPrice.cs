/*
 * Derives a missing quantity for line-item rows from the net total and the net unit price after
 * discount. Rows that already have a quantity, or lack either price, are skipped. The quotient is
 * stored rounded to two places, kept unrounded as the calculated value, and marked
 * UnsafeByCalculation.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalculateQuantityByUnitAndTotalPrice : ValidationBase
    {
        public LineItemValuesCalculateQuantityByUnitAndTotalPrice()
            : base()
        {
            this.Name = "LineItemValuesCalculateQuantityByUnitAndTotalPrice";
         
        }

        
        /// <summary>
        /// Always returns false, so this check never reports its abort criteria as met.
        /// </summary>
        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            
            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            

            foreach (var row in container.LineItems.Rows)
            {
                if (!row.Count.IsEmpty)
                {
                    continue;
                }

                if (row.SinglePriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                if (row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                // A unit price of zero gives no quantity; dividing by it would throw.
                if (row.SinglePriceNetAfterDiscount.Value == 0)
                {
                    continue;
                }

                decimal? quantity = row.TotalPriceNetAfterDiscount.Value / row.SinglePriceNetAfterDiscount.Value;

                // A null price on either side makes the quotient null and leaves the row
                // untouched.
                if (quantity != null)
                {
                    // The field gets the quotient rounded to two places, while the calculated
                    // value keeps it whole: 10.00 / 3.00 gives 3.33 and 3.3333….
                    row.Count.Value = Math.Round(quantity.Value, 2);
                    row.Count.CalculatedValue = quantity.Value;
                    row.Count.Validity = ValidityContainer.UnsafeByCalculation;
                    row.RowStatesChanged = true;
                }                                               
            }
            
            return true;
        }
    }
}
