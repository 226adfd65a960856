/*
 * Holds the OCR items that make up one table column group and compares such groups by their
 * normalized texts. The constructor that takes items sorts them once through GetOrder, which
 * stores the texts in Order and the matching items in OrderedOcr, both left to right. IsSameGroup
 * measures how many of another group's texts are missing from this Order. IsMatchOrder checks that
 * this Order's texts keep their relative sequence in a newly found set of items. Clone and
 * WriteDataTo build a copy with cloned items and a fresh Order list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.Translation;
using valreza.CaptureThis.Common.Forms;
using valreza.Licensing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.CaptureThis.Common.Fingerprints
{
    [Serializable]
    public class ColoumnGroup : ICloneable
    {
        private OcrItem[] _groupItems;
        private List<string> _order;
        private bool orderCorrect = true;
        private List<OcrItem> _orderedOcr;

        /// <summary>
        /// Die gefundenen OCR-Items dieser Gruppe (OCR-Items die sich in einer Spalte befinden)
        /// </summary>
        public OcrItem[] GroupItems
        {
            get { return _groupItems; }
            set { _groupItems = value; }
        }

        /// <summary>
        /// Die Reihenfolge der Spaltenwerte bzw. der Spaltenbezeichner (von Links nach Rechts)
        /// </summary>
        public List<string> Order
        {
            get { return _order; }
            set { _order = value; }
        }

        public bool OrderCorrect
        {
            get { return orderCorrect; }
            set { orderCorrect = value; }
        }

        public List<OcrItem> OrderedOcr
        {
            get { return _orderedOcr; }
            set { _orderedOcr = value; }
        }

        

        #region Constructors

        /// <summary>
        /// Leaves every field unset, so Order stays null until it is assigned; Clone uses this
        /// constructor and then fills the instance through WriteDataTo.
        /// </summary>
        public ColoumnGroup()
        { }

        public ColoumnGroup(OcrItem[] groupItems)
        {
            this._groupItems = groupItems;
            this._order = GetOrder(groupItems, out this._orderedOcr);
        }

        #endregion

        /// <summary>
        /// Requires both Order lists to be set. Each text of the other group that appears nowhere
        /// in this Order counts as one miss, and the groups match when misses divided by this
        /// group's text count is at most 0.35. For example, with four own texts and one miss the
        /// ratio is 0.25 and the result is true; with two misses it is 0.5 and the result is false.
        /// </summary>
        public bool IsSameGroup(ColoumnGroup other)
        {
            int notCoincidentBlocks = 0;
            bool isCoincident = false;

            foreach(string name in other.Order)
            {
                isCoincident = false;
                foreach(string ownName in _order)
                {
                    if (name == ownName)
                        isCoincident = true;
                }
                if(!isCoincident)
                    notCoincidentBlocks++;
            }

            // The denominator is this group's count, not the other group's, so swapping the two
            // groups can change the result when their counts differ.
            double percentageCoincidence = (double)notCoincidentBlocks/(double)_order.Count;

            if (percentageCoincidence <= 0.35)
                return true;

            return false;
        }

        /// <summary>
        /// Prüft die Reihenfolge der gegebenen OCR-Items mit der Reihenfolge dieser Spalte.
        /// </summary>
        /// <param name="foundGroup">Die gefundenen OCR-Items</param>
        /// <returns>Ob die Reihenfolge stimmt oder nicht</returns>
        public bool IsMatchOrder(OcrItem[] foundGroup)
        {
            if (foundGroup.Length == 0)
                return true;

            List<string> foundOrder = GetOrder(foundGroup);

            bool isCorrect = true;

            List<string> textsNotCompared = new List<string>();

            foreach(string t in _order)
            {
                textsNotCompared.Add(t);
            }

            int indexA = 0;
            int indexB = 0;

            // Every ordered pair of this Order is checked: the first remaining text is taken off
            // the list and compared against each text still after it. One pair found in reverse
            // sets the result to false.
            while (textsNotCompared.Count > 0)
            {
                string textA = textsNotCompared[0];
                textsNotCompared.Remove(textA);

                foreach (string textB in textsNotCompared)
                {
                    // IndexOf returns the first position or -1. For example, with Order [A, B, C]
                    // and found texts [B, A, C], the pair A, B gives 1 > 0 and the result is
                    // false. A present earlier text paired with a missing later text also gives
                    // false, because any index is greater than -1.
                    indexA = foundOrder.IndexOf(textA);
                    indexB = foundOrder.IndexOf(textB);
                    
                    if (indexA > indexB)
                        isCorrect = false;
                }
            }


            return isCorrect;
        }

        /// <summary>
        /// Sortiert die gefundenen OCR-Items und gibt die Zusammenfassung der erkannten Wörter zurück.
        /// </summary>
        /// <param name="groupItems">Das Array aller gefundenen OCRITems</param>
        /// <returns>Die getrimmten und sortierten Wörter</returns>
        public static List<string> GetOrder(OcrItem[] groupItems)
        {
            List<OcrItem> orderedOcr;
            return GetOrder(groupItems, out orderedOcr);
        }


        /// <summary>
        /// Sortiert die gefundenen OCR-Items und gibt die Zusammenfassung der erkannten Wörter zurück.
        /// </summary>
        /// <param name="groupItems">Das Array aller gefundenen OCRITems</param>
        /// <returns>Die getrimmten und sortierten Wörter</returns>
        public static List<string> GetOrder(OcrItem[] groupItems, out List<OcrItem> orderedOcr)
        {
            var ocrItems = new List<OcrItem>();
            var retVal = new List<string>();
            orderedOcr = new List<OcrItem>();

            // Works on a copy so that removing items during sorting leaves the caller's array
            // untouched.
            foreach(OcrItem o in groupItems)
            {
                ocrItems.Add(o);
            }

            // Selection sort by Region.X that takes the smallest remaining X each round. Because
            // the comparison is strict, items with equal X keep their input order. For example, X
            // values 50, 10 and 10 come out as the second item, the third, then the first.
            while(ocrItems.Count > 0)
            {
                OcrItem ocrMin = ocrItems[0];

                foreach(OcrItem o in ocrItems)
                {
                    if (o.Region.X < ocrMin.Region.X)
                        ocrMin = o;
                }

                // The returned strings are DmsNormalizedText values, so comparisons elsewhere in
                // this class run on normalized text, not on raw OCR text.
                retVal.Add(ocrMin.DmsNormalizedText);
                orderedOcr.Add(ocrMin);
                ocrItems.Remove(ocrMin);
            }

            return retVal;
        }

        /// <summary>
        /// Copies only the items and Order into target. A target made by the default constructor
        /// therefore keeps OrderCorrect at true and OrderedOcr at null. A null source field sets
        /// the target field to null.
        /// </summary>
        public void WriteDataTo(ColoumnGroup target)
        {
            if(this._groupItems != null)
            {
                target._groupItems = new OcrItem[this._groupItems.Length];

                for (int i = 0; i < this._groupItems.Length; i++)
                {
                    target._groupItems[i] = this._groupItems[i].Clone(false);
                }
            }
            else
                target._groupItems = null;

            if(this._order != null)
            {
                target._order = new List<string>();

                foreach(string s in this._order)
                {
                    target._order.Add(s);
                }
            }
            else
                target._order = null;
        }

        public object Clone()
        {
            ColoumnGroup clone = new ColoumnGroup();
            this.WriteDataTo(clone);

            return clone;
        }
    }
}
