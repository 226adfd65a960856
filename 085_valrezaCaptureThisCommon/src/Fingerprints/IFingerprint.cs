using valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Fingerprints
{
    /// <summary>
    /// this interface covers all fingerprint clasess
    /// </summary>
    public interface IFingerprint : ICloneable
    {
        /// <summary>
        /// Gets or sets the id of the release (may be another version than that one, that belongs to this fingerprint)
        /// </summary>
        /// <value>
        /// The release id.
        /// </value>
        int ReleaseId { get; set; }

        /// <summary>
        /// Gets or sets the name of the fingerprint
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the id of the assigned file (may be another file). <br />
        /// ATTENTION: Is '0' for the LetterPaperFingerprint (always)
        /// </summary>
        /// <value>
        /// The file id.
        /// </value>
        int FileId { get; set; }

        /// <summary>
        /// Gets or sets the profile id. For the lettter paper fingerprint, this is ZERO always.
        /// </summary>
        /// <value>
        /// The profile id.
        /// </value>
        int ProfileId { get; set; }

        bool Active { get; set; }

        int Id { get; set; }

        DateTime LastChangeOn { get; set; }
        /// <summary>
        /// Implementations prepare their state here, apart from construction.
        /// </summary>
        void Initialize();

        /// <summary>
        /// needs to be set to true, if the fingerprint does not contain ocr data
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is dummy; otherwise, <c>false</c>.
        /// </value>
        bool IsDummy { get; set; }

        bool Deleted { get; set; }
        
        /// <summary>
        /// Compares content, as opposed to reference equality or Id.
        /// </summary>
        bool ContentsEqual(IFingerprint other);

        /// <summary>
        /// Gives the OCR items a matcher can read. Dummy fingerprints carry no OCR data.
        /// </summary>
        IEnumerable<OcrItem> GetOcrItems();
    }
}
