/*
 * Serializable record of one field occurrence: its page, rectangle, recognized value and text,
 * plus a RegionInPixel flag stored beside the rectangle.
 */
using System.Drawing;

namespace valreza.CaptureThis.Common.Recognition
{
    [System.Serializable]
    public class FieldRegionForCounter
    {
        public int Page { get; set; }
        public Rectangle Region { get; set; }
        public object InternalValue { get; set; }
        public string Text { get; set; }
        private bool _regionInPixel;
        public bool RegionInPixel
        {
            get { return _regionInPixel; }
            set { _regionInPixel = value; }
        }
    }
}
