/*
 * Sums the VAT of line items whose normalized tax rate equals Config.BaseTaxRate2AsFactor and
 * checks that total against the recognized Vat2 value. It writes CalculatedValue and, when the
 * difference is within Config.SumTolerance, the SafeByCalculation state.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;

namespace valreza.Validation.Core.Calculations
{
    public class Vat7 : ValidationCalculationBase
    {
        public Vat7()
        {
            Name = "Vat7";
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            int taxFactor = 1;
            int taxQuotient = 100;
            var inputs = new List<decimal?>();
            var rows = container.LineItems.Rows;
            foreach (var row in rows)
            {
                // Rows missing either the net total or the tax rate are skipped.
                if (row.TotalPriceNetAfterDiscount.IsEmpty || row.TaxRate.IsEmpty)
                {
                    continue;
                }

                // A rate above 1 is taken as a percentage: 7 becomes 0.07, while 0.07 is kept as
                // is, so both forms compare against the configured factor.
                decimal? quotient = row.TaxRate.Value > taxFactor
                    ? row.TaxRate.Value / taxQuotient
                    : row.TaxRate.Value;

                //hier auf 7% aufsplitten
                if (quotient == Config.BaseTaxRate2AsFactor)
                {
                    // GetLineItemVat receives the row's tax rate as read, not the normalized
                    // quotient.
                    decimal? partSum = row.TotalPriceNetAfterDiscount.Value.GetLineItemVat(row.TaxRate.Value, Config.RoundRate, Config.RoundRateDecimals);
                    inputs.Add(partSum);
                }
            }

            var sum = inputs.GetSum();

            if (sum.HasValue)
            {
                container.Vat2.CalculatedValue = sum;

                if (container.Vat2.Value.HasValue &&
                    Math.Abs(container.Vat2.Value.Value - sum.Value) <= Config.SumTolerance)
                {
                    container.Vat2.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
                }
            }
        }
    }
}
