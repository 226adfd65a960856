/*
 * Fills in a missing net total after discount for line-item rows by multiplying the net unit price
 * after discount by the quantity, and marks the result UnsafeByCalculation. Rows without a unit
 * price, or that already have a total, are skipped.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalculateTotalPriceByUnitPrice : ValidationBase
    {
        public LineItemValuesCalculateTotalPriceByUnitPrice()
            : base()
        {
            this.Name = "LineItemValuesCalculateTotalPriceByUnitPrice";
         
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
           foreach (var row in container.LineItems.Rows)
           {
                if (row.SinglePriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                if(!row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                decimal? quantity = 1.0m;

                if (!row.Count.IsEmpty)
                {
                    quantity = row.Count.Value;
                }
                else
                {
                    // A missing quantity is written back as 1 and used as the multiplier; its
                    // validity is left unchanged.
                    row.Count.Value = 1.0m;
                }

                // Example: 4.50 × 3 gives 13.50. A null unit price or count gives null, and
                // nothing is written.
                decimal? totalprice = row.SinglePriceNetAfterDiscount.Value * quantity;

                if (totalprice.HasValue)
                {
                    row.TotalPriceNetAfterDiscount.Value = totalprice;
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.UnsafeByCalculation;
                    row.RowStatesChanged = true;
                }  
           }
 
            
            return true;
        }
    }
}
