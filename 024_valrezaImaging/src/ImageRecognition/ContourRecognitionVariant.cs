/*
 * Bit flags selecting contour recognition variants, which can be combined with bitwise OR.
 */
using System;

namespace valreza.Imaging.ImageRecognition
{
    /// <summary>
    /// Each variant has its own bit, so VarianteA1 | VarianteB1 is 5, and None (0) selects no
    /// variant.
    /// </summary>
    [Flags]
    public enum ContourRecognitionVariant
    {
        None = 0,
        VarianteA1 = 1 << 0,
        VarianteA2 = 1 << 1,
        VarianteB1 = 1 << 2,
        VarianteB2 = 1 << 3
    }
}
