/*
 * Represents one recognized entry of a calculation section. It carries a name, a count anzahlZe, a
 * rate verrechnungssatz, an optional time unit zeiteinheit, a percent, a price date, an amount
 * gesamt, and nested Untertyp children of its own. Validate normalizes the rate and signs, then
 * sets valid when count, rate and time unit reproduce the amount within small tolerances. For an
 * entry without an amount, it derives one from the children. Compare walks the same fields and
 * children recursively against a cached copy, and ToString renders the filled fields for display.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace valreza.Recognition.Recognition.Analyzer
{
    [Serializable()]
    public class Untertyp
    {
        #region Public Methoden

        /// <summary>
        /// Returns a German message for the first field that differs, or null. Bezeichner, Line,
        /// Page, Lines, Dat3Number and ZeiteinheitRegion take no part in the comparison. Children
        /// are compared recursively by index, and fromCache must not be null.
        /// </summary>
        public string Compare(Untertyp fromCache)
        {
            if (anzahlZe != fromCache.anzahlZe)
            {
                return "anzahlZe unterschiedlich";
            }
            else if (gesamt != fromCache.gesamt)
            {
                return "Gesamt unterschiedlich";
            }
            else if (name != fromCache.name)
            {
                return "name unterschiedlich";
            }
            else if (preisstand != fromCache.preisstand)
            {
                return "preisstand unterschiedlich";
            }
            else if (prozent != fromCache.prozent)
            {
                return "prozent unterschiedlich";
            }
            else if (region != fromCache.region)
            {
                return "region unterschiedlich";
            }
            else if (std != fromCache.std)
            {
                return "std unterschiedlich";
            }
            else if (Valid != fromCache.valid)
            {
                return "Valid unterschiedlich";
            }
            else if (verrechnungssatz != fromCache.verrechnungssatz)
            {
                return "verrechnungssatz unterschiedlich";
            }
            else if (zeiteinheit != fromCache.zeiteinheit)
            {
                return "zeiteinheit unterschiedlich";
            }
            else if (untertypen == null && fromCache.untertypen != null)
            {
                return "Keine erkannten untertypen vorhanden";
            }
            else if (untertypen != null && fromCache.untertypen == null)
            {
                return "Keine gespeicherten untertypen vorhanden";
            }
            else
            {
                if (untertypen != null)
                {
                    if (untertypen.Count != fromCache.untertypen.Count)
                    {
                        return "Anzahl gespeicherter Untertypen unterschiedlich";
                    }

                    for (int i = 0; i < untertypen.Count; i++)
                    {
                        var ut1 = untertypen[i];
                        var ut2 = fromCache.untertypen[i];

                        var result = ut1.Compare(ut2);
                        if (!string.IsNullOrEmpty(result))
                        {
                            return result;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Builds the text from the filled fields, with null parts concatenating as empty strings.
        /// The order is name, ZE, Satz, Betrag, Nachlass, Zeitbasis, Basis Stunden, Preisstand.
        /// Example: name "A", anzahlZe 2 and gesamt 120 give "Name: A ZE:2 Betrag:120".
        /// </summary>
        public override string ToString()
        {
            string nameAmount = null;
            if (!string.IsNullOrEmpty(name))
            {
                nameAmount = "Name: " + name;
            }

            string stundeAmount = null;
            if (anzahlZe != null)
            {
                stundeAmount = " ZE:" + anzahlZe;
            }

            string summeAmount = null;
            if (gesamt != null)
            {
                summeAmount = " Betrag:" + gesamt;
            }

            string maxAmount = null;
            if (verrechnungssatz != null)
            {
                maxAmount = maxAmount + " Satz:" + verrechnungssatz;
            }

            string baseAmount = null;
            if (std != null)
            {
                baseAmount = " Basis Stunden:" + std;
            }

            string rabatt = "";
            if (prozent != null)
            {
                rabatt = " Nachlass:" + prozent + "%";
            }

            string zeiteinheitAmount = "";
            if (zeiteinheit != null)
            {
                zeiteinheitAmount = zeiteinheitAmount + " Zeitbasis:" + zeiteinheit;
            }

            string preisstandAmount = null;
            // DateTime.MinValue is the default of an unset preisstand, so that value is left out.
            // The date is formatted in the current culture.
            if (preisstand != DateTime.MinValue)
            {
                preisstandAmount = " Preisstand:" + preisstand.ToShortDateString();
            }

            var a = nameAmount + stundeAmount + maxAmount + summeAmount + rabatt + zeiteinheitAmount + baseAmount + preisstandAmount;
            if (!string.IsNullOrEmpty(a))
            {
                return a;
            }
            else
            {
                return "Untertyp leer";
            }
        }

        public int Line
        {
            get { return line; }
            set { line = value; }
        }

        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// Changes the entry in place. It may scale verrechnungssatz, flip the signs of gesamt and
        /// anzahlZe, set valid, and fill gesamt from the children. The rate checks only ever set
        /// valid to true, while the child branch can also set it to false.
        /// </summary>
        public void Validate()
        {
            int gkz = 1000;

            // Rates above 1000 are divided by 1000, so 85000 becomes 85. A null rate fails the
            // comparison and is left alone.
            if (Verrechnungssatz > gkz)
            {
                Verrechnungssatz = Verrechnungssatz / gkz;
            }

            // In recognition GKz change the sign to positive, because of subtraction rate 
            int gla = -1;
            // An ABZUG entry always ends with a non-positive amount: 25 becomes -25, while -25 and
            // 0 stay as they are.
            if (Name == "ABZUG" && gesamt > 0)
            {
                gesamt = gesamt * gla;
            }

            if (this.anzahlZe != null &&
            this.verrechnungssatz != null &&
            this.gesamt != null)
            {
                // fix changing rabatt sign, when rabatt sign < 0
                if (Lines != null && Lines.Any())
                {
                    // If one of the entry's OCR lines holds both a negative number equal in size
                    // to anzahlZe and one equal in size to gesamt, both values are negated so the
                    // sign read from the line wins. Example: anzahlZe 3 and gesamt 150, with line
                    // amounts -3 and -150, become -3 and -150.
                    foreach (var item in Lines)
                    {
                        if (item.InnerShortGroups != null)
                        {
                            var innerItem = valreza.Recognition.Extensions.ExtractAmounts(item.InnerShortGroups, new CultureInfo(1031), null);
                            if (innerItem != null)
                            {
                                if (innerItem.Any(c => c < 0 && Math.Abs(c) == anzahlZe) && innerItem.Any(c => c < 0 && Math.Abs(c) == gesamt))
                                {
                                    anzahlZe = anzahlZe * gla;
                                    gesamt = gesamt * gla;
                                }
                            }
                        }
                    }
                }

                // Checks units times rate, then units times rate per time unit, exactly and then
                // with 0.01 tolerance, then units times rate with 0.02 tolerance; any match sets
                // valid. A zero time unit skips the checks per time unit.
                if (anzahlZe * verrechnungssatz == gesamt)
                {
                    valid = true;
                }

                // This check is a separate if, not an else branch of the first, so either check
                // may set valid. Example: anzahlZe 12, verrechnungssatz 85 and zeiteinheit 10 give
                // 12 × 8.5 = 102, which matches a gesamt of 102. A null zeiteinheit passes the !=
                // 0 test but makes the product null, so the exact test fails.
                if (zeiteinheit != 0 && anzahlZe * (verrechnungssatz / zeiteinheit) == gesamt)
                {
                    valid = true;
                }
                else if (zeiteinheit != 0 && (anzahlZe * (verrechnungssatz / zeiteinheit)).IsSimilar(gesamt, (decimal)0.01))
                {
                    valid = true;
                }
                else if ((anzahlZe * verrechnungssatz).IsSimilar(gesamt, (decimal)0.02))
                {
                    this.Valid = true;
                }
            }

            if (untertypen != null && untertypen.Count > 0)
            {
                // This branch runs only for an entry without its own amount. The rate checks above
                // need an amount, so this branch never overrides a valid flag they set.
                if (gesamt == null)
                {
                    decimal? sum = 0;
                    // This local shadows the field. The entry becomes valid only when every child
                    // is valid and has an amount. Example: a valid child of 30 and a child with a
                    // null amount give gesamt 30 and Valid false.
                    bool valid = true;
                    foreach (var item in untertypen)
                    {
                        if (item.gesamt != null)
                        {
                            sum += item.gesamt;
                        }

                        if (!item.valid || item.gesamt == null)
                        {
                            valid = false;
                        }
                    }

                    // gesamt is set even when the sum is 0, so a later Validate call skips this
                    // branch.
                    this.gesamt = sum;
                    this.Valid = valid;
                }
            }
        }
        #endregion Public Methoden

        #region Public Eigenschaften

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Bezeichner
        {
            get { return bezeichner; }
            set { bezeichner = value; }
        }

        /// <summary>
        /// Set only from within this assembly. Endsummenkalkulation.Repair keeps strong lackierung
        /// entries and removes weak ones that share their name.
        /// </summary>
        internal bool Strong
        {
            get { return strong; }
            set { strong = value; }
        }

        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        public List<Untertyp> Untertypen
        {
            get { return untertypen; }
            set { untertypen = value; }
        }

        public decimal? Gesamt
        {
            get { return gesamt; }
            set { gesamt = value; }
        }

        public decimal? Prozent
        {
            get { return prozent; }
            set { prozent = value; }
        }

        public decimal? Zeiteinheit
        {
            get { return zeiteinheit; }
            set { zeiteinheit = value; }
        }

        public DateTime Preisstand
        {
            get { return preisstand; }
            set { preisstand = value; }
        }

        public decimal? AnzahlZe
        {
            get { return anzahlZe; }
            set { anzahlZe = value; }
        }

        public decimal? Std
        {
            get { return std; }
            set { std = value; }
        }

        public decimal? Verrechnungssatz
        {
            get { return verrechnungssatz; }
            set { verrechnungssatz = value; }
        }

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        public List<OcrLine> Lines
        {
            get { return _lines; }
            set { _lines = value; }
        }

        public string Dat3Number { get; set; }

        #endregion Public Eigenschaften

        public Rectangle ZeiteinheitRegion { get; set; }
        #region Private Fields

        private int line;
        private int page;
        private string name;
        private string bezeichner;
        private bool strong;
        private Rectangle region;
        private decimal? gesamt;
        private decimal? prozent;
        private decimal? zeiteinheit;
        private DateTime preisstand;
        private decimal? anzahlZe;
        private decimal? std;
        private decimal? verrechnungssatz;
        private bool valid;

        #endregion Private Fields


        /// <summary>
        /// Children start as an empty list, so untertypen is null only when a caller sets it to
        /// null. Compare and Validate still check for that case.
        /// </summary>
        private List<Untertyp> untertypen = new List<Untertyp>();
        private List<OcrLine> _lines = new List<OcrLine>();
    }
}
