/*
 * Spreads one document-level tax rate, derived from the invoice's net and gross totals, over line
 * items whose own rate is empty, or unsafe and not learned. TaxRateCalculator picks the rate
 * against Config.TaxRatesAsFactor. It is converted to a percentage before it is written with
 * SafeByCalculation and a matching default tax key. The step is limited to the recognition
 * environment.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemTaxRatesByNetTotalAndGrossTotal: ValidationBase
    {
        public LineItemTaxRatesByNetTotalAndGrossTotal()
        {
            this.Name = "LineItemTaxRatesByNetTotalAndGross";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty || container.Gross.IsEmpty)
                return false;

            return true;
        }

        public override ValidationEnvironment ValidationEnvironment => ValidationEnvironment.Recognition;

        protected override bool Validate(ValidationInputContainer container)
        {

            // If no configured rate fits the totals, the result is null and no row is changed.
            var calculatedTaxRateByNetGross = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(container.NetTotal.Value, container.GrossTotal.Value, Config.TaxRatesAsFactor);

            if (calculatedTaxRateByNetGross.HasValue)
            {
                //in Prozent wandeln
                if (calculatedTaxRateByNetGross > 0 && calculatedTaxRateByNetGross < 1.0m)
                    calculatedTaxRateByNetGross = calculatedTaxRateByNetGross * 100.0m;


                foreach (var validationResultRow in container.LineItems.Rows)
                {
                    // An empty rate, or one that is neither safe nor learned, is replaced; safe
                    // and learned rates keep their value. With totals giving 19, every replaced
                    // row gets 19, even on invoices that mix several rates.
                    if (validationResultRow.TaxRate.IsEmpty || (validationResultRow.TaxRate.IsSafe == false && validationResultRow.TaxRate.RecognitionSource.IsLearning() == false))
                    {
                        validationResultRow.TaxRate.Value = calculatedTaxRateByNetGross;
                        validationResultRow.TaxRate.CalculatedValue = calculatedTaxRateByNetGross;
                        validationResultRow.TaxRate.Validity = ValidityContainer.SafeByCalculation;
                        validationResultRow.RowValuesChanged = true;
                        validationResultRow.RowStatesChanged = true;
                        // The key is looked up from the same converted rate after the value has
                        // been written.
                        IValueRow valueRow = Config.GetDefaultTaxRateKeyForTaxRate(calculatedTaxRateByNetGross);
                        this.SetDefaultTaxRateKey(validationResultRow, validationResultRow.TaxRateKey, valueRow);
                    }
                }
            }

            return true;
        }

    }
}
