using System;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Ablage zu einem Fingerprint des Briefpapiers (LetterPaperFingerprint.Data).
    /// </summary>
    [Serializable]
    public class MultiPurposeStorage : ICloneable
    {
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
