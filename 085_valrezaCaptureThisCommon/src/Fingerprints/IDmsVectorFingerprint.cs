/*
 * A fingerprint holding OCR items, keywords with their lower-case copies, and vectors keyed by two
 * string levels. It also has read-only DefinedVectors totals overall and for X and Y, and its
 * parameters.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Fingerprints
{
    public interface IDmsVectorFingerprint : IFingerprint
    {
        double DefinedVectors { get; }
        double DefinedXVectors { get; }
        double DefinedYVectors { get; }
        string[] Keywords { get; set; }
        /// <summary>
        /// lower case keywords
        /// </summary>
        string[] LowerCase { get; set; }

        OcrItem[] OcrItems { get; set; }
        Dictionary<string, Dictionary<string, VectorResult>> Vectors { get; set; }
        IDmsParameters Param { get; set; }
    }
}
