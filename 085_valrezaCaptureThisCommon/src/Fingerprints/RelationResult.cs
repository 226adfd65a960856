using System;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Die Lage von To gegenüber From auf einer Achse: Vector ist der Abstand in Pixeln, ScaledVector derselbe mit dem Skalierungsfaktor des Dokuments, Count wie oft die Beziehung gefunden wurde.
    /// </summary>
    [Serializable]
    public class RelationResult
    {
        public OcrItem From { get; set; }
        public OcrItem To { get; set; }
        public int Count { get; set; }
        public double Vector { get; set; }
        public double ScaledVector { get; set; }

        public RelationResult(OcrItem from, OcrItem to, int count, double vector)
        {
            From = from;
            To = to;
            Count = count;
            Vector = vector;
        }
    }
}
