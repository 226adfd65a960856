using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Die OCR-Items einer Zeilengruppe (untereinander stehende Werte), wie <see cref="ColoumnGroup"/> für Spalten.
    /// Die Reihenfolge läuft von oben nach unten.
    /// </summary>
    [Serializable]
    public class LineGroup : ICloneable
    {
        private OcrItem[] _groupItems;
        private List<string> _order;
        private bool orderCorrect = true;

        /// <summary>
        /// Die gefundenen OCR-Items dieser Gruppe
        /// </summary>
        public OcrItem[] GroupItems
        {
            get { return _groupItems; }
            set { _groupItems = value; }
        }

        /// <summary>
        /// Die Reihenfolge der Texte (von oben nach unten)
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

        public LineGroup()
        { }

        public LineGroup(OcrItem[] groupItems)
        {
            this._groupItems = groupItems;
            this._order = GetOrder(groupItems);
        }

        /// <summary>
        /// Wie <see cref="ColoumnGroup.IsSameGroup"/>: höchstens 35% der Texte der anderen Gruppe fehlen in dieser.
        /// </summary>
        public bool IsSameGroup(LineGroup other)
        {
            return (double)other.Order.Count(t => !_order.Contains(t)) / _order.Count <= 0.35;
        }

        /// <summary>
        /// Prüft, ob die Texte dieser Gruppe unter den gegebenen OCR-Items in derselben Reihenfolge stehen; fehlende Texte werden übergangen.
        /// </summary>
        public bool IsMatchOrder(OcrItem[] foundGroup)
        {
            var foundOrder = GetOrder(foundGroup);
            var positions = _order.Select(t => foundOrder.IndexOf(t)).Where(i => i > -1).ToList();
            for (int i = 1; i < positions.Count; i++)
            {
                if (positions[i] < positions[i - 1])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Die normalisierten Texte nach Region.Y sortiert; bei gleichem Y bleibt die Reihenfolge der Eingabe.
        /// </summary>
        public static List<string> GetOrder(OcrItem[] groupItems)
        {
            return groupItems.OrderBy(o => o.Region.Y).Select(o => o.DmsNormalizedText).ToList();
        }

        public object Clone()
        {
            var clone = (LineGroup)MemberwiseClone();
            clone._groupItems = (OcrItem[])_groupItems?.Clone();
            clone._order = _order == null ? null : new List<string>(_order);
            return clone;
        }
    }
}
