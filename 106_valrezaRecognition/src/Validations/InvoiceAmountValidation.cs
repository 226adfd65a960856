/*
 * Static arithmetic helpers that relate net, VAT and gross amounts through tax rates given in
 * percent. They sort the candidate amounts, test them against each rate in turn with IsSimilar and
 * a small tolerance, and return the first combination that fits. If no rate fits, they return
 * null.
 */
using System;
using valreza.AF.Common.Extensions;
using System.Linq;
using valreza.Recognition.InvoiceAmounts;
using valreza.Recognition.Validation;

namespace valreza.Recognition.Validations
{
    [Serializable]
    internal static class InvoiceAmountValidation
    {
        public static decimal? CalculateTaxRate(decimal netAmount, decimal vatAmount, decimal[] taxRates)
        {
            // A zero net amount returns null before dividing. Example: net 100, VAT 19 gives 19 /
            // (100 / 100) = 19, and the first listed rate that IsSimilar accepts within 0.01 is
            // returned.
            if (netAmount != 0.0M)
            {
                var taxrate = vatAmount / (netAmount / 100);
                if (taxRates != null && taxRates.Length > 0)
                {
                    foreach (var tax in taxRates)
                    {
                        if (tax.IsSimilar(taxrate, 0.01M))
                        {
                            return tax;
                        }
                    }
                }
            }
            return null;
        }

        public static bool VatNetValid(decimal netAmount, decimal vatAmount, decimal taxRate, decimal tolerance)
        {
            // Example: net 200 at rate 19 gives Math.Round(38.00, 2) = 38.00, which is then
            // compared with the VAT amount within the given tolerance.
            if (Math.Round(netAmount * taxRate / 100, 2).IsSimilar(vatAmount, tolerance))
            {
                return true;
            }
            return false;
        }

        public static NetAmountCombination CalculateNetVat(decimal[] input, decimal[] taxRates, decimal tolerance)
        {
            if (input == null) return null;
            if (input.Length < 2) return null;

            // Only the two smallest values are used, and the smallest is tested as the tax on the
            // second. Example: {119, 19, 100} at rate 19 sorts to 19, 100, and 100 × 19 / 100 =
            // 19, so the result is built from 100, 19 and 19.
            var sortedInput = (from c in input orderby c select c);
            var netAmount = sortedInput.ElementAt(0);
            var amount = sortedInput.ElementAt(1);

            foreach (var taxrate in taxRates)
            {
                if (Math.Round(amount * taxrate / 100, 2).IsSimilar(netAmount, tolerance))
                {
                    return new NetAmountCombination(amount, netAmount, taxrate);
                }
            }

            return null;
        }

        public static decimal? GetMissingValue(decimal value1, decimal value2, decimal[] taxRates, out AmountType type)
        {
            // BrutAmount is the type reported even when null is returned, so callers must check
            // the return value and not the type.
            type = AmountType.BrutAmount;
            if (taxRates == null) return null;
            var inputSorted = new decimal[]{Math.Min(value1, value2), Math.Max(value1, value2)};
            foreach (var taxrate in taxRates)
            {
                // First test: the difference is taken as VAT. Example: 100 and 119 at rate 19 give
                // a difference of 19, and 100 × 19 / 100 = 19, so VAT 19 is returned.
                var diff = Math.Round(inputSorted[1] - inputSorted[0],2);
                var taxCalculated = Math.Round(inputSorted[0]*taxrate/100,2);

                //Net = Gross - VAT
                if (diff.IsSimilar(taxCalculated, 0.01m))
                {
                    type = AmountType.VatAmount;
                    return diff;
                }

                // Second test: the smaller value is the tax on the larger, so their sum is the
                // gross. Example: 100 and 19 give 100 × 0.19 = 19, so 119 is returned. A zero rate
                // is excluded here.
                if ((taxrate != 0) && (inputSorted[1] * (taxrate / 100)).IsSimilar(inputSorted[0], 0.01m))
                {
                    type = AmountType.BrutAmount;
                    return Math.Round(inputSorted[1] + inputSorted[0], 2);
                }

                // Third test: the smaller value is the tax on the difference, so the difference is
                // the net. Example: 19 and 119 give (119 − 19) × 0.19 = 19, so net 100 is
                // returned.
                if (inputSorted[0].IsSimilar(((inputSorted[1] - inputSorted[0]) * taxrate / 100), 0.01m))
                {
                    type = AmountType.NetAmount;
                    return Math.Round(inputSorted[1] - inputSorted[0], 2);
                }
            }
            return null;
        }

        public static MissingInvoiceValues GetMissingAmount(decimal[] input, decimal[] taxRates)
        {
            if (input == null || taxRates == null) return null;
            if (input.Length < 2) return null;

            // Array.Sort reorders the caller's array in place; only the first two sorted values
            // are used afterwards.
            Array.Sort(input);
            foreach (var taxrate in taxRates)
            {

                decimal diff = Math.Round(input[1] - input[0], 2);
                decimal taxCalculated = Math.Round(input[0] * taxrate / 100, 2);

                //Net = Gross - VAT
                if (diff.IsSimilar(taxCalculated, 0.01m))
                {
                    return new MissingInvoiceValues { getVat = true, Vat = diff };
                }

                // This multiplies by rate/100, as GetMissingValue does.
                if ((taxrate != 0) && (input[1] * (taxrate / 100)).IsSimilar(input[0], 0.02m))
                {
                    return new MissingInvoiceValues { getBrut = true, Brut = Math.Round(input[1] + input[0], 2) };
                }

                // Same net test as in GetMissingValue, but with a tolerance of 0.02 instead of
                // 0.01, as in the gross test above it.
                if (input[0].IsSimilar(((input[1] - input[0]) * taxrate / 100), 0.02m))
                {
                    return new MissingInvoiceValues { getNet = true, Net = Math.Round(input[1] - input[0], 2) };
                }

            }
            return null;
        }

        public static InvoiceAmount CalculateAmounts(decimal[] input, decimal[] taxRates)
        {
            if (input == null) return null;
            if (input.Length < 3) return null;
            // An input made up only of zeros returns null.
            if (input.Where(c => c == 0.0M).Count() == input.Length) return null;

            var sortedInput = (from c in input orderby c select c);
            var netAmount = sortedInput.ElementAt(0);
            var amount = sortedInput.ElementAt(1);
            var grossAmount = sortedInput.ElementAt(2);

            foreach (var taxrate in taxRates)
            {
                // The second smallest times the rate must match the smallest, and the two together
                // must match the third, both within 0.02. Example: {119, 100, 19} at rate 19
                // passes both tests and yields 19, 100, 119 and 19, smallest first.
                if (Math.Round(amount * taxrate / 100, 2).IsSimilar(netAmount, 0.02M) &&
                    (netAmount + amount).IsSimilar(grossAmount, 0.02M))
                {
                    return new InvoiceAmount(netAmount, amount, grossAmount, taxrate);
                }
            }

            return null;
        }
    }
}
