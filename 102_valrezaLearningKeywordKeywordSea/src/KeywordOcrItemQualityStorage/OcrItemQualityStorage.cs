using System;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Keyword.KeywordSearch.KeywordOcrItemQualityStorage {
    /// <summary>
    /// Contains a ocr item and it's quality.
    /// </summary>
    public class OcrItemQualityStorage {
        /// <summary>
        /// Gets the ocr item.
        /// </summary>
        /// <value>
        /// The ocr item.
        /// </value>
        private readonly OcrItem ocrItem;
        public OcrItem OcrItem {
            get {
                return ocrItem;
            }
        }

        /// <summary>
        /// Gets or sets the quality.
        /// </summary>
        /// <value>
        /// The quality.
        /// </value>
        private double _quality;
        public double Quality {
            get {
                return _quality;
            }
            set {
                _quality = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OcrItemQualityStorage"/> class.
        /// </summary>
        /// <param name="ocrItem">The ocr item.</param>
        /// <param name="quality">The quality.</param>
        /// <exception cref="ArgumentNullException">OcrItem cannot be null</exception>
        public OcrItemQualityStorage(OcrItem ocrItem, double quality) {
            // The item is required so that the OcrItem property and ToString can use it without
            // checks.
            if (ocrItem == null)
                throw new ArgumentNullException("ocrItem", "OcrItem cannot be null");
            this.ocrItem = ocrItem;
            // Quality stays mutable and is the only value StorageComparer sorts by.
            _quality = quality;
        }

        /// <summary>
        /// Returns the item and quality as printable.
        /// </summary>
        /// <returns>The item and quality.</returns>
        public override string ToString() {
            // The item is formatted through its own ToString.
            return string.Format("Item: {0}, Quality: {1}", OcrItem, Quality);
        }
    }
}
