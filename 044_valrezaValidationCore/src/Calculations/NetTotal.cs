/*
 * Computes the document's net total from its line items, leaving out rows in the "Kulanz" category
 * and subtracting the calculated goodwill sum. It then checks the result against a comparison sum
 * built from the extracted Net1, Net2 and Net3 values. Agreement within Config.SumTolerance marks
 * NetTotal SafeByCalculation, which is the state that the LineItemNetTotals pre-check requires.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using System;
using System.Collections.Generic;

// ReSharper disable InconsistentNaming

namespace valreza.Validation.Core.Calculations
{
    public class NetTotal : ValidationCalculationBase
    {
        public NetTotal()
        {
            Name = nameof(NetTotal);
        }

        protected override void Calculate(ValidationInputContainer container)
        {
            List<decimal?> list = new List<decimal?>();

            foreach (var row in container.LineItems.Rows)
            {
                // Rows with a null category are counted like any other non-goodwill line.
                if (!row.TotalPriceNetAfterDiscount.IsEmpty)
                {
                    if (row.Category.Equals(ValidationInputField<string>.Empty) || !string.Equals(row.Category.Value, "Kulanz", StringComparison.OrdinalIgnoreCase))
                    {
                        list.Add(row.TotalPriceNetAfterDiscount.Value);
                    }
                }
            }

            decimal? sum = list.GetSum();
            if (sum == null)
                return;

            // GetValueOrDefault turns a missing goodwill sum into 0, so the line sum stands
            // unchanged; with lines totalling 500 and goodwill of 20, the calculated total is 480.
            decimal? calculatedTotal = sum - container.SumGoodwill.CalculatedValue.GetValueOrDefault();

            container.NetTotal.CalculatedValue = calculatedTotal;

            decimal? compareValue = GetCompareSum(container);

            // Without any comparison value, the calculated total is kept but its validated state
            // is not changed.
            if (compareValue == null)
                return;

            if (Math.Abs(compareValue.Value - calculatedTotal.Value) <= Config.SumTolerance)
            {
                container.NetTotal.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
            }
        }

        /// <summary>
        /// Prefers Net1, falls back to Net2, and adds Net3 only to whichever of them was found:
        /// Net1 empty, Net2 100 and Net3 50 give 150. If both Net1 and Net2 are empty, Net3 is
        /// ignored and the extracted NetTotal itself becomes the comparison value.
        /// </summary>
        private decimal? GetCompareSum(ValidationInputContainer container)
        {
            decimal? result = container.Net1.Value;

            if (result == null)
                result = container.Net2.Value;

            if (result != null && container.Net3.Value != null)
                result = result + container.Net3.Value;

            if (result == null)
                result = container.NetTotal.Value;

            return result;
        }
    }
}
