/*
 * Works out which of a set of candidate tax rates fits given net, VAT and gross amounts, and
 * derives gross or net amounts from a rate. In the detectors and the gross/net helpers, a rate
 * above 1 is read as a percentage and divided by 100 (19 becomes 0.19), while the chosen rate is
 * returned in the form it was supplied. Each pairwise detector computes an observed rate from two
 * amounts and keeps the candidate closest to it, within tolerances held in static fields shared by
 * all callers. TryCalcTaxRate runs every pair it can and accepts only a single agreed answer.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Tools
{
    public class TaxRateCalculator
    {
        /// <summary>
        /// Pairs a candidate rate with its distance from the observed rate, so that matches can be
        /// ordered by closeness.
        /// </summary>
        private struct TaxRateWithDifference
        {
            public decimal TaxRate { set; get; }
            public decimal Difference { set; get; }
        }
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaxRateCalculator));

        private static decimal _taxRateAmountDetectionTolerance;
        private static decimal _taxRatePercentDetectionTolerance;

        [Obsolete("use CalcTaxRateByNetAndGrossTotal")]
        public static decimal? CalcTaxRate(decimal? netTotal, decimal? grossTotal, IEnumerable<decimal?> taxRates)
        {
            return CalcTaxRateByNetAndGrossTotal(netTotal, grossTotal, taxRates);
        }

        public static decimal? CalcTaxRateByNetAndGrossTotal(decimal? netValue, decimal? grossValue, IEnumerable<decimal?> taxRates)
        {
            // Null candidates are dropped before delegating to the overload that takes plain
            // decimals.
            var taxRateSelectableFromConfig = taxRates.Where(x => x.HasValue).Select(x => x.Value);
            return CalcTaxRateByNetAndGrossTotal(netValue, grossValue, taxRateSelectableFromConfig);
        }
        public static decimal? CalcTaxRateByNetAndGrossTotal(decimal? netValue, decimal? grossValue, IEnumerable<decimal> taxRates)
        {
            if (!grossValue.HasValue)
            {
                return null;
            }
            if (!netValue.HasValue)
            {
                return null;
            }

            // A zero gross or net returns null, which also keeps the division below from dividing
            // by a zero net.
            if (grossValue.Value == 0 || netValue.Value == 0)
            {
                return null;
            }

            // Example: net 100 and gross 119 give a factor of 1.19 and an observed rate of 0.19.
            var factor = grossValue.Value / netValue.Value;
            var substractTheFactorFromOne = factor - 1.0M;
            var taxRatePercentDetectionTolerance = TaxRatePercentFactorDetectionTolerance;
            var taxRateAmountDetectionTolerance = TaxRateAmountDetectionTolerance;
            var taxRateAndDifference = new List<TaxRateWithDifference>();
            foreach (var thisTaxRate in taxRates)
            {
                decimal factorThisTaxRate;
                // Values up to and including 1 are taken as fractions, so 1 means 100% while 19
                // becomes 0.19.
                if (thisTaxRate > 1.0M)
                {
                    factorThisTaxRate = thisTaxRate / 100;
                }
                else
                {
                    factorThisTaxRate = thisTaxRate;
                }

                var sumOfNetAndTaxRate = decimal.One + factorThisTaxRate;
                var nettoOpfornetAndTaxRate = (netValue.Value) * sumOfNetAndTaxRate;
                var isGrossValueEqualToNettoOfNetPlusTaxRate = grossValue.Value.IsSimilar(nettoOpfornetAndTaxRate, taxRateAmountDetectionTolerance);
                var isSubstractedFactorSimilarWithTaxrate = substractTheFactorFromOne.IsSimilar(factorThisTaxRate, taxRatePercentDetectionTolerance);

                // A candidate must pass two tests. The gross recomputed from the net and the
                // candidate must be within the amount tolerance (default 0.10) of the real gross,
                // and the candidate factor must be within the factor tolerance (default 0.0094) of
                // the observed one. For candidates 7 and 19 with net 100 and gross 119, 7 gives
                // 107 and is dropped, while 19 gives 119 with difference 0 and is kept.
                if (isGrossValueEqualToNettoOfNetPlusTaxRate && isSubstractedFactorSimilarWithTaxrate)
                {
                    var difference = Math.Abs(substractTheFactorFromOne - factorThisTaxRate);
                    var item = new TaxRateWithDifference()
                    {
                        TaxRate = thisTaxRate,
                        Difference = difference,
                    };
                    taxRateAndDifference.Add(item);
                }
            }
            // The smallest difference wins, and OrderBy keeps input order among equal differences,
            // so the earlier candidate wins a tie. When no candidate matches, the result is null.
            return taxRateAndDifference.Count > 0 ? taxRateAndDifference.OrderBy(x => x.Difference).FirstOrDefault().TaxRate : (decimal?)null;
        }

        /// <summary>
        /// tolerance for comparing tax rate factors, defaults to 0.0094 if no positive value was set
        /// </summary>
        public static decimal TaxRatePercentFactorDetectionTolerance
        {
            get
            {
                // A stored value of zero or below is replaced by the default when read, so setting
                // a non-positive tolerance restores 0.0094.
                if (_taxRatePercentDetectionTolerance <= 0M)
                {
                    _taxRatePercentDetectionTolerance = 0.0094M;
                }
                return _taxRatePercentDetectionTolerance;
            }
            set
            {
                _taxRatePercentDetectionTolerance = value;
            }
        }

        public static decimal TaxRatePercentDetectionTolerance
        {
            get
            {
                // Example: the default 0.0094 becomes 0.94, the tolerance GetTaxRate uses when
                // comparing against the configured rates.
                var toleranceEffectiveAtTaxRate = TaxRatePercentFactorDetectionTolerance * 100;
                return toleranceEffectiveAtTaxRate;
            }
        }

        public static decimal TaxRateAmountDetectionTolerance
        {
            get
            {
                // Same lazy default as the factor tolerance: a non-positive value reads back as
                // 0.10.
                if (_taxRateAmountDetectionTolerance <= 0M)
                {
                    _taxRateAmountDetectionTolerance = 0.10M;
                }
                return _taxRateAmountDetectionTolerance;
            }
            set
            {
                _taxRateAmountDetectionTolerance = value;
            }
        }

        public static decimal? CalcTaxRateByNetAndVatTotal(decimal? netTotal, decimal? vatTotal, IEnumerable<decimal?> taxRates)
        {
            if (!netTotal.HasValue)
            {
                return null;
            }
            if (!vatTotal.HasValue)
            {
                return null;
            }

            // Zero VAT returns rate 0 directly, whether or not 0 is among the candidates.
            if (vatTotal.Value == 0)
            {
                return 0m;
            }

            // Example: net 100 and VAT 19 give 0.19, which SelectTaxRate matches to a candidate of
            // 19 or 0.19.
            var calculatedTaxRate = vatTotal.Value / netTotal.Value;
            return SelectTaxRate(taxRates, calculatedTaxRate);
        }

        /// <summary>
        /// Matches on the rate factor only, with no amount check. It skips null candidates and
        /// returns the closest candidate as supplied, or null when none is within tolerance.
        /// </summary>
        private static decimal? SelectTaxRate(IEnumerable<decimal?> taxRates, decimal calculatedTaxRate)
        {
            var taxRateAndDifference = new List<TaxRateWithDifference>();
            foreach (var thisTaxRate in taxRates)
            {
                if (!thisTaxRate.HasValue)
                {
                    continue;
                }

                decimal factorThisTaxRate;
                if (thisTaxRate > 1.0M)
                {
                    factorThisTaxRate = thisTaxRate.Value / 100;
                }
                else
                {
                    factorThisTaxRate = thisTaxRate.Value;
                }
                {
                    if (calculatedTaxRate.IsSimilar(factorThisTaxRate, TaxRatePercentFactorDetectionTolerance))
                    {
                        var difference = Math.Abs(calculatedTaxRate - factorThisTaxRate);
                        var item = new TaxRateWithDifference()
                        {
                            TaxRate = thisTaxRate.Value,
                            Difference = difference,
                        };
                        taxRateAndDifference.Add(item);
                    }
                }
            }
            return taxRateAndDifference.Count > 0 ? taxRateAndDifference.OrderBy(x => x.Difference).FirstOrDefault().TaxRate : (decimal?)null;
        }

        public static decimal? CalcTaxRateByVatAndGrossTotal(decimal? vatTotal, decimal? grossValue, IEnumerable<decimal?> taxRates)
        {
            if (!grossValue.HasValue)
            {
                return null;
            }
            if (!vatTotal.HasValue)
            {
                return null;
            }

            if (vatTotal.Value == 0)
            {
                return 0m;
            }

            // The net is derived as gross minus VAT, so VAT 19 and gross 119 give 19 / 100 = 0.19.
            var calculatedTaxRate = vatTotal.Value / (grossValue.Value - vatTotal.Value);
            return SelectTaxRate(taxRates, calculatedTaxRate);
        }

        #region Calc Gross and Net by TaxRate

        public static decimal? CalcGrossByNetAndTaxRate(decimal? net, decimal? taxRate)
        {
            if (!net.HasValue)
            {
                return null;
            }
            if (!taxRate.HasValue)
            {
                return null;
            }
            if (taxRate > 1)
            {
                taxRate = taxRate / 100;
            }
            // Example: net 100 and rate 19 give 100 + 100 × 0.19 = 119, rounded to two decimals.
            return MathExtensions.Round(net.Value + (net.Value * taxRate).Value, 2, RoundingMode.Mercantile);
        }
        public static decimal? CalcGrossByVatAndTaxRate(decimal? vat, decimal? taxRate)
        {
            if (!vat.HasValue)
            {
                return null;
            }
            if (!taxRate.HasValue)
            {
                return null;
            }
            if (taxRate > 1)
            {
                taxRate = taxRate / 100;
            }

            // The rate is already normalised here, so the second check inside
            // CalcNetByVatAndTaxRate leaves it alone. When that call returns null, as it does for
            // zero VAT, the lifted addition also yields null.
            var net = CalcNetByVatAndTaxRate(vat, taxRate);
            return net + vat;
        }

        public static decimal? CalcNetByVatAndTaxRate(decimal? vat, decimal? taxRate)
        {
            if (!vat.HasValue)
            {
                return null;
            }
            if (!taxRate.HasValue)
            {
                return null;
            }
            if (taxRate > 1)
            {
                taxRate = taxRate / 100;
            }
            if (vat == 0)
            {
                return null;
            }
            // Example: VAT 19 at rate 19 gives 19 / 0.19 = 100.
            return MathExtensions.Round(vat.Value / taxRate.Value, 2, RoundingMode.Mercantile);
        }

        #endregion

        public static decimal? TryCalcTaxRate(decimal? netTotal, decimal? vatTotal, decimal? grossTotal, IEnumerable<decimal?> taxRates)
        {
            if (netTotal.HasValue
              && vatTotal.HasValue
              && grossTotal.HasValue)
            {
                // When all three amounts are present they must add up within a fixed 0.10,
                // independent of TaxRateAmountDetectionTolerance; otherwise no rate is returned.
                var deltaAmount = Math.Abs(grossTotal.Value - (netTotal.Value + vatTotal.Value));
                if (deltaAmount > 0.10M)
                {
                    return null;
                }
                if (netTotal == grossTotal && netTotal == vatTotal)
                {
                    return 0;
                }
            }
            // Each available pair adds one result, possibly null. A pair whose amounts are in an
            // impossible order (net above gross, VAT above net, or VAT at or above a non-zero
            // gross) ends the method with null at once.
            var calculatedList = new List<decimal?>();

            if (netTotal.HasValue && grossTotal.HasValue)
            {
                if (netTotal > grossTotal)
                {
                    return null;
                }
                // Equal net and gross return 0 without consulting the candidates.
                if (netTotal == grossTotal)
                {
                    // Special: if no tax is present the netTotal should be the same as grossTotal and vat zero
                    return 0;
                }
                var calculated = CalcTaxRateByNetAndGrossTotal(netTotal, grossTotal, taxRates);
                calculatedList.Add(calculated);
            }

            if (netTotal.HasValue && vatTotal.HasValue)
            {
                if (vatTotal > netTotal)
                {
                    return null;
                }
                var calculated = CalcTaxRateByNetAndVatTotal(netTotal, vatTotal, taxRates);
                {
                    calculatedList.Add(calculated);
                }
            }

            if (vatTotal.HasValue && grossTotal.HasValue)
            {
                // Equal VAT and gross are allowed only when both are zero; that case reaches
                // CalcTaxRateByVatAndGrossTotal and gives 0.
                if (vatTotal > grossTotal || (vatTotal == grossTotal && vatTotal != 0))
                {
                    return null;
                }
                var calculated = CalcTaxRateByVatAndGrossTotal(vatTotal, grossTotal, taxRates);
                {
                    calculatedList.Add(calculated);
                }
            }

            // Distinct treats null as a value of its own, so pairs giving 19, 19 and null leave
            // two entries and the result is null. Only when every computed pair agrees is that
            // rate returned, as with net 100, VAT 19 and gross 119, which all give 19.
            calculatedList = calculatedList.Distinct().ToList();
            if (!calculatedList.Any())
            {
                return null;
            }

            if (calculatedList.Count == 1)
            {
                return calculatedList.Single();
            }
            return null;
        }


        /// <summary>
        /// Apart from the zero-net case, returns one of the two configured rates and never the
        /// computed one. The primary rate is preferred when both are within
        /// TaxRatePercentDetectionTolerance of the computed value. The result is null when neither
        /// matches, when netValue is missing, or when an exception is caught and logged.
        /// </summary>
        public static decimal? GetTaxRate(decimal? netValue, decimal? vatValue, decimal? grossTotalValue,
             decimal? taxRateFromConfig, decimal? taxRateAlternativeFromConfig)
        {
            decimal? result = null;

            if (netValue.HasValue)
            {
                try
                {
                    // A zero net gives 0 only when the gross is exactly zero; any other gross,
                    // including a missing one, leaves the result null.
                    if (netValue == 0)
                    {
                        if (grossTotalValue == 0)
                            result = 0.0m;
                    }
                    else
                    {
                        // The first non-null of the three calculations is used, tried in the order
                        // net/VAT, net/gross, VAT/gross.
                        var taxRateToMatch =
                            netValue.CalcTaxRateFromNetAndVat(vatValue)
                            ?? netValue.CalcTaxRateFromNetAndGross(grossTotalValue)
                            ?? vatValue.CalcTaxRateFromVatAndGross(grossTotalValue);

                        if (taxRateToMatch.HasValue)
                        {
                            if (taxRateToMatch.IsSimilar(taxRateFromConfig, TaxRatePercentDetectionTolerance))
                            {
                                result = taxRateFromConfig;
                            }
                            else
                            {
                                if (taxRateToMatch.IsSimilar(taxRateAlternativeFromConfig, TaxRatePercentDetectionTolerance))
                                {
                                    result = taxRateAlternativeFromConfig;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }

            return result;
        }
    }
}
