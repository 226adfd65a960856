using System.Drawing;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Describes one candidate match of an OCR item for a region computed on the page image,
    /// together with flags and the field or static text it was matched to.
    /// </summary>
    public class LearningMatchResult
    {
        #region Fields

        private OcrItem _ocrItem;
        private Rectangle _computedRegionOnImage;
        private int _intersectionDistance;
        private bool _regexMatched;

        #endregion //Fields

        /// <summary>
        /// Only the region is set here. OcrItem stays null, the flags stay false and the ids stay 0
        /// until they are assigned.
        /// </summary>
        public LearningMatchResult(Rectangle computedRegionOnImage)
        {
            _computedRegionOnImage = computedRegionOnImage;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the ocr item.
        /// </summary>
        /// <value>
        /// The ocr item.
        /// </value>
        public OcrItem OcrItem
        {
            get { return _ocrItem; }
            set { _ocrItem = value; }
        }

        /// <summary>
        /// Gets or sets the computed region on image.
        /// </summary>
        /// <value>
        /// The computed region on image.
        /// </value>
        public Rectangle ComputedRegionOnImage
        {
            get { return _computedRegionOnImage; }
            set { _computedRegionOnImage = value; }
        }

        /// <summary>
        /// Gets or sets the intersection distance.
        /// </summary>
        /// <value>
        /// The intersection distance.
        /// </value>
        public int IntersectionDistance
        {
            // The distance is kept as an int, so any fractional distance must be rounded by the
            // caller before it is stored.
            get { return _intersectionDistance; }
            set { _intersectionDistance = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is good.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is good; otherwise, <c>false</c>.
        /// </value>
        public bool IsGood { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [regex matched].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [regex matched]; otherwise, <c>false</c>.
        /// </value>
        public bool RegexMatched
        {
            get { return _regexMatched; }
            set { _regexMatched = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is static.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is static; otherwise, <c>false</c>.
        /// </value>
        public bool IsStatic { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance is undefined.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is undefined; otherwise, <c>false</c>.
        /// </value>
        public bool IsUndefined { get; set; }

        /// <summary>
        /// Gets or sets the field id.
        /// </summary>
        /// <value>
        /// The field id.
        /// </value>
        public int FieldId { get; set; }

        /// <summary>
        /// Gets or sets the static text id.
        /// </summary>
        /// <value>
        /// The static text id.
        /// </value>
        public int StaticTextId { get; set; }


        /// <summary>
        /// Gets or sets the text of the ocr items normalized,. so that only the information relevant for the field remains.
        /// </summary>
        /// <value>
        /// The ocr items normalized.
        /// </value>
        public string NormalizedText { get; set; }
        #endregion //Properties

        public override string ToString()
        {
            // This throws if OcrItem has not been assigned, so it must not be called, for example
            // by a debugger display or a log statement, before the item is set.
            return string.Format("OCRItem: {0}", _ocrItem.Text);
        }
    }
}
