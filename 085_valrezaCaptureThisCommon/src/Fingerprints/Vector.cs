using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Ein Verschiebungsvektor zwischen zwei OCR-Items (in Pixeln). Defined ist false für einen Vektor ohne Gegenstück.
    /// </summary>
    [Serializable]
    public class Vector : ICloneable
    {
        public double X { get; set; }
        public double Y { get; set; }
        public bool Defined { get; set; }
        /// <summary>
        /// Der Unterschied zum Vektor des Fingerprints, mit dem dieser Vektor verglichen wurde.
        /// </summary>
        public Vector DifferenceToOriginal { get; set; }
        /// <summary>
        /// Dieser Vektor mit dem Skalierungsfaktor des Dokuments multipliziert.
        /// </summary>
        public Vector RescaledVector { get; set; }

        public Vector(double x, double y, bool defined)
        {
            X = x;
            Y = y;
            Defined = defined;
        }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y); }
        }

        public Vector GetDifferenceVector(Vector other)
        {
            return new Vector(X - other.X, Y - other.Y, true);
        }

        /// <summary>
        /// Ähnlich, wenn der Unterschied zum anderen Vektor höchstens maxDistance lang ist.
        /// </summary>
        public bool IsSimilar(double maxDistance, Vector other)
        {
            return GetDifferenceVector(other).Length <= maxDistance;
        }

        /// <summary>
        /// Der Winkel zwischen den beiden Vektoren im Bogenmaß (0 bis Pi); 0 wenn einer die Länge 0 hat.
        /// </summary>
        public double GetAngleRadiant(Vector other)
        {
            var lengths = Length * other.Length;
            if (lengths == 0) return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, (X * other.X + Y * other.Y) / lengths)));
        }

        /// <summary>
        /// Der Median der X- und der Y-Werte (bei gerader Anzahl der Mittelwert der beiden mittleren).
        /// </summary>
        public static Vector GetMedian(List<Vector> vectors)
        {
            return new Vector(Median(vectors.Select(v => v.X)), Median(vectors.Select(v => v.Y)), true);
        }

        private static double Median(IEnumerable<double> values)
        {
            var sorted = values.OrderBy(v => v).ToList();
            if (sorted.Count == 0) return 0;
            var middle = sorted.Count / 2;
            return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2;
        }

        public static double DegreeToRadiant(double degree)
        {
            return degree * Math.PI / 180;
        }

        public static double RadiantToDegree(double radiant)
        {
            return radiant * 180 / Math.PI;
        }

        public object Clone()
        {
            return new Vector(X, Y, Defined)
            {
                DifferenceToOriginal = (Vector)DifferenceToOriginal?.Clone(),
                RescaledVector = (Vector)RescaledVector?.Clone()
            };
        }

        public override string ToString()
        {
            return $"({X}, {Y})";
        }
    }
}
