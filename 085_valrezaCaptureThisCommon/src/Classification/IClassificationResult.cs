using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Classification
{
    /// <summary>
    /// Describes the result of a classification process
    /// </summary>
    public interface IClassificationResult
    {
        /// <summary>
        /// Gets or sets de DocType.
        /// </summary>
        IClassificationDocType DocType { get; set; }

        /// <summary>
        /// Gets a value indicating whether valid.
        /// True if all pages in the file are valid and have the same doctype
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Gets or sets detailed Result for the pages in the file
        /// </summary>
        List<IClassificationPageResult> PageResults { get; set; }
    }
}
