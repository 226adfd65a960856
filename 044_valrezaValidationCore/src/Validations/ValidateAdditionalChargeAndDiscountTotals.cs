/*
 * Checks the document-level discount and additional-charge totals against the sums of the per-row
 * amounts of the line items. Each row's discount and charge totals are summed, with signs flipped
 * for negative rows. When a sum agrees with the matching container total within
 * Config.SumTolerance, that total and the four matching fields of every row are marked
 * SafeByCalculation, and each row is flagged as changed. The two comparisons are independent, and
 * Validate returns true either way.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class ValidateAdditionalChargeAndDiscountTotals : ValidationBase
    {
        public ValidateAdditionalChargeAndDiscountTotals()
            : base()
        {
            this.Name = "ValidateAdditionalChargeAndDiscountTotals";
         
        }

        
        protected override bool Validate(ValidationInputContainer container)
        {
            // These are running sums across all rows. With no rows both stay 0 and are compared
            // against the stated totals as 0.
            decimal sumDiscountbyLineItemRows = 0.0m;
            decimal sumAdditionalByLineItemRows = 0.0m;

            foreach (var row in container.LineItems.Rows)
            {
                decimal discountTotalByRow = row.GetDiscountTotal();
                decimal additionalChargeTotalByRow = row.GetAdditionalChargeTotal();

                // Negative rows count against the sums: a 5.00 discount on a row flagged negative
                // adds −5.00.
                if (row.IsNegative)
                {
                    discountTotalByRow *= -1;
                    additionalChargeTotalByRow *= -1;
                }

                sumDiscountbyLineItemRows += discountTotalByRow;
                sumAdditionalByLineItemRows += additionalChargeTotalByRow;
            }
            
            // A missing container total skips the check. Example: row discounts of 10.00 and 5.00
            // sum to 15.00 and confirm a stated total of 15.00.
            if (container.SumDiscount.Value.HasValue && sumDiscountbyLineItemRows.IsSimilar(container.SumDiscount.Value.Value, Config.SumTolerance))
            {
                container.SumDiscount.Validity = ValidityContainer.SafeByCalculation;
                // Every row is confirmed, including rows with no discount of their own.
                foreach (var row in container.LineItems.Rows)
                {
                    row.Discount1.Validity = ValidityContainer.SafeByCalculation;
                    row.Discount2.Validity = ValidityContainer.SafeByCalculation;
                    row.Discount3.Validity = ValidityContainer.SafeByCalculation;
                    row.Discount4.Validity = ValidityContainer.SafeByCalculation;
                    row.RowValuesChanged = true;
                    row.RowStatesChanged = true;
                }
            }

            // The same check for additional charges, which runs even if the discount check did not
            // match.
            if (container.AdditionalChargeTotal.Value.HasValue && sumAdditionalByLineItemRows.IsSimilar(container.AdditionalChargeTotal.Value.Value, Config.SumTolerance))
            {
                container.AdditionalChargeTotal.Validity = ValidityContainer.SafeByCalculation;
                foreach (var row in container.LineItems.Rows)
                {
                    row.AdditionalCharge1.Validity = ValidityContainer.SafeByCalculation;
                    row.AdditionalCharge2.Validity = ValidityContainer.SafeByCalculation;
                    row.AdditionalCharge3.Validity = ValidityContainer.SafeByCalculation;
                    row.AdditionalCharge4.Validity = ValidityContainer.SafeByCalculation;
                    row.RowValuesChanged = true;
                    row.RowStatesChanged = true;
                }
            }
            return true;
        }
    }
}
