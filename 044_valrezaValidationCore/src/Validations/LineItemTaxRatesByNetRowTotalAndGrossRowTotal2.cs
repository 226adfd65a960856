/*
 * Confirms recognized line-item tax rates and amounts by recomputing the rate from each row's net
 * and gross after discount. When the recomputed rate, as a percentage, equals the recognized one,
 * the rate is marked safe. If the gross rebuilt from net and that rate is also within
 * Config.ProductTolerance of the recognized gross, both amounts are marked safe too. Rows whose
 * rates differ keep their state, and no row value is overwritten, only validity and change flags.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRatesByNetRowTotalAndGrossRowTotal2 : ValidationBase
    {
        public LineItemTaxRatesByNetRowTotalAndGrossRowTotal2()
        {
            this.Name = "LineItemTaxRatesByNetAndGrossTotal2";
        }

        [PreConditionDescription("TODO")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            return true;
        }
        [ValidationDescription("TODO")]
        [CellExampleDescription("TODO")]
        [CellExampleHeadlineDescription("TODO")]
        protected override bool Validate(ValidationInputContainer container)
        {

            foreach (var row in container.LineItems.Rows)
            {
                // Only rows that have a rate and both amounts are checked.
                if (row.TaxRate.IsEmpty == false && row.TotalPriceGrossAfterDiscount.IsEmpty == false && row.TotalPriceNetAfterDiscount.IsEmpty == false)
                {
                    var calculated = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(row.TotalPriceNetAfterDiscount.Value, row.TotalPriceGrossAfterDiscount.Value,
                        Config.TaxRatesAsFactor);
                      
                    if (calculated.HasValue)
                    {
                        //in Prozent wandeln
                        if (calculated > 0 && calculated < 1.0m)
                            calculated = calculated * 100.0m;
                        
                        // The comparison is exact after conversion, so the recognized rate must
                        // also be a percentage: 19 matches 19.00, but 0.19 does not match 19.
                        if (row.TaxRate.Value == calculated)
                        {
                            row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
                           var calcGross = TaxRateCalculator.CalcGrossByNetAndTaxRate(row.TotalPriceNetAfterDiscount.Value, calculated);
                            // If this check fails, the rate stays marked safe but the two amounts
                            // keep their earlier validity.
                            if (calcGross.IsSimilar(row.TotalPriceGrossAfterDiscount.Value, Config.ProductTolerance))
                            {
                                row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                                row.TotalPriceGrossAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            }

                         

                            // The change flags are raised whenever the rate matched, even when the
                            // amounts did not.
                            row.RowValuesChanged = true;
                            row.RowStatesChanged = true;
                        }


                    }

                }
            }
         
            return true;

        }

    }
}
