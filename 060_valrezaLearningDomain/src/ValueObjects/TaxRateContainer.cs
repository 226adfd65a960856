/*
 * Holds up to three tax rates, each with an alternative rate and key arrays, and offers views over
 * them: a deduplicated rate list, a readable summary and a rate-to-alternative map. The key arrays
 * are plain storage; no method here reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Learning.Domain.ValueObjects
{
    public class TaxRateContainer
    {
        public TaxRateContainer()
        {
        }

        public decimal? TaxRate1 { get; set; }
        public decimal? TaxRate1Alternative { get; set; }
        public decimal? TaxRate2 { get; set; }
        public decimal? TaxRate2Alternative { get; set; }
        public decimal? TaxRate3 { get; set; }
        public decimal? TaxRate3Alternative { get; set; }

        public string[] TaxRateKeysForTaxRate1 { get; set; }
        public string[] TaxRateKeysForTaxRate2 { get; set; }
        public string[] TaxRateKeysForTaxRate3 { get; set; }
        public string[] TaxRateKeysForTaxRate1Alternative { get; set; }
        public string[] TaxRateKeysForTaxRate2Alternative { get; set; }
        public string[] TaxRateKeysForTaxRate3Alternative { get; set; }

        /// <summary>
        /// True when TaxRate1 or TaxRate2 is set; a container with only TaxRate3 counts as not
        /// initialized.
        /// </summary>
        public bool Initialized
        {
            get { return TaxRate1 != null || TaxRate2 != null; }
        }

        public IList<decimal?> GetTaxRateList()
        {
            return GetList();
        }

        /// <summary>
        /// Collects all six rates in fixed order, drops nulls and keeps the first of equal values;
        /// e.g. 19, 7, 7, null, null, null gives [19, 7].
        /// </summary>
        public IList<decimal?> GetList()
        {
            var preFiltered = new List<decimal?>();
            preFiltered.Add(TaxRate1);
            preFiltered.Add(TaxRate1Alternative);
            preFiltered.Add(TaxRate2);
            preFiltered.Add(TaxRate2Alternative);
            preFiltered.Add(TaxRate3);
            preFiltered.Add(TaxRate3Alternative);
            var rList = preFiltered.Where(x => x != null).Distinct().ToList();
            return rList;
        }

        public override string ToString()
        {
            // Appends each set rate with a trailing space and trims the last one, so an empty
            // container yields an empty string.
            var sb = new StringBuilder();

            if (TaxRate1 != null) sb.Append(string.Format("TaxRate1: {0} ", TaxRate1));
            if (TaxRate1Alternative != null) sb.Append(string.Format("TaxRate1Alternative: {0} ", TaxRate1Alternative));
            if (TaxRate2 != null) sb.Append(string.Format("TaxRate2: {0} ", TaxRate2));
            if (TaxRate2Alternative != null) sb.Append(string.Format("TaxRate2Alternative: {0} ", TaxRate2Alternative));
            if (TaxRate3 != null) sb.Append(string.Format("TaxRate3: {0} ", TaxRate3));

            var serialized = sb.ToString().Trim();
            return serialized;
        }

        /// <summary>
        /// Maps each set main rate to its alternative, which may be null; if two main rates are
        /// equal, the later one's alternative replaces the earlier, e.g. TaxRate1 19 with 7 and
        /// TaxRate2 19 with null gives {19: null}.
        /// </summary>
        public Dictionary<decimal?, decimal?> GetTaxRatePairs()
        {
            var dict = new Dictionary<decimal?, decimal?>();

            if (TaxRate1 != null) dict.Add(TaxRate1, TaxRate1Alternative);
            if (TaxRate2 != null)
            {
                if (dict.ContainsKey(TaxRate2))
                {
                    dict.Remove(TaxRate2);
                }
                dict.Add(TaxRate2, TaxRate2Alternative);
            }
            if (TaxRate3 != null)
            {
                if (dict.ContainsKey(TaxRate3))
                {
                    dict.Remove(TaxRate3);
                }
                dict.Add(TaxRate3, TaxRate3Alternative);
            }
            return dict;
        }
    }
}
