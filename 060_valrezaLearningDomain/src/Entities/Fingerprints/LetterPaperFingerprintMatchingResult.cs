using System;

namespace valreza.Learning.Domain.Entities.Fingerprints
{
    /// <summary>
    /// Whether a letter paper fingerprint matched, with the time it took.
    /// </summary>
    [Serializable]
    public class LetterPaperFingerprintMatchingResult
    {
        public bool Matched { get; set; }
        public bool PreInitialized { get; set; }
        public TimeSpan TimeInitializing { get; set; }
        public TimeSpan TimeMatching { get; set; }
    }
}
