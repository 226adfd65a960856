/*
 * Serializable tally for one field: two counts plus the regions sorted into equal and not-equal
 * lists. The lists start empty, and nothing here keeps the counts in step with the list lengths.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    [System.Serializable]
    public class FieldCounter
    {
        public int Found { get; set; }
        public int FoundEqual { get; set; }

        private List<FieldRegionForCounter> _equalFields = new List<FieldRegionForCounter>();
        public List<FieldRegionForCounter> EqualFields { get { return _equalFields; } set { _equalFields = value; } }

        private List<FieldRegionForCounter> _notEqualFields = new List<FieldRegionForCounter>();
        public List<FieldRegionForCounter> NotEqualFields { get { return _notEqualFields; } set { _notEqualFields = value; } }
    }
}
