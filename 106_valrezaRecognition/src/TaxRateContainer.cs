/*
 * Holds one tax rate for a locale id as both text and a decimal, and builds a regular expression
 * that recognises that rate in extracted text. The string constructor parses the text and scales
 * the value down before building the pattern. The decimal constructor formats the value back to
 * text first. Both paths end in InitRegex with taxRate already set.
 */
using System;
using valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.Data.Logging;

namespace valreza.Recognition
{
    [Serializable]
    public class TaxRateContainer
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(TaxRateContainer));

        private int lcid;
        private string taxRate;
        private decimal taxValue;
        private string taxRateRegex;

        public TaxRateContainer(int lcid, string taxRate)
        {
            if (lcid < 0)
            {
                throw new ArgumentOutOfRangeException("taxRate", taxValue, "must be positive");
            }

            if (String.IsNullOrWhiteSpace(taxRate))
            {
                throw new ArgumentNullException("taxRate");
            }

            this.lcid = lcid;
            this.taxRate = taxRate;

            // decimal.TryParse uses the current culture's separators, so how a text such as "7,5"
            // is read depends on the machine's settings.
            bool isOk = decimal.TryParse(this.taxRate, out taxValue);

            if (!isOk)
            {
                throw new ArgumentOutOfRangeException("taxRate", taxRate, "TaxRate value is not valid");
            }


            if (taxValue < 0)
            {
                throw new ArgumentOutOfRangeException("taxRate", taxValue, "must be positive");
            }

            // Values above 30 are divided by ten until they are 30 or below, and each step is
            // logged: 190 becomes 19, and 1900 becomes 190 and then 19. Only taxValue changes;
            // taxRate keeps the original text, and InitRegex builds its pattern from that text.
            while (taxValue > 30.0M)
            {
                decimal correctedValue = taxValue/10.0M;
                _log.ErrorFormat("Change TaxRate: {0} to {1}", taxValue, correctedValue);
                taxValue = correctedValue;
            }

            InitRegex();
        }

        public TaxRateContainer(int lcid, decimal taxValue)
        {
            if (taxValue < 0)
            {
                throw new ArgumentOutOfRangeException("taxRate", taxValue, "must be positive");
            }
            if (lcid < 0)
            {
                throw new ArgumentOutOfRangeException("taxRate", taxValue, "must be positive");
            }

            this.lcid = lcid;
            this.taxValue = taxValue;
            // ToString formats with the current culture, so the separator in the text, and with it
            // the InitRegex branch, depends on the machine's settings.
            this.taxRate = taxValue.ToString();
            InitRegex();
        }

        private void InitRegex()
        {
            if (!string.IsNullOrEmpty(taxRate))
            {
                // Rates of one character, or two characters without a comma, get a pattern that
                // also accepts a point or comma with one or two zeros and an optional percent
                // sign: "7" matches "7", "7.0", "7,00" and "7%".
                if (taxRate.Length == 1 || (taxRate.Length == 2 && taxRate.IndexOf(',') == -1))
                {
                    taxRateRegex = "^(?:" + taxRate + "|" + taxRate + @"(\.|,)0(0)?)%?$";
                }
                else
                    if (taxRate.Length == 3 || (taxRate.Length == 4 && taxRate.IndexOf(',') > -1))
                    {
                        // Three characters, or four characters with a comma, are read as a rate
                        // with a fraction: "7,5" becomes ^7(\.|,)5(0)?$, which matches "7.5" and
                        // "7,50". Any other length leaves taxRateRegex null.
                        taxRateRegex = "^" + taxRate.Replace(",", @"(\.|,)") + "(0)?$";
                    }

            }
        }

        public int Lcid
        {
            get
            {
                return lcid;
            }
            set { lcid = value; }
        }

        public string TaxRate
        {
            get
            {
                return taxRate;
            }
            set
            {
                taxRate = value;
            }
        }


        public decimal TaxValue
        {
            get
            {
                return taxValue;
            }
            set { taxValue = value; }
        }



        public string TaxRateRegex
        {
            get { return taxRateRegex; }
            set { taxRateRegex = value; }
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}",
                "Lcid", this.Lcid,
                "TaxRate", this.TaxRate,
                "TaxValue", this.TaxValue,
                "TaxRateRegex", this.TaxRateRegex);

        }
    }
}
