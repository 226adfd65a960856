/*
 * Derives a tax rate for each line item that has none from its net and gross amounts after
 * discount. The rate is stored as a calculated, safe value together with the matching default tax
 * key. TaxRateCalculator picks the rate against Config.TaxRatesAsFactor, and the result is turned
 * into a percentage before it is used. PreValidationCheck never blocks this step.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRatesByNetRowTotalAndGrossRowTotal : ValidationBase
    {
        public LineItemTaxRatesByNetRowTotalAndGrossRowTotal()
        {
            this.Name = "LineItemTaxRatesByNetAndGrossTotal";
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
                // A row that already has a rate, or lacks either amount, is left as it is.
                if (row.TaxRate.IsEmpty && row.TotalPriceGrossAfterDiscount.IsEmpty == false && row.TotalPriceNetAfterDiscount.IsEmpty == false)
                {
                    var calculated = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(row.TotalPriceNetAfterDiscount.Value, row.TotalPriceGrossAfterDiscount.Value, 
                        Config.TaxRatesAsFactor);
                  
                    // A null result means no configured rate fits, and the row stays unchanged. A
                    // factor between 0 and 1 is converted; for example, 0.19 becomes 19.
                    if (calculated.HasValue)
                    {
                        //in Prozent wandeln
                        if (calculated > 0 && calculated < 1.0m)
                            calculated = calculated * 100.0m;

                        // The key is looked up from the converted percentage before TaxRate itself
                        // is overwritten with it.
                        IValueRow valueRow = Config.GetDefaultTaxRateKeyForTaxRate(calculated);
                        this.SetDefaultTaxRateKey(row, row.TaxRateKey, valueRow);

                        row.TaxRate.Value = calculated;
                        row.TaxRate.CalculatedValue = calculated;
                        row.TaxRate.Validity = ValidityContainer.SafeByCalculation;
                         
                        row.RowValuesChanged = true;
                        row.RowStatesChanged = true;
                    }

 

                }
            }
         
            return true;

        }

    }
}
