using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using System.Xml.Serialization;

namespace valreza.CaptureThis.Common.Training
{
    /// <summary>
    /// Event data carrying the OCR items found in empty regions. CanContain stays false until a
    /// handler sets it.
    /// </summary>
    public class ItemsInEmptyRegionsFoundEventArgs : EventArgs
    {
        private List<OcrItem> _ocrItems;

        public List<OcrItem> OcrItems
        {
            get { return _ocrItems; }
            set { _ocrItems = value; }
        }

        public bool CanContain { get; set; }

        public ItemsInEmptyRegionsFoundEventArgs(List<OcrItem> ocrItems)
        {
            // The list reference is stored as passed, not copied, and null is accepted.
            OcrItems = ocrItems;
        }
    }
}
