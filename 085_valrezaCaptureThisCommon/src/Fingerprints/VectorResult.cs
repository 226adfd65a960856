using System;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Der Vektor von StartItem zu StopItem; IsCounted gibt an, ob er in die Bewertung eingeht.
    /// </summary>
    [Serializable]
    public class VectorResult : ICloneable
    {
        public Vector Vector { get; set; }
        public OcrItem StartItem { get; set; }
        public OcrItem StopItem { get; set; }
        public bool IsCounted { get; set; }

        public VectorResult(Vector vector, OcrItem startItem, OcrItem stopItem, bool isCounted)
        {
            Vector = vector;
            StartItem = startItem;
            StopItem = stopItem;
            IsCounted = isCounted;
        }

        /// <summary>
        /// Der Vektor wird kopiert, die OCR-Items werden geteilt.
        /// </summary>
        public object Clone()
        {
            return new VectorResult((Vector)Vector?.Clone(), StartItem, StopItem, IsCounted);
        }
    }
}
