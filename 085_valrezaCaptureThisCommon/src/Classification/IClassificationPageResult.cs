using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Classification
{
    /// <summary>
    /// Describes the result of the classification of a page
    /// </summary>
    public interface IClassificationPageResult
    {
        /// <summary>
        /// Gets the DocType.
        /// </summary>
        IClassificationDocType DocType { get; }

        /// <summary>
        /// Gets a value indicating whether valid.
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Gets or sets the possible doctypes for that page
        /// </summary>
        List<IClassificationDocType> PossibleDoctypes { get; set; }

        /// <summary>
        /// Gets or sets the name of the File that was analyzed
        /// </summary>
        string Filename { get; set; }

        /// <summary>
        /// Gets or sets the page in the file that was analyzed
        /// </summary>
        int Page { get; set; }

        /// <summary>
        /// Gets the results that were directly produced by the
        /// classifier objects
        /// </summary>
        List<string> ClassifierResults { get; }

        /// <summary>
        /// The insert.
        /// </summary>
        /// <param name="classificationPage">
        /// The classification page.
        /// </param>
        void Insert(string classificationPage);
    }
}
