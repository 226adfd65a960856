/*
 * Serializable field record with page, rectangle, value, text and RegionInPixel flag, the same
 * members as FieldRegionForCounter plus a Name.
 */
using System.Drawing;

namespace valreza.CaptureThis.Common.Recognition
{
    [System.Serializable]
    public class SimpleField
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

        public string Name { get; set; }
    }
}
