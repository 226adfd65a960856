/*
 * Shaped like the DMS vector fingerprint but without the X and Y totals: keywords, lower-case
 * copies, OCR items, two-level vectors and parameters.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Fingerprints
{
    public interface IDmsVectorSupplierFingerprint : IFingerprint
    {
        double DefinedVectors { get; }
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
