/*
 * Computes the net total after discount for line-item rows that have a net unit price after
 * discount and no total yet, as unit price times quantity. A missing quantity is first set to 1
 * and marked UnsafeByCalculation. Rows with a quantity of zero are skipped.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalculateTotalPriceNetAfterDiscount : ValidationBase
    {
        public LineItemValuesCalculateTotalPriceNetAfterDiscount()
            : base()
        {
            this.Name = "LineItemValuesCalculateTotalPriceNetAfterDiscount";
         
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
                 if (row.SinglePriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                if(!row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }
                // An empty or null quantity becomes 1, marked UnsafeByCalculation, so the
                // multiplication below always has a value.
                if (row.Count.IsEmpty || !row.Count.Value.HasValue)
                {
                    row.Count.Value = (decimal)quantityCalculationIgnoreQuantity;
                    row.Count.Validity = ValidityContainer.UnsafeByCalculation;
                }

                // A read quantity of zero leaves the row unchanged.
                if(row.Count.Value.Value == decimal.Zero)
                {
                    continue;
                }

                // Reads the unit price through ValueOrCalculatedValueOrDefault rather than Value
                // alone: 8.50 × 4 gives 34.00.
                decimal? totalpricenetafterdiscount = row.SinglePriceNetAfterDiscount.ValueOrCalculatedValueOrDefault * row.Count.Value.Value;

                // Passes the product with Config.ProductTolerance to
                // SetValueIfEmptyOrValidateIfSimilar, with UnsafeByCalculation as the validity to
                // use.
                row.TotalPriceNetAfterDiscount.SetValueIfEmptyOrValidateIfSimilar(totalpricenetafterdiscount, Config.ProductTolerance, ValidityContainer.UnsafeByCalculation);
                                
                row.RowStatesChanged = true;
            }
            
            return true;
        }
    }
}
