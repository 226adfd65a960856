/*
 * Holds a piece of text with the page number and rectangle it belongs to, plus optional quick OCR
 * items. It offers a strict test (IsEmpty) and a loose test (IsAnyEmpty) for missing data.
 */
using System;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.CompletionV2.WinForm.Controls
{
    public class TextWithRegionAndPage
    {
        public TextWithRegionAndPage(string text, int page, System.Drawing.Rectangle region, OcrItemQuick[] ocrItemsQuick = null)
        {
            Text = text;
            Page = page;
            Region = region;
            OcrItemsQuick = ocrItemsQuick;
        }

        public string Text { get; set; }
        public int Page { get; set; }
        public System.Drawing.Rectangle Region { get; set; }
        public OcrItemQuick[] OcrItemsQuick { get; set; }

        /// <summary>
        /// True only when Text is exactly "" (null fails), Page is -1 and Region is
        /// Rectangle.Empty. When excludeOcrItems is false, OcrItemsQuick must also be null.
        /// </summary>
        public bool IsEmpty(bool excludeOcrItems = true)
        {
            return this.Text == "" && this.Page == -1 && this.Region == System.Drawing.Rectangle.Empty && (excludeOcrItems || this.OcrItemsQuick == null);
        }

        /// <summary>
        /// True if Text is null or whitespace, or Page is 0 or less, or Region is empty. For
        /// example, Text "abc" with Page 0 counts as empty. A non-null OcrItemsQuick only prevents
        /// the empty-region case when excludeOcrItems is false.
        /// </summary>
        public bool IsAnyEmpty(bool excludeOcrItems = true)
        {
            return ((String.IsNullOrWhiteSpace(this.Text) || this.Page <= 0)) || (this.Region == System.Drawing.Rectangle.Empty && (excludeOcrItems || this.OcrItemsQuick == null));
        }

        public override string ToString()
        {
            return string.Format("Text: '{0}', Page: {1}, Region: {2}", this.Text, this.Page, this.Region);
        }

    }
}
