/*
 * Fills in a missing net unit price after discounts for each row of every line-item table that has
 * a net unit price before discount. Discount and charge row totals become per-unit amounts by
 * dividing by the quantity, where a missing or zero quantity counts as 1. They are then subtracted
 * from or added to the unit price. The result is stored as a calculated value marked
 * SafeByCalculation and the row is flagged changed. When the rate-based amount agrees with the
 * row's discount amounts, the discount fields are confirmed too.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LineItemValuesCalcUnitNetAfterDiscounts : ValidationBase
    {
        public LineItemValuesCalcUnitNetAfterDiscounts()
            : base()
        {
            this.Name = "LineItemValuesCalcUnitNetAfterDiscounts";
         
        }

        
        protected override bool Validate(ValidationInputContainer container)
        {
            int quantityCalculationIgnoreQuantity = 1;

            foreach (var table in container.LineItemTables)
            {
                foreach (var row in table.Rows)
                {
                    if (!row.SinglePriceNetBeforeDiscount.ValueIsEmpty && row.SinglePriceNetAfterDiscount.ValueIsEmpty)
                    {
                        
                        // A missing rate counts as zero, and the sign is dropped.
                        decimal? discountRate = row.DiscountRate.Value.HasValue ? Math.Abs(row.DiscountRate.Value.Value) : decimal.Zero;

                        // Rates above 1 are percentages: 20 becomes 0.20.
                        if (discountRate > (decimal)quantityCalculationIgnoreQuantity)
                        {
                            discountRate = discountRate / 100.0m;
                        }
 
                        // This is the per-unit discount implied by the rate: 0.20 on a unit price
                        // of 10.00 gives 2.00.
                        decimal? singlePriceAfterDiscounts = discountRate * row.SinglePriceNetBeforeDiscount.Value;
                        decimal discountTotal = row.GetDiscountTotal();
                        if (discountTotal > 0.0m)
                        {
                            
                            // The per-unit rate amount is compared with the row's total discount
                            // amounts within 0.01. A match confirms the rate and all four discount
                            // fields.
                            if (singlePriceAfterDiscounts.HasValue && singlePriceAfterDiscounts.Value.IsSimilar(discountTotal, 0.01m))                           
                            {
                                row.DiscountRate.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount1.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount2.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount3.Validity = ValidityContainer.SafeByCalculation;
                                row.Discount4.Validity = ValidityContainer.SafeByCalculation;                                
                            }
                            
                        }
                        else if (singlePriceAfterDiscounts.HasValue)
                        {
                            // With no discount amounts on the row, the rate-based per-unit amount
                            // is used, scaled to a row total so that it is spread per unit below.
                            decimal rowQuantity = row.Quantity.Value.HasValue && row.Quantity.Value.Value != 0 ? row.Quantity.Value.Value : quantityCalculationIgnoreQuantity;
                            discountTotal = singlePriceAfterDiscounts.Value * rowQuantity;
                        }

                        decimal additionalChargeTotal = row.GetAdditionalChargeTotal();

                        // Negative rows apply the discount and charges with their signs flipped.
                        if (row.IsNegative)
                        {
                            discountTotal = discountTotal * -1;
                            additionalChargeTotal = additionalChargeTotal * -1;
                        }

                        decimal? quantity = row.Quantity.Value;

                        // A missing or zero quantity becomes 1, so the divisions below cannot
                        // divide by zero.
                        if (quantity == null || quantity.Value == 0)
                         quantity = (decimal)quantityCalculationIgnoreQuantity;
                                                
                        decimal? discountTotalSinglePrice = discountTotal / quantity;
                        decimal? additionalChargeTotalSinglePrice = additionalChargeTotal / quantity;                       
                        // Example: unit price 10.00, quantity 4, discount total 8.00 and charges
                        // 2.00 give 10.00 − 2.00 + 0.50 = 8.50.
                        decimal? result = row.SinglePriceNetBeforeDiscount.Value - discountTotalSinglePrice + additionalChargeTotalSinglePrice;
                        
                        // The result goes into CalculatedValue; Value is not assigned here.
                        row.SinglePriceNetAfterDiscount.CalculatedValue = result;
                        row.SinglePriceNetAfterDiscount.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                        row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        
                        row.RowStatesChanged = true;
                        row.RowValuesChanged = true;

                    }
                }
            }
            return true;
        }
    }
}
