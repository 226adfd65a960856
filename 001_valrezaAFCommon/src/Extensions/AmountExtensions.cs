/*
 * Static decimal? helpers for net, VAT, gross and tax-rate arithmetic, plus checks that a claimed
 * total equals a product or sum within a tolerance. The Calc methods take rates in percent (19 for
 * 19%) and return null when an input is missing; some route through one another, e.g.
 * net-and-gross goes via vat-and-gross to net-and-vat. The validation side builds upward:
 * IsInTolerance compares two numbers, IsSum and IsProduct compute a value with GetSum or
 * CalculateProduct and compare it, and the HasVatRatio overloads assemble lists of net, VAT and
 * extra amounts and hand them to IsSum. GetLineItemVat and the HasVatRatio overloads accept a rate
 * either as a fraction or in percent, dividing anything above 1 by 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.AF.Common.Extensions
{
    /// <summary>    
    /// Class AmountExtensions.    
    /// </summary>
    public static class AmountExtensions
    {
        /// <summary>
        /// Calculates the tax rate (%) from vat and net.
        /// </summary>
        /// <param name="net">The net value.</param>
        /// <param name="vat">The vat.</param>
        /// <returns>The tax rate.</returns>
        public static decimal? CalcTaxRateFromNetAndVat(this decimal? net, decimal? vat)
        {
            // Both inputs are required; the rate is VAT as a percentage of net, e.g. net 100 and
            // vat 19 give 19 / 100 × 100 = 19.
            if (vat.HasValue && net.HasValue)
            {
                return (vat.Value / net.Value) * 100;
            }
            return null;
        }

        /// <summary>
        /// Calculates the tax rate (%) from gross and net.
        /// </summary>
        /// <param name="net">The net value.</param>
        /// <param name="gross">The gross value.</param>
        /// <returns>The tax rate.</returns>
        public static decimal? CalcTaxRateFromNetAndGross(this decimal? net, decimal? gross)
        {
            if (gross.HasValue && net.HasValue)
            {
                // VAT is derived as gross minus net and passed on with gross, which subtracts it
                // again to get net back; gross 119 and net 100 give vat 19 and a rate of 19.
                return (gross - net).CalcTaxRateFromVatAndGross(gross);
            }
            return null;
        }

        /// <summary>
        /// Calculates the tax rate (%) from gross and vat.
        /// </summary>
        /// <param name="vat">The vat value.</param>
        /// <param name="gross">The gross value.</param>
        /// <returns>The tax rate.</returns>
        public static decimal? CalcTaxRateFromVatAndGross(this decimal? vat, decimal? gross)
        {
            if (vat.HasValue && gross.HasValue)
            {
                // A zero VAT short-circuits to a rate of 0 without dividing, so gross equal to net
                // yields 0 even when both are 0.
                if (vat == 0)
                {
                    return 0;
                }
                return ((gross - vat)  // Net
                    .CalcTaxRateFromNetAndVat(vat)); // Calculate
            }
            return null;
        }

        /// <summary>
        /// Calculates the net from gross.
        /// </summary>        
        /// <param name="gross">The gross.</param>
        /// <param name="taxRate">The tax rate.</param>
        /// <returns>System.Nullable&lt;System.Decimal&gt;.</returns>
        public static decimal? CalcNetFromGross(this decimal? gross, decimal? taxRate)
        {
            var norm = (decimal)100;
            if (gross.HasValue && taxRate.HasValue)
            {
                // Dividing by (100 + rate) / 100 removes the tax markup: gross 119 at rate 19
                // gives 119 / 1.19 = 100.
                return gross / ((norm + taxRate) / norm);
            }
            // Error
            return null;
        }

        /// <summary>
        /// Calculates the vat from gross.
        /// </summary>
        /// <param name="gross">The gross.</param>
        /// <param name="taxRate">The tax rate.</param>
        /// <returns>System.Nullable&lt;System.Decimal&gt;.</returns>
        public static decimal? CalcVatFromGross(this decimal? gross, decimal? taxRate)
        {
            var norm = (decimal)100;
            if (gross.HasValue && taxRate.HasValue)
            {
                // Net is computed as in CalcNetFromGross and the VAT is the remainder: 119 at rate
                // 19 gives 119 − 100 = 19.
                var net = gross / ((norm + taxRate) / norm);
                return gross - net;
            }
            // Error
            return null;
        }

        /// <summary>
        /// Calculates the vat from net.
        /// </summary>
        /// <param name="net">The net value.</param>
        /// <param name="taxRate">The tax rate.</param>
        /// <returns>The vat.</returns>
        public static decimal? CalcVatFromNet(this decimal? net, decimal? taxRate)
        {
            var norm = (decimal)100;
            if (net.HasValue && taxRate.HasValue)
            {
                // Gross is net scaled by 1 + rate / 100, so net 100 at rate 19 gives 119 and a VAT
                // of 19.
                var gross = net * ((norm + taxRate) / norm);
                return gross - net;
            }
            // Error
            return null;
        }

        /// <summary>
        /// Calculates the gross from net.
        /// </summary>
        /// <param name="net">The net value.</param>
        /// <param name="taxRate">The tax rate.</param>
        /// <returns>The gross value.</returns>
        public static decimal? CalcGrossFromNet(this decimal? net, decimal? taxRate)
        {
            var norm = (decimal)100;
            if (net.HasValue && taxRate.HasValue)
            {
                // Net 100 at rate 7 gives 100 × 1.07 = 107.
                return net * ((norm + taxRate) / norm);
            }
            // Error
            return null;
        }

        /// <summary>
        /// Calculates the net from vat.
        /// </summary>
        /// <param name="vat">The vat value.</param>
        /// <param name="taxRate">The tax rate.</param>
        /// <returns>The net value.</returns>
        public static decimal? CalcNetFromVat(this decimal? vat, decimal? taxRate)
        {
            //100
            var norm = (decimal)100;
            if (vat.HasValue && taxRate.HasValue)
            {
                // With a zero rate any net yields zero VAT, so net cannot be recovered and null is
                // returned instead of dividing by zero.
                if (taxRate == 0)
                {
                    return null;
                }
                // VAT 19 at rate 19 gives 19 / 19 × 100 = 100.
                return (vat / taxRate) * norm;
            }
            // Error
            return null;
        }

        /// <summary>
        /// Calculates the gross from vat.
        /// </summary>
        /// <param name="vat">The vat.</param>
        /// <param name="taxRate">The tax rate.</param>
        /// <returns>The gross value.</returns>
        public static decimal? CalcGrossFromVat(this decimal? vat, decimal? taxRate)
        {
            var norm = (decimal)100;
            if (vat.HasValue && taxRate.HasValue)
            {
                if (taxRate == 0)
                {
                    return null;
                }
                var net = (vat / taxRate) * norm;
                // Net is recovered as in CalcNetFromVat and the VAT added back: vat 19 at rate 19
                // gives 100 + 19 = 119.
                return net + vat;
            }
            // Error
            return null;
        }

        /// <summary>
        /// The sequence is enumerated once, used directly when it is already an array. An empty
        /// sequence gives null, while a non-empty one sums only its non-null entries, so {null,
        /// null} gives 0 and {5, null, 2} gives 7; IsSum relies on the null to reject an empty
        /// list.
        /// </summary>
        public static decimal? GetSum(this IEnumerable<decimal?> values)
        {
            var decimals = values as decimal?[] ?? values.ToArray();
            return !decimals.Any() 
                ? (decimal?)null 
                : decimals.Where(c => c.HasValue).Sum();
        }

        /// <summary>
        /// The discount is list price times count minus the charged total: 10 × 3 − 27 = 3. A zero
        /// count returns null, and a total above the list price gives a negative result.
        /// </summary>
        public static decimal? GetDiscount(this decimal? total, decimal? singlePrice, decimal? count, bool round, int decimals, RoundingMode mode)
        {
            if (!total.HasValue || !singlePrice.HasValue || !count.HasValue || count == 0)
            {
                return null;
            }

            return (singlePrice * count) 
                   - total;

        }

        /// <summary>
        /// The rate is 1 minus total over list price, in percent: total 27 against 10 × 3 gives 1 −
        /// 0.9 = 0.1, returned as 10. A zero list price returns null before the division.
        /// </summary>
        public static decimal? GetDiscountRate(this decimal? total, decimal? singlePrice, decimal? count, bool round, int decimals, RoundingMode mode = RoundingMode.Normal)
        {
            var norm = 1;
            var factor = 100;
            if (!total.HasValue || !singlePrice.HasValue || !count.HasValue)
            {
                return null;
            }

            var orig = singlePrice * count;
            if (orig == 0)
            {
                return null;
            }
            var reduction = (norm - (total / orig));
            if (round)
            {
                // Rounding happens on the fraction before the scaling by 100, unlike the
                // two-amount overload, which rounds the percentage.
                reduction = reduction.Round(decimals, mode);
            }
            return reduction * factor;
        }

        /// <summary>
        /// The list price is reconstructed as total plus discount, so total 90 with discount 10
        /// gives 10 / 100 × 100 = 10.
        /// </summary>
        public static decimal? GetDiscountRate(this decimal? total, decimal? discount, bool round, int decimals, RoundingMode mode = RoundingMode.Normal)
        {
            var norm = 100;
            if (!total.HasValue || !discount.HasValue)
            {
                return null;
            }
            var ratio = discount / (discount + total);
            var discountRate = ratio * norm;
            if (round)
            {
                discountRate = discountRate.Round(decimals, mode);
            }

            return discountRate;
        }

        /// <summary>
        /// The product rounded, with forceRounding, to roundDecimals in the normal mode.
        /// </summary>
        public static decimal? CalculateProduct(this IEnumerable<decimal?> coefficients, bool forceRounding, int roundDecimals)
        {
            return coefficients.CalculateProduct(forceRounding, roundDecimals, RoundingMode.Normal);
        }

        /// <summary>
        /// Null coefficients are dropped first, and any zero among the rest returns 0 at once.
        /// </summary>
        public static decimal? CalculateProduct(this IEnumerable<decimal?> coefficients, bool round, int decimals, RoundingMode mode)
        {
            var values = coefficients.Where(v => v.HasValue).ToArray();
            if (values.Any(x => x == 0))
            {
                return 0;
            }

            // The seed 0 stands for no value yet: the first coefficient replaces it and later ones
            // multiply, so {2, null, 3.5} gives 2, then 7. With no non-null coefficients the seed
            // itself, 0, is returned.
            var product = values
                .Aggregate((decimal?)0, (current, coeff) => current == 0
                    ? coeff 
                    : (coeff * current));
            if (round)
            {
                product = product.Round(decimals, RoundingMode.Normal);
            }
            return product;
        }

        /// <summary>
        /// Recomputes the product with the given rounding settings and accepts the value when it
        /// lies within tolerance; a missing product or coefficient list gives false. Because an
        /// empty list computes to 0, a product of 0 matches it.
        /// </summary>
        public static bool IsProduct(this decimal? product, IEnumerable<decimal?> coefficients, bool round, int decimals, RoundingMode mode, decimal tolerance)
        {
            if (!product.HasValue || coefficients == null)
            {
                return false;
            }
            var productCalculated = coefficients.CalculateProduct(round, decimals, mode);
            if (!productCalculated.HasValue)
            {
                return false;
            }

            return IsInTolerance(product.Value, productCalculated.Value, tolerance);
        }

        /// <summary>
        /// As above with the product rounded in the normal mode.
        /// </summary>
        public static bool IsProduct(this decimal? product, IEnumerable<decimal?> coefficients, bool round, int decimals, decimal tolerance)
        {
            return product.IsProduct(coefficients, round, decimals, RoundingMode.Normal, tolerance);
        }

        /// <summary>
        /// Entry point for a non-nullable value, converted to decimal? and checked with normal
        /// rounding.
        /// </summary>
        public static bool IsProduct(this decimal product, IEnumerable<decimal?> coefficients, bool round, int decimals, decimal tolerance)
        {
            return ((decimal?)product).IsProduct(coefficients, round, decimals, RoundingMode.Normal, tolerance);
        }

        /// <summary>
        /// False when the sum, the list or the computed sum is missing; the last happens for an
        /// empty list, since GetSum returns null only then. Null summands are ignored.
        /// </summary>
        public static bool IsSum(this decimal? sum, IEnumerable<decimal?> summands, decimal tolerance)
        {
            if (!sum.HasValue || summands == null)
            {
                return false;
            }

            var sumCalculated = summands.GetSum();
            if (!sumCalculated.HasValue)
            {
                return false;
            }

            return IsInTolerance(sum.Value, sumCalculated.Value, tolerance);
        }

        /// <summary>
        /// The bound is inclusive and symmetric: 10 and 10.005 are within 0.01, while 10 and 10.02
        /// are not; a negative tolerance never matches.
        /// </summary>
        public static bool IsInTolerance(this decimal valueA, decimal valueB, decimal tolerance)
        {
            return Math.Abs(valueB - valueA) <= tolerance;
        }

        public static decimal? GetLineItemVat(this decimal? totalPrice, decimal? taxRate, bool round, int decimals, RoundingMode mode = RoundingMode.Normal)
        {
            var norm = 1;
            var factor = 100;
            if (!totalPrice.HasValue || !taxRate.HasValue)
            {
                return null;
            }

            // A rate above 1 is read as percent and divided by 100, otherwise used as a fraction,
            // so 19 and 0.19 both give 0.19 and 1 means 100%; a total of 200 then yields VAT 38.
            var dR = taxRate > norm
                ? taxRate / factor 
                : taxRate;
            var lineItem = totalPrice * dR;

            if (round)
            {
                lineItem = lineItem.Round(decimals, RoundingMode.Normal);
            }

            return lineItem;
        }

        public static bool HasVatRatio(
            this decimal? gross,
            decimal? net,
            decimal? taxRateFactor,
            bool round,
            int decimals,
            RoundingMode mode,
            decimal tolerance)
        {
            if (!gross.HasValue || !net.HasValue || !taxRateFactor.HasValue)
            {
                return false;
            }

            // The single rate/net pair becomes a one-entry dictionary for the multi-rate overload;
            // the null checks above keep a null key out of the dictionary.
            var dic = new Dictionary<decimal?, decimal?>{{ taxRateFactor, net }};
            return (gross.HasVatRatio(dic, round, decimals, mode, tolerance));
        }

        /// <summary>
        /// Each entry maps a tax rate (key) to the net amount taxed at it; the gross is expected to
        /// equal the sum of net × (1 + rate) across entries.
        /// </summary>
        public static bool HasVatRatio(
            this decimal? gross,
            Dictionary<decimal?, decimal?> netAmountsByTaxRateFactor,
            bool round,
            int decimals,
            RoundingMode mode,
            decimal tolerance)
        {
            var norm = 1;
            var factor = 100;

            if (!gross.HasValue || netAmountsByTaxRateFactor == null || netAmountsByTaxRateFactor.Count == 0)
            {
                return false;
            }

            var sums = new List<decimal?>();
            foreach (var netAmountByRate in netAmountsByTaxRateFactor)
            {
                // Entries with a missing rate or net are skipped; if all are, the list stays empty
                // and IsSum returns false.
                if (netAmountByRate.Key.HasValue && netAmountByRate.Value.HasValue)
                {
                    // The rate is normalised as in GetLineItemVat, then turned into a gross
                    // multiplier: 19 becomes 1.19, so net 100 contributes 119 and {19: 100, 7: 50}
                    // expects a gross of 172.5.
                    var taxRateFactor = netAmountByRate.Key > norm 
                        ? netAmountByRate.Key / factor 
                        : netAmountByRate.Key;
                    var onePlusTaxRateFactor = norm + taxRateFactor;
                    var product = new List<decimal?> { onePlusTaxRateFactor, netAmountByRate.Value }.CalculateProduct(round, decimals, mode);
                    sums.Add(product);
                }
            }

            return (gross.IsSum(sums, tolerance));

        }

        public static bool HasVatRatio(
            this decimal? gross,
            decimal? net,
            decimal? taxRateFactor,
            decimal? additionalAmount,
            bool round,
            int decimals,
            RoundingMode mode,
            decimal tolerance)
        {
            // The single extra amount is wrapped in a list; a null one becomes a null entry that
            // GetSum ignores.
            var additionals = new List<decimal?>{additionalAmount};
            return gross.HasVatRatio(net, taxRateFactor, additionals, round, decimals, mode, tolerance);
        }

        /// <summary>
        /// Expects gross = net + net × rate + the additional amounts, e.g. net 100 at rate 19 with
        /// an extra 5 expects 124.
        /// </summary>
        public static bool HasVatRatio(
            this decimal? gross,
            decimal? net,
            decimal? taxRateFactor,
            IEnumerable<decimal?> additionalAmounts,
            bool round,
            int decimals,
            RoundingMode mode,
            decimal tolerance)
        {
            var norm = 1;
            var factor = 100;
            if (!gross.HasValue || !net.HasValue || !taxRateFactor.HasValue || additionalAmounts == null)
            {
                return false;
            }

            var rate = taxRateFactor.Value > norm
                ? taxRateFactor.Value / factor
                : taxRateFactor.Value;
            var product = new List<decimal?> {rate, net}.CalculateProduct(round, decimals, mode);
            if (!product.HasValue)
            {
                return false;
            }
            var sums = new List<decimal?>{product, net};
            sums.AddRange(additionalAmounts);

            return (gross.IsSum(sums, tolerance));
        }

        /// <summary>
        /// Unlike the other dictionary overload, keys are the net amounts and values the rates. For
        /// each entry the VAT (amount × normalised rate) and the amount itself are summed, followed
        /// by the additional amounts: {100: 19, 50: 7} with no extras expects 19 + 100 + 3.5 + 50 =
        /// 172.5.
        /// </summary>
        public static bool HasVatRatio(
            this decimal? gross,
            Dictionary<decimal?, decimal?> amountsAndRatios,
            IEnumerable<decimal?> additionAmounts,
            bool round,
            int decimals,
            RoundingMode mode,
            decimal tolerance)
        {
            var norm = 1;
            var factor = 100;

            if (!gross.HasValue)
            {
                return false;
            }
            // A missing gross and an empty dictionary both return false before any sum is built.
            if (amountsAndRatios.Count == 0)
            {
                return false;
            }

            var ratios = new List<decimal?>();
            foreach (var netAmountByRate in amountsAndRatios)
            {
                var facts = new List<decimal?>
                {
                    netAmountByRate.Key,
                    netAmountByRate.Value > norm 
                        ? netAmountByRate.Value / factor 
                        : netAmountByRate.Value
                }.CalculateProduct(round, decimals, mode);
                ratios.Add(facts);
                ratios.Add(netAmountByRate.Key);
            }
            ratios.AddRange(additionAmounts);
            return (gross.IsSum(ratios, tolerance));

        }

    }
}
