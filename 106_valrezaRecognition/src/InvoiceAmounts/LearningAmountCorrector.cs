/*
 * Repairs three OCR-read amounts (brut, net and vat) by recomputing two of them from the third
 * with each nonzero tax rate. A result is kept only when the recomputed strings resemble the read
 * ones closely enough. Correct tries brut first, then net, then vat as the base. In each stage,
 * for each rate, CompareFuzzy scores the two derived amounts against their read text, and a total
 * above 4 wins. On a win all three ref strings are overwritten with invariant "n" formatted
 * values, taxRate gets the rate and true is returned.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace valreza.Recognition.InvoiceAmounts
{
    public static class LearningAmountCorrector
    {
        #region [ Private Methods ]

        /// <summary>
        /// Scores similarity from 0 to 5. Equal strings get 5. A word distance under 2 gets 3, as
        /// do digit-only forms longer than three characters that are near or share a start or end.
        /// Shorter shared starts or ends, or equal first or last two digits, get 2. Null, empty or
        /// one-character input gets 0. Against Correct's threshold above 4, an exact match alone
        /// wins, 3 plus 2 wins, and two scores of 2 do not.
        /// </summary>
        static int CompareFuzzy(string amount1, string amount2)
        {
            if(string.IsNullOrEmpty(amount1) || string.IsNullOrEmpty(amount2))
            {
                return 0;
            }
            else if(amount1.Length < 2 || amount2.Length < 2)
            {
                return 0;
            }
            else if(amount1 == amount2)
            {
                return 5;
            }
            else if(StaticVariables.FuzzySearch.GetWordDistance(amount1.ToString(), amount2.ToString()) < 2)
            {
                return 3;
            }
            else
            {
                // Commas and points are stripped, so grouping and decimal marks in either
                // convention do not count as differences.
                string am1 = amount1.RemoveNonNumberChars().Replace(",", "").Replace(".", "");
                string am2 = amount2.RemoveNonNumberChars().Replace(",", "").Replace(".", "");

                if(am2.Length > 2)
                {
                    if(am2.Length > 3)
                    {
                        if(StaticVariables.FuzzySearch.GetWordDistance(am2.ToString(), am1.ToString()) < 2)
                        {
                            return 3;
                        }
                    }
                    if(am2.Length > 3)
                    {
                        if(am2.StartsWith(am1) || am1.StartsWith(am2))
                        {
                            return 3;
                        }
                        if(am2.EndsWith(am1) || am1.EndsWith(am2))
                        {
                            return 3;
                        }
                    }
                    if(am2.Length > 2)
                    {
                        if(am2.StartsWith(am1) || am1.StartsWith(am2))
                        {
                            return 2;
                        }
                        if(am2.EndsWith(am1) || am1.EndsWith(am2))
                        {
                            return 2;
                        }
                        // The derived string is formatted with two decimals, so its last two
                        // digits are its decimal places; these or the first two digits only need
                        // to agree for a score of 2.
                        if(am2.Substring(am2.Length - 2, 2) == am1.Substring(am1.Length - 2, 2))
                        {
                            return 2;
                        }
                        if(am2.Substring(0, 2) == am1.Substring(0, 2))
                        {
                            return 2;
                        }
                    }

                }
                return 0;
            }

        }

        static IEnumerable<decimal> GetTaxRates(decimal[] rates)
        {
            // Zero entries are skipped, so each stage tries only nonzero rates in array order; the
            // sequence is lazy and is enumerated again by each stage.
            return rates.Where(v => v != decimal.Zero);
        }

        static string GetAmount(decimal? value)
        {
            if(!value.HasValue)
                return null;
            // Invariant "n" gives group commas and two decimals, so 1234.5 becomes "1,234.50";
            // both the scored text and the strings written back use this form rather than ci.
            return value.Value.ToString("n", CultureInfo.InvariantCulture);
        }

        #endregion

        /// <summary>
        /// Tries to correct a wrong amount by the prefined Tax Rates for the current country
        /// The method compares the three input decimals with the discovererd.
        /// refs will be used then.
        /// </summary>
        /// <param name="brut">the brut >referenced<</param>
        /// <param name="net">the net >referenced<</param>
        /// <param name="vat">the vat >referenced<</param>
        /// <param name="taxRate">the found tax rate >referenced/output</param>
        /// <param name="rates"></param>
        /// <returns></returns>
        public static bool Correct(ref string brut, ref string net, ref string vat, ref decimal taxRate, decimal[] rates, CultureInfo ci)
        {
            if(rates != null)
            {
                // Spaces are removed before parsing and before any comparison, so "1 234,50" is
                // handled as one unbroken number.
                if(brut != null) brut = brut.Replace(" ", "");
                if(net != null) net = net.Replace(" ", "");
                if(vat != null) vat = vat.Replace(" ", "");

                decimal? _brut = brut.ConvertAmount(ci);
                decimal? _net = net.ConvertAmount(ci);
                decimal? _vat = vat.ConvertAmount(ci);

                int addup = 0;
                var tx = GetTaxRates(rates);

                if(_brut.HasValue)
                {
                    foreach(decimal v in tx)
                    {
                        // The score is reset for each rate, so points from different rates never
                        // add up.
                        addup = 0;
                        _net = _brut.CalcNetFromGross(v);
                        _vat = _brut.CalcVatFromGross(v);

                        addup += CompareFuzzy(GetAmount(_net), net);
                        addup += CompareFuzzy(GetAmount(_vat), vat);
                        // Example: if the net derived from the read brut with one rate formats
                        // exactly as the read net text, that comparison alone gives 5 and the rate
                        // wins.
                        if(addup > 4)
                        {
                            // Brut is rewritten too, so it ends in invariant format even though
                            // its value was read and not derived.
                            brut = GetAmount(_brut);
                            vat = GetAmount(_vat);
                            net = GetAmount(_net);

                            taxRate = v;
                            return true;
                        }
                    }
                }
                // _net is read again here, so the net stage works on the parsed net and not on
                // a value derived from gross in the loop above; _vat is read again likewise below.
                _net = net.ConvertAmount(ci);
                addup = 0;

                if(_net.HasValue)
                {
                    foreach(decimal v in tx)
                    {
                        addup = 0;
                        _brut = _net.CalcGrossFromNet(v);
                        _vat = _net.CalcVatFromNet(v);

                        addup += CompareFuzzy(GetAmount(_brut), brut);
                        addup += CompareFuzzy(GetAmount(_vat), vat);
                        if(addup > 4)
                        {
                            brut = GetAmount(_brut);
                            vat = GetAmount(_vat);
                            net = GetAmount(_net);

                            taxRate = v;
                            return true;
                        }

                    }
                }
                
                addup = 0;
                // Last stage, with the read vat as the base, reached only if the brut and net
                // stages found no match.
                _vat = vat.ConvertAmount(ci);
                if(_vat.HasValue)
                {
                    foreach(decimal v in tx)
                    {
                        addup = 0;
                        _brut = _vat.CalcGrossFromVat(v);
                        _net = _vat.CalcNetFromVat(v);

                        addup += CompareFuzzy(GetAmount(_brut), brut);
                        addup += CompareFuzzy(GetAmount(_net), net);
                        if(addup > 4)
                        {
                            brut = GetAmount(_brut);
                            vat = GetAmount(_vat);
                            net = GetAmount(_net);

                            taxRate = v;
                            return true;
                        }
                    }
                }
            }
            // Reached when rates is null, which leaves the strings untouched, or when no stage
            // scored above 4, in which case the ref strings keep only the space removal.
            return false;
        }

    }
}
