/*
 * Fills in a missing net total after discounts for each row of every line-item table that has a
 * net total before discount. The discount comes from the row's own discount amounts. When those
 * sum to zero or less, it comes from the discount rate applied to the before-discount total
 * instead, and additional charges are added back. The result is stored as a calculated value
 * marked SafeByCalculation, and the row is flagged as changed.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalcNetAfterDiscounts : ValidationBase
    {
        public LineItemValuesCalcNetAfterDiscounts()
            : base()
        {
            this.Name = "LineItemValuesCalcNetAfterDiscounts";
         
        }

        
        protected override bool Validate(ValidationInputContainer container)
        {
            int quantityCalculationIgnoreQuantity = 1;

            foreach (var table in container.LineItemTables)
            {
                foreach (var row in table.Rows)
                {
                    if (!row.TotalPriceNetBeforeDiscount.ValueIsEmpty && row.TotalPriceNetAfterDiscount.ValueIsEmpty)
                    {
                        
                        // A missing rate counts as zero, and the rate's sign is dropped.
                        decimal? discountRate = row.DiscountRate.Value.HasValue ? Math.Abs(row.DiscountRate.Value.Value) : decimal.Zero;

                        // Rates above 1 are read as percentages: 15 becomes 0.15, while 0.15 and
                        // exactly 1 stay as they are.
                        if (discountRate > (decimal)quantityCalculationIgnoreQuantity)
                        {
                            discountRate = discountRate / 100.0m;
                        }
 
                        // Holds the discount amount implied by the rate, not a price: 0.15 on
                        // 200.00 gives 30.00.
                        decimal? totalPriceNetAfterDiscounts = discountRate * row.TotalPriceNetBeforeDiscount.Value;
                        decimal discountTotal = row.GetDiscountTotal();
                        if (discountTotal > 0.0m)
                        {
                            
                            // When the rate-based amount agrees with the summed discount amounts
                            // within 0.01, the rate and all four discount fields are confirmed by
                            // calculation.
                            if (totalPriceNetAfterDiscounts.HasValue && totalPriceNetAfterDiscounts.Value.IsSimilar(discountTotal, 0.01m))
                            {
                                row.DiscountRate.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount1.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount2.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount3.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount4.Validity = ValidityContainer.SafeByCalculation;
                                
                            }
                            
                        }
                        else if (totalPriceNetAfterDiscounts.HasValue)
                        {
                            // The row has no positive discount amounts, so the rate-based amount
                            // is used instead.
                            discountTotal = totalPriceNetAfterDiscounts.Value;
                        }

                        decimal additionalChargeTotal = row.GetAdditionalChargeTotal();
                        
                        // For rows flagged negative, the discount and charge totals are
                        // sign-flipped before they are applied.
                        if (row.IsNegative)
                        {
                            discountTotal = discountTotal * -1;
                            additionalChargeTotal = additionalChargeTotal * -1;
                        }

                        // Example: 200.00 before discount, a 30.00 discount and 5.00 in charges
                        // give 175.00.
                        decimal? result = row.TotalPriceNetBeforeDiscount.Value - discountTotal +  additionalChargeTotal;
                        row.TotalPriceNetAfterDiscount.CalculatedValue = result;
                        row.TotalPriceNetAfterDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        
                        row.RowStatesChanged = true;
                        row.RowValuesChanged = true;

                    }
                }
            }
            return true;
        }
    }
}
