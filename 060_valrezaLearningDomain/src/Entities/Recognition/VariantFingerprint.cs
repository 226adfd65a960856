using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Fingerprints;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// A layout variant of a supplier's documents: its fingerprint and the doctype fingerprints
    /// learnt for it.
    /// </summary>
    [Serializable]
    public class VariantFingerprint : EntityBase
    {
        public int FingerprintId { get; set; }

        public int SupplierId { get; set; }

        public IFingerprint Fingerprint { get; set; }

        /// <summary>
        /// The name of the variant's fingerprint (used by the QA, 037).
        /// </summary>
        public string Name => Fingerprint?.Name;

        public List<DoctypeFingerprint> DoctypeFingerprints { get; set; } = new List<DoctypeFingerprint>();
    }
}
