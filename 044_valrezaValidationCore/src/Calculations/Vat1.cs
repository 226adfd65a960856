using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;

namespace valreza.Validation.Core.Calculations
{
    /* Description: Calculation of vat 1, based on the cost parts. but only on base tax rates
     * - Insert Input Values to ValidationInputContainer before calling the Calculation (see methode 'input' in unit tests))
     * - Call the Calculation
     * - Sets the validated state and calculated value to the ValidationInputContainer
     */
    public class Vat1 : ValidationCalculationBase
    {
        /// <summary>
        /// Sums the VAT of rows whose rate equals the first base rate or its alternative, and
        /// checks the result against Vat1.
        /// </summary>
        public Vat1()
        {
            Name = "Vat1";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            int taxFactor = 1;
            int taxQuotient = 100;
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;
            foreach (var row in rows)
            {
                // A row is skipped only when both the net total and the rate are empty; a row
                // missing just one of them goes on to the comparison.
                if (row.TotalPriceNetAfterDiscount.IsEmpty && row.TaxRate.IsEmpty)
                {
                    continue;
                }

                // Estimate tax rate as factor
                decimal? quotient = row.TaxRate.Value > taxFactor
                    ? row.TaxRate.Value / taxQuotient
                    : row.TaxRate.Value;

                // A missing rate gives a null factor, and such rows are ignored.
                if (quotient != null)
                {
                    
                    if (quotient == Config.BaseTaxRate1AsFactor
                        || quotient == Config.BaseTaxRate1AlternativeAsFactor)
                    {
                        // The rate is passed as read, which may be a percentage or a factor, not
                        // as the normalised factor.
                        decimal? partSum = row.TotalPriceNetAfterDiscount.Value.GetLineItemVat(row.TaxRate.Value, Config.RoundRate, Config.RoundRateDecimals);
                        inputs.Add(partSum);
                    }
                }
            }

            var sum = inputs.GetSum();

            // Without a matching row, Vat1 is left unchanged.
            if (sum.HasValue)
            {
                container.Vat1.CalculatedValue = sum;

                if (container.Vat1.Value.HasValue &&
                    Math.Abs(container.Vat1.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.Vat1.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
