/*
 * Holds one recognized end summary. It has four Kalkulationstyp sections (arbeitslohn,
 * ersatzteile, lackierung, nebenkosten), a further lackierungAzt section, and the nullable amounts
 * gesamt, rabatt and Entsorgung. Validate first calls Repair, which prunes weak duplicate
 * lackierung entries and revalidates that section. It then sums the sections that are valid and
 * sets valid when the sum matches the grand total. Compare checks the whole tree against a cached
 * copy by going down through Kalkulationstyp.Compare and Untertyp.Compare, and returns the first
 * difference as a German message or null.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.Recognition.Analyzer
{
    [Serializable()]
    public class Endsummenkalkulation
    {
        /// <summary>
        /// Returns a German message for the first difference found, or null when every checked part
        /// agrees. The checks run in a fixed order: grand total, then whether each of the four
        /// sections is present, then each section's own Compare. Only the earliest mismatch is
        /// reported. fromCache must not be null, since its fields are read without a check.
        /// </summary>
        public string Compare(Endsummenkalkulation fromCache)
        {
            if (gesamt != fromCache.gesamt)
            {
                return "Gesamtbetrag unterschiedlich";
            }
            else if (arbeitslohn == null && fromCache.arbeitslohn != null)
            {
                return "Kein Arbeitslohn erkannt";
            }
            else if (arbeitslohn != null && fromCache.arbeitslohn == null)
            {
                return "Kein Arbeitslohn gespeichert";
            }
            else if (ersatzteile == null && fromCache.ersatzteile != null)
            {
                return "Keine Ersatzteile erkannt";
            }
            else if (ersatzteile != null && fromCache.ersatzteile == null)
            {
                return "Keine Ersatzteile gespeichert";
            }
            else if (lackierung == null && fromCache.lackierung != null)
            {
                return "Keine Lackierung erkannt";
            }
            else if (lackierung != null && fromCache.lackierung == null)
            {
                return "Keine Lackierung gespeichert";
            }
            else if (nebenkosten == null && fromCache.nebenkosten != null)
            {
                return "Keine Nebenkosten erkannt";
            }
            else if (nebenkosten != null && fromCache.nebenkosten == null)
            {
                return "Keine Nebenkosten gespeichert";
            }
            else
            {
                // Reaching this branch means both sides either have or lack each section alike, so
                // checking this side for null is enough before calling Compare on the pair.
                if (arbeitslohn != null)
                {
                    var result = arbeitslohn.Compare(fromCache.arbeitslohn);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return "Arbeitslohn: " + result;
                    }
                }

                if (ersatzteile != null)
                {
                    var result = ersatzteile.Compare(fromCache.ersatzteile);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return "Ersatzteile: " + result;
                    }
                }

                if (lackierung != null)
                {
                    var result = lackierung.Compare(fromCache.lackierung);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return "Lackierung: " + result;
                    }
                }

                if (nebenkosten != null)
                {
                    var result = nebenkosten.Compare(fromCache.nebenkosten);
                    if (!string.IsNullOrEmpty(result))
                    {
                        return "Nebenkosten: " + result;
                    }
                }

                return null;
            }
        }

        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        public Kalkulationstyp Arbeitslohn
        {
            get { return arbeitslohn; }
            set { arbeitslohn = value; }
        }

        public Typ Typ
        {
            get { return typ; }
            set { typ = value; }
        }

        public Kalkulationstyp Nebenkosten
        {
            get { return nebenkosten; }
            set { nebenkosten = value; }
        }

        public Kalkulationstyp Lackierung
        {
            get { return lackierung; }
            set { lackierung = value; }
        }

        public Kalkulationstyp LackierungAzt
        {
            get { return lackierungAzt; }
            set { lackierungAzt = value; }
        }

        public Kalkulationstyp Ersatzteile
        {
            get { return ersatzteile; }
            set { ersatzteile = value; }
        }

        public decimal? Gesamt
        {
            get { return gesamt; }
            set { gesamt = value; }
        }

        public decimal? Rabatt
        {
            get { return rabatt; }
            set { rabatt = value; }
        }

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        /// <summary>
        /// Where lackierung holds a strong and a weak Untertyp with the same name, only the strong
        /// one is kept. Example: strong "X", weak "X" and weak "Y" leave strong "X" and weak "Y".
        /// Distinct keeps an entry from being collected twice when several strong items share a
        /// name.
        /// </summary>
        public void Repair()
        {
            if (lackierung != null && lackierung.Untertypen != null)
            {
                var stronger = lackierung.Untertypen.Where(c => c.Strong).ToArray();
                IEnumerable<Untertyp> remove = null;
                foreach (var item in stronger)
                {
                    // Collects the weak duplicates of every strong item's name.
                    remove = (remove ?? Enumerable.Empty<Untertyp>()).Concat(lackierung.Untertypen.Where(v => !stronger.Contains(v) && v.Name == item.Name)).Distinct().ToArray();
                }
                // remove stays null only when no strong entry exists. With strong entries but no
                // duplicates it is an empty array, so lackierung is still revalidated.
                if (remove != null)
                {
                    foreach (var item in remove)
                    {
                        lackierung.Untertypen.Remove(item);
                    }
                    // re-validate lackierung
                    lackierung.Validate();
                }

                foreach (var untertyp in lackierung.Untertypen)
                {
                    var name = untertyp.Name;
                }
            }
        }

        /// <summary>
        /// Sets valid when the valid sections that have an amount, plus Entsorgung, add up to
        /// gesamt, or to gesamt plus rabatt when a discount is set. Nothing is checked when gesamt
        /// is null or zero. This method only ever sets valid to true, so a mismatch leaves the
        /// earlier value in place.
        /// </summary>
        public void Validate()
        {
            // Repair runs first so that weak duplicate lackierung entries are gone and
            // lackierung's Valid flag is recomputed before it is summed. The Valid flags of the
            // other sections are read as they stand.
            Repair();

            if (gesamt != null &&
            gesamt != 0)
            {
                decimal? amount = 0;
                if (arbeitslohn != null &&
                arbeitslohn.Gesamt != null &&
                arbeitslohn.Valid)
                {
                    amount += arbeitslohn.Gesamt;
                }

                if (ersatzteile != null &&
                ersatzteile.Gesamt != null &&
                ersatzteile.Valid)
                {
                    amount += ersatzteile.Gesamt;
                }

                if (lackierung != null &&
                lackierung.Gesamt != null &&
                lackierung.Valid)
                {
                    amount += lackierung.Gesamt;
                }

                if (nebenkosten != null &&
                nebenkosten.Gesamt != null &&
                nebenkosten.Valid)
                {
                    amount += nebenkosten.Gesamt;
                }

                // Entsorgung counts whenever it is set, because it has no Valid flag of its own.
                if (Entsorgung != null)
                {
                    amount += Entsorgung;
                }

                // Example: the sections sum to 150, gesamt is 140 and rabatt is 10. Since 150
                // equals 140 + 10, the summary becomes valid. Without a rabatt, the sum must equal
                // gesamt exactly.
                if (rabatt != null)
                {
                    if (amount == gesamt + rabatt)
                    {
                        valid = true;
                    }
                }
                else
                {
                    if (amount == gesamt)
                    {
                        valid = true;
                    }
                }
            }
        }

        /// <summary>
        /// Marks a section valid when it has an amount but no entries to check that amount against.
        /// A null section, or one that has entries, is left unchanged.
        /// </summary>
        private static void SetEmptyToValid(Kalkulationstyp typ)
        {
            if (typ == null) return;
            if (typ.Untertypen == null ||
            typ.Untertypen.Count == 0)
            {
                if (typ.Gesamt.HasValue)
                {
                    typ.Valid = true;
                }
            }
        }
        #region Public Properties

        public decimal? CalculatedPaintMaterial
        {
            get;
            set;
        }

        #endregion

        #region Private Fields

        private Kalkulationstyp arbeitslohn;

        /// <summary>
        /// Defaults to 1, so a summary whose page is never set counts as being on the first page.
        /// </summary>
        private int page = 1;

        private Typ typ;

        private Kalkulationstyp nebenkosten;

        private Kalkulationstyp lackierung;
        private Kalkulationstyp lackierungAzt;
        private Kalkulationstyp ersatzteile;
        public decimal? Entsorgung { get; set; }
        private decimal? gesamt;
        private decimal? rabatt;
        private bool valid;

        #endregion Private Fields
    }
}
