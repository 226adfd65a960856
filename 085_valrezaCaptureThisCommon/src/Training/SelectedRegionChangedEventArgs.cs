/*
 * Event data with one writable rectangle. There is no constructor, so the rectangle is the default
 * empty Rectangle until it is set.
 */
using System;
using System.Drawing;
using valreza.AF.Common.Tools;
using System.Xml.Serialization;

namespace valreza.CaptureThis.Common.Training
{
    public class SelectedRegionChangedEventArgs : EventArgs
    {
        private Rectangle _lastselectedRegion;

        public Rectangle LastSelectedRegion
        {
            get { return _lastselectedRegion; }
            set { _lastselectedRegion = value; }
        }
    }
}
