/*
 * Holds gross, net and VAT amounts, each with a public flag, and derives a regex pattern string
 * from each amount set through its property. Setting Brut, Net or Vat rebuilds the matching
 * pattern, and the pattern setters can then override it.
 */
using System;

namespace valreza.Recognition.Validation
{
    [Serializable]
    public class MissingInvoiceValues
    {
        /// <summary>
        /// Field initializers bypass the setters, so each regex stays null until its amount
        /// property is assigned.
        /// </summary>
        private decimal brut = 0m;

        public bool getBrut = false;
        private string brutRegex;
        private decimal net = 0m;
        public bool getNet = false;
        private string netRegex;
        private decimal vat = 0m;
        public bool getVat = false;
        private string vatRegex;

        public decimal Brut
        {
            get => this.brut;
            set
            {
                this.brut = value;
                brutRegex = BuildRegex(value);
            }
        }

        public string BrutRegex
        {
            get => this.brutRegex;
            set => this.brutRegex = value;
        }

        public decimal Net
        {
            get => this.net;
            set
            {
                this.net = value;
                netRegex = BuildRegex(value);
            }
        }

        public string NetRegex
        {
            get => this.netRegex;
            set => this.netRegex = value;
        }

        public decimal Vat
        {
            get => this.vat;
            set 
            { 
                 this.vat = value;
                 vatRegex = BuildRegex(value);
            }
        }

        public string VatRegex
        {
            get => this.vatRegex;
            set => this.vatRegex = value;
        }

        private string BuildRegex(decimal value)
        {
            // Zero gets a pattern that accepts "0,0", "0.0", "0,00" and "0.00" instead of the bare
            // "0" that ToString would produce.
            if(value == decimal.Zero)
            {
                string regex = "^0(\\,|\\.)0(0)?$";
                return regex;
            }

            // Uses decimal.ToString, which keeps the scale and the current culture's separator, so
            // 12.50m gives "^12.50$" in a dot culture and "^12,50$" in a comma culture.
            string regex2 = "^" + value.ToString() +"$";
            return regex2;
        }
    }
}
