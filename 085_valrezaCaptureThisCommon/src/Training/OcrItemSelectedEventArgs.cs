/*
 * Event data for choosing an OCR item for a named field. It carries the item, the last selected
 * rectangle and whether the choice came from a mouse-up. Every value can be written after
 * construction. AbortSelection is the one value the constructor does not take; it starts false
 * until a handler sets it.
 */
using System;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using System.Xml.Serialization;

namespace valreza.CaptureThis.Common.Training
{
    public class OcrItemSelectedEventArgs : EventArgs
    {
        private bool _fromMouseUp;
        private bool abortSelection;
        private string _displayNameOfField;
        private OcrItem _ocrItem;
        /// <summary>
        /// Rectangle is a struct, so this field holds its own copy of the region passed in, and
        /// changing the caller's rectangle later does not affect it.
        /// </summary>
        private Rectangle _lastselectedRegion;

        public OcrItemSelectedEventArgs(string displayNameOfField, OcrItem ocrItem, Rectangle lastSelectedRegion, bool fromMouseUp)
        {
            _lastselectedRegion = lastSelectedRegion;
            _displayNameOfField = displayNameOfField;
            _ocrItem = ocrItem;
            _fromMouseUp = fromMouseUp;
        }

        public bool FromMouseUp
        {
            get { return _fromMouseUp; }
            set { _fromMouseUp = value; }
        }

        public bool AbortSelection
        {
            get { return abortSelection; }
            set { abortSelection = value; }
        }

        public string DisplayNameOfField
        {
            get { return _displayNameOfField; }
            set { _displayNameOfField = value; }
        }

        public OcrItem Item
        {
            get { return _ocrItem; }
            set { _ocrItem = value; }
        }

        public Rectangle LastSelectedRegion
        {
            get { return _lastselectedRegion; }
            set { _lastselectedRegion = value; }
        }

    }
}
