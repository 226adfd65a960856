using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// Outcome of matching one fingerprint.
    /// </summary>
    public interface IFingerprintResult
    {
        /// <summary>
        /// Decimal, so that threshold comparisons are exact.
        /// </summary>
        decimal Percent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is match.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is match; otherwise, <c>false</c>.
        /// </value>
        bool IsMatch { get; set; }
        /// <summary>
        /// Gets or sets the combination. List of Id or null for dummies.
        /// </summary>
        /// <value>
        /// The combination.
        /// </value>
        List<RegionKeywordCombination> Combination { get; set; }

        /// <summary>
        /// Refers to IFingerprint.Id.
        /// </summary>
        int FingerprintId { get; set; }
    }
}
