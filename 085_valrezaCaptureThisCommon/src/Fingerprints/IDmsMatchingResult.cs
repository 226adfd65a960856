/*
 * Describes the outcome of matching against a DMS vector fingerprint, exposed as
 * IMatchingFingerprint. It holds keyword and vector percentages, both before and after scaling by
 * ScalingFactor, along with IsMatch. It also holds the matched OCR items and similar vectors keyed
 * by two string levels, the pages, and four elapsed-time counters.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Fingerprints
{
    public interface IDmsMatchingResult
    {
        double PercentKeywords { get; set; }
        Dictionary<string, OcrItem[]> EqualItems { get; set; }
        double PercentVectors { get; set; }
        double PercentVectorsAfterScaling { get; set; }
        bool IsMatch { get; set; }
        Dictionary<string, Dictionary<string, List<VectorResult>>> SimilarVectors { get; set; }
        Dictionary<string, Dictionary<string, List<VectorResult>>> SimilarVectorsAfterScaling { get; set; }
        IDmsVectorFingerprint IMatchingFingerprint { get; }
        double ScalingFactor { get; set; }
        /// <summary>
        /// Gets or sets the pages of the document.
        /// </summary>
        /// <value>
        /// The pages of the document.
        /// </value>
        List<int> Pages { get; set; }
        long TimeMainMatching { get; set; }
        long TimeKeywordMatching { get; set; }
        long TimeVectorMatching { get; set; }
        long TimeScalingCalculation { get; set; }
    }
}
