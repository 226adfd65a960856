/*
 * Computes the net total before discount for line-item rows as the net unit price before discount
 * times the quantity. Only rows whose unit price before discount is present and whose unit price
 * after discount is empty are handled. A missing quantity becomes 1, marked UnsafeByCalculation,
 * and zero quantities are skipped.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalculateTotalPriceNetBeforeDiscount : ValidationBase
    {
        public LineItemValuesCalculateTotalPriceNetBeforeDiscount()
            : base()
        {
            this.Name = "LineItemValuesCalculateTotalPriceNetBeforeDiscount";
         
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
                if (row.SinglePriceNetBeforeDiscount.IsEmpty)
                {
                    continue;
                }

                // Rows that already have a unit price after discount are skipped, whatever their
                // total before discount holds.
                if(!row.SinglePriceNetAfterDiscount.IsEmpty)
                {
                    continue;
                }

                if (row.Count.IsEmpty || !row.Count.Value.HasValue)
                {
                    row.Count.Value = (decimal)quantityCalculationIgnoreQuantity;
                    row.Count.Validity = ValidityContainer.UnsafeByCalculation;
                }

                if(row.Count.Value.Value == decimal.Zero)
                {
                    continue;
                }

                // Example: 12.00 × 5 gives 60.00. Only Value is read here, not a calculated value.
                decimal? totalpricenetbeforediscount = row.SinglePriceNetBeforeDiscount.Value * row.Count.Value.Value;

                // The target total's emptiness is not tested here; the product and
                // Config.ProductTolerance go to SetValueIfEmptyOrValidateIfSimilar.
                row.TotalPriceNetBeforeDiscount.SetValueIfEmptyOrValidateIfSimilar(totalpricenetbeforediscount, Config.ProductTolerance, ValidityContainer.UnsafeByCalculation);

                row.RowStatesChanged = true;
            }
            
            return true;
        }
    }
}
