using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Classification
{
    /// <summary>
    /// The ClassificationDocType interface.
    /// </summary>
    public interface IClassificationDocType
    {
        /// <summary>
        /// Gets or sets the document type.
        /// </summary>
        string DocType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether valid that this ClassificationDocType is valid (For
        /// Document Types this means that no page returned a veto).
        /// </summary>
        bool Valid { get; set; }

        /// <summary>
        /// Gets or sets the percent, that equals valid combination of pages divided by number of pages
        /// </summary>
        double Percent { get; set; }

        /// <summary>
        /// Gets or sets the SubTypes.
        /// </summary>
        List<IClassificationDocType> SubTypes { get; set; }

        /// <summary>
        /// Gets or sets the UniqueFeatures.
        /// </summary>
        int UniqueFeatures { get; set; }

        /// <summary>
        /// Gets or sets the FeatureCount.
        /// </summary>
        int FeatureCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether found setting.
        /// </summary>
        bool FoundSetting { get; set; }

        /// <summary>
        /// Gets or sets the dokument type of the parent dokumnent type.
        /// </summary>
        string ParentType { get; set; }
    }
}
