/*
 * Holds one calculation section: an expected amount gesamt, a list of Untertyp entries, a Valid
 * flag, and the OCR lines and total item it was read from. Validate drops entries that lie too far
 * from the first paged entry and validates each remaining entry. It fills in missing entry amounts
 * from their children, then marks the section and all its entries valid when the entry amounts add
 * up to gesamt. Compare reports the first difference from a cached copy, delegating entry by entry
 * to Untertyp.Compare.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;

namespace valreza.Recognition.Recognition.Analyzer
{
    [Serializable()]
    public class Kalkulationstyp
    {
        /// <summary>
        /// Returns a German message for the first difference, or null. Entries are compared
        /// pairwise by index, so equal entries in a different order count as a difference.
        /// fromCache must not be null.
        /// </summary>
        public string Compare(Kalkulationstyp fromCache)
        {
            if (gesamt != fromCache.Gesamt)
            {
                return "Gesamt unterschiedlich";
            }
            else if (valid != fromCache.valid)
            {
                return "Valid unterschiedlich";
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

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        public void Validate()
        {

            // Remove Untertypen that are on different pages
            List<Untertyp> removeId = new List<Untertyp>();
            // Zero means no reference page has been found yet. Entries on page 0 are never dropped
            // and never become the reference.
            int page = 0;
            if (untertypen != null)
            {
                foreach (var item in untertypen)
                {
                    // An item more than one page away is dropped; the reference page stays, so
                    // items after it are still judged against the first page.
                    if (page > 0 && item.Page > 0 && !item.Page.IsSimilar(page, 1))
                    {
                        removeId.Add(item);
                    }

                    if (page == 0 && item.Page > 0)
                    {
                        page = item.Page;
                    }
                }
            }

            // Removal happens after the loop because removing from a List while enumerating it
            // throws. When untertypen is null, removeId stays empty and this loop does nothing.
            foreach (var item in removeId)
            {
                untertypen.Remove(item);
            }

            if (untertypen != null &&
            gesamt != null &&
            gesamt != 0)
            {
                decimal? amount = 0;
                foreach (var untertyp in untertypen)
                {
                    untertyp.Validate();
                    decimal? sub = 0;
                    if (untertyp.Gesamt == null && untertyp.Untertypen != null)
                    {
                        foreach (var item in untertyp.Untertypen)
                        {
                            // A null child amount makes sub null under lifted decimal? arithmetic.
                            // Null is unequal to 0, so the entry's Gesamt is then set to null.
                            sub += item.Gesamt;
                        }
                        if (sub != 0)
                        {
                            untertyp.Gesamt = sub;
                        }
                    }

                    if (!(untertyp.Valid && untertyp.Gesamt != null))
                    {
                        // The first entry that has no valid amount, no child sum, no percent and
                        // no amount of its own ends the summing, and entries after it are not
                        // added. Other invalid entries that do have an amount are still added.
                        if (sub == 0 && untertyp.Prozent == null && untertyp.Gesamt == null)
                        {
                            break;
                        }
                    }

                    // A null Gesamt turns amount null here, and the final comparison with gesamt
                    // then fails.
                    amount += untertyp.Gesamt;
                }

                // Example: entries of 40, 25.50 and 34.50 sum to 100. With gesamt 100, every entry
                // and the section become valid. A mismatch leaves valid as it was.
                if (amount == gesamt)
                {
                    foreach (var item in Untertypen)
                    {
                        item.Valid = true;
                    }

                    valid = true;
                }
            }
        }
        #region Private Fields

        private decimal? gesamt;
        private bool valid;
        private List<Untertyp> untertypen = new List<Untertyp>();

        #endregion Private Fields

        #region Public Properties

        public List<OcrLine> LinkedLines
        {
            get;
            set;
        }

        #endregion
        public OcrItem TotalItem
        {
            get;
            set;
        }
    }
}
