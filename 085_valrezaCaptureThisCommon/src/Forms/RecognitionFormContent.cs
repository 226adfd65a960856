/*
 * Holds a template's recognition setup as two dictionaries keyed by int: field containers and
 * line-item grids, plus a ConvertTwips flag. Clone builds a deep copy by cloning each entry.
 * CompareTo checks that both dictionaries have the same keys and that the entries compare equal.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Forms;
using System.Windows;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.PageOcr;


namespace valreza.CaptureThis.Common.Forms
{
    [Serializable()]
    public class RecognitionFormContent : ICloneable
    {
        private Dictionary<int, FieldContainer> fieldContainer = new Dictionary<int,FieldContainer>();
        private Dictionary<int, Grid> grid = new Dictionary<int, Grid>();
        private bool convertTwips = false;

        public bool ConvertTwips
        {
            get { return convertTwips; }
            set { convertTwips = value; }
        }

        public Dictionary<int, FieldContainer> FieldContainer
        {
            get { return fieldContainer; }
            set { fieldContainer = value; }
        }

        public Dictionary<int, Grid> Grid
        {
            get { return grid; }
            set { grid = value; }
        }

        /// <summary>
        /// A null dictionary on this instance is skipped, so the clone keeps its own empty
        /// dictionary instead of null. ConvertTwips is not copied, and the clone keeps the default
        /// false.
        /// </summary>
        public object Clone()
        {
            RecognitionFormContent clone = new RecognitionFormContent();

            if (fieldContainer != null)
            {
                foreach (KeyValuePair<int, FieldContainer> f in fieldContainer)
                {
                    clone.fieldContainer.Add(f.Key, (FieldContainer)f.Value.Clone());
                }
            }

            if (grid != null)
            {
                foreach (KeyValuePair<int, valreza.CaptureThis.Common.Recognition.LineItems.Grid> f in grid)
                {
                    clone.grid.Add(f.Key, (valreza.CaptureThis.Common.Recognition.LineItems.Grid)f.Value.Clone());
                }
            }

            return clone;
        }

        /// <summary>
        /// Checks counts first, then for each key asks the other side's entry to compare itself
        /// against this entry. ConvertTwips plays no part in the result. Requires other and both
        /// dictionaries on each side to be non-null.
        /// </summary>
        public bool CompareTo(RecognitionFormContent other)
        {
            if (fieldContainer.Count != other.fieldContainer.Count)
                return false;

            if (grid.Count != other.grid.Count)
                return false;

            foreach (KeyValuePair<int, FieldContainer> f in fieldContainer)
            {
                if (!other.fieldContainer.ContainsKey(f.Key))
                    return false;

                if (!other.fieldContainer[f.Key].CompareTo(f.Value))
                    return false;
            }

            foreach (KeyValuePair<int, Grid> f in grid)
            {
                if (!other.grid.ContainsKey(f.Key))
                    return false;

                if (!other.grid[f.Key].CompareTo(f.Value))
                    return false;
            }

            return true;
        }
    }
}
