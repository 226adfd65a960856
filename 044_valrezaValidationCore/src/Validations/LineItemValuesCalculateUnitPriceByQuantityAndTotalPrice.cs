/*
 * Derives a missing net unit price after discount for line-item rows by dividing the net total
 * after discount by the quantity. The result is rounded to two places and marked
 * UnsafeByCalculation. A missing quantity is set to 1, also marked UnsafeByCalculation, and a zero
 * quantity leaves the row alone.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalculateUnitPriceByQuantityAndTotalPrice : ValidationBase
    {
        public LineItemValuesCalculateUnitPriceByQuantityAndTotalPrice()
            : base()
        {
            this.Name = "LineItemValuesCalculateSinglePriceAfterDiscount";
         
        }

        
        /// <summary>
        /// Always false, so this check never reports its abort criteria as met.
        /// </summary>
        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {        
            int quantityCalculationIgnoreQuantity = 1;
      
            foreach (var row in container.LineItems.Rows)
            {
                if (!row.SinglePriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                if(row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                // With no quantity the divisor becomes 1, so the unit price equals the total.
                if (row.Count.IsEmpty || !row.Count.Value.HasValue)
                {
                    row.Count.Value = (decimal)quantityCalculationIgnoreQuantity;
                    row.Count.Validity = ValidityContainer.UnsafeByCalculation;
                }

                // A zero quantity would make the division throw, so such rows are left unchanged.
                if(row.Count.Value.Value == decimal.Zero)
                {
                    continue;
                }

                decimal? singleprice = row.TotalPriceNetAfterDiscount.Value / row.Count.Value.Value;

                if (singleprice.HasValue)
                {
                    // Only the rounded value is kept: 100.00 / 3 gives 33.33. A null total yields
                    // null, and nothing is written.
                    row.SinglePriceNetAfterDiscount.Value = Math.Round(singleprice.Value, 2);
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.UnsafeByCalculation;
                    row.RowStatesChanged = true;
                }            
            }            
            return true;
        }
    }
}
