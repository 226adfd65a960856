using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.PageOcr.Quick;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.WinForm
{
    /// <summary>
    /// Everything a completion control's <c>SetText</c> takes in one call: the text and its
    /// internal value, where on which page it was found, its validity and source, and whether
    /// events and validation run for this set.
    /// </summary>
    public class SetTextContainer
    {
        public SetTextContainer()
        {
            DisableEvents = true;
            IsPageAndRegionSpecified = true;
        }

        public string Text { get; set; }

        public List<string> Alternatives { get; set; }

        public object InternalValue { get; set; }

        public Field Field { get; set; }

        public Rectangle Region { get; set; }

        public int Page { get; set; }

        /// <summary>
        /// False when the value comes from no place on the document (a search or a default), so
        /// Region and Page are left as they are.
        /// </summary>
        public bool IsPageAndRegionSpecified { get; set; }

        public ValidityContainer Validity { get; set; }

        public RecognitionSource DataSource { get; set; }

        public bool DisableEvents { get; set; }

        public bool DisableValidation { get; set; }

        public bool FromOcrSelect { get; set; }

        public OcrItemQuick[] OcrItemsQuick { get; set; }

        public LookupViewResultForCompletion LookupViewResult { get; set; }

        /// <summary>
        /// Counts this set as a new content for validation, so a validation running for the
        /// previous content does not overwrite the result.
        /// </summary>
        public bool IncrementValidateContentRevision { get; set; }

        public static SetTextContainer Create(string text, List<string> alternatives, object internalValue,
            Rectangle region = default(Rectangle), int page = 0, ValidityContainer validity = null,
            bool disableEvents = true, bool disableValidation = false, bool fromOcrSelect = false,
            OcrItemQuick[] ocrItemsQuick = null)
        {
            return new SetTextContainer
            {
                Text = text,
                Alternatives = alternatives,
                InternalValue = internalValue,
                Region = region,
                Page = page,
                Validity = validity,
                DisableEvents = disableEvents,
                DisableValidation = disableValidation,
                FromOcrSelect = fromOcrSelect,
                OcrItemsQuick = ocrItemsQuick
            };
        }
    }
}
