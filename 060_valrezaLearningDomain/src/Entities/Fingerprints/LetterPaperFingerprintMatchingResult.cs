/*
 * Collects the outcome of matching a letter paper fingerprint: whether it matched, the
 * DmsMatchingResultV2 for several page selections, the fingerprint that matched, a test
 * fingerprint, an optional shift, a scale factor and a timing value for each step. It is a plain
 * serializable container with no logic of its own.
 */
using System;
using System.Drawing;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.Learning.Domain.Entities.Fingerprints
{
    /// <summary>
    /// Whether a letter paper fingerprint matched, which variant matched, and the times (ms) that
    /// loading the pages and each variant took.
    /// </summary>
    [Serializable]
    public class LetterPaperFingerprintMatchingResult
    {
        /// <summary>
        /// Database is the only named value, and as the first member it is also what
        /// FingerprintFrom holds by default.
        /// </summary>
        public enum MatchingFrom
        {
            Database
        }

        public MatchingFrom FingerprintFrom { get; set; }
        public bool Matched { get; set; }
        public bool PreInitialized { get; set; }
        public long TimeInitializing { get; set; }
        public long TimeMatching { get; set; }
        public long TimeMatching2ff { get; set; }
        public long TimeMatchingAllPages { get; set; }
        public long TimeMatchingFirstPage { get; set; }
        public long TimeMatchingForPages { get; set; }
        public DmsMatchingResultV2 ResultForPages { get; set; }
        public DmsMatchingResultV2 ResultForFirstPage { get; set; }
        public DmsMatchingResultV2 ResultForAllPages { get; set; }
        public DmsMatchingResultV2 ResultForFingerprint { get; set; }
        public IDmsVectorFingerprint MatchingFingerprint { get; set; }
        /// <summary>
        /// This is nullable so that the absence of a shift can be told apart from a zero shift of
        /// (0,0).
        /// </summary>
        public Point? ShiftingConstantsNullable { get; set; }
        public double ScalingFactor { get; set; }
        public LetterPaperFingerprint TestFingerprint { get; set; }
    }
}
