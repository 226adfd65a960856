using System;

namespace valreza.CaptureThis.Common.Extensions
{
    /// <summary>
    /// Erweiterungen zur Klasse Double
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// Prüft, ob Wert korrekt ist.
        /// </summary>
        /// <param name="value">Wert, der geprüft werden soll.</param>
        public static bool IsFinite(this double value)
        {
            // Only NaN and the two infinities count as not finite, so double.MaxValue still
            // passes.
            if (double.IsPositiveInfinity(value)) { return false; }
            if (double.IsNegativeInfinity(value)) { return false; }
            if (double.IsNaN(value)) { return false; }

            return true;
        }

        /// <summary>
        /// Wandelt den nullable-Wert in einen positiven nullable-Wert um.
        /// </summary>
        /// <param name="value">Nullable-Wert.</param>
        /// <returns>Positiver nullable-Wert</returns>
        public static double? ToPositive(this double? value)
        {
            if (value.HasValue)
            {
                value = value.Value.ToPositive();
            }

            return value;
        }

        /// <summary>
        /// Wandelt den Wert in einen positiven Wert um.
        /// </summary>
        /// <param name="value">Wert.</param>
        /// <returns>Positiver Wert</returns>
        public static double ToPositive(this double value)
        {
            // -0.0 and NaN are returned unchanged because neither compares below zero.
            if (value < 0)
            {
                return value * -1;
            }

            return value;
        }

        /// <summary>
        /// Wandelt den nullable-Wert in einen negativen nullable-Wert um.
        /// </summary>
        /// <param name="value">Nullable-Wert.</param>
        /// <returns>Negativer nullable-Wert</returns>
        public static double? ToNegative(this double? value)
        {
            if (value.HasValue)
            {
                value = value.Value.ToNegative();
            }

            return value;
        }

        /// <summary>
        /// Wandelt den Wert in einen negativen Wert um.
        /// </summary>
        /// <param name="value">Wert.</param>
        /// <returns>Negativer Wert</returns>
        public static double ToNegative(this double value)
        {
            // 0 and NaN are returned unchanged, so the result is not always strictly negative.
            if (value > 0)
            {
                return value * -1;
            }

            return value;
        }
    }
}
