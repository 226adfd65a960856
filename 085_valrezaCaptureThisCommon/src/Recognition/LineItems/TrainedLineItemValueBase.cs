/*
 * Base for values learned in training for a line-item column: the column, page, an offset, current
 * and original text, current and original region, plus multi-line flag and line count. FieldId is
 * only another name for ColumnId and shares its storage. OriginalRegion falls back to the current
 * Region until an original is set.
 */
using System;
using System.Drawing;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public abstract class TrainedLineItemValueBase
    {
        private int columnId;
        private int page;
        private int offset;

        private string value;
        private string originalValue;

        private Rectangle region;
        private Rectangle originalRegion;
        private bool multiLine;
        private int lineCount;

        public int ColumnId
        {
            get { return columnId; }
            set { columnId = value; }
        }

        /// <summary>
        /// Writing FieldId changes ColumnId and the reverse, as both use one field.
        /// </summary>
        public int FieldId
        {
            get { return ColumnId; }
            set { ColumnId = value; }
        }

        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        public int OffSet
        {
            get { return offset; }
            set { offset = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public string OriginalValue
        {
            get { return originalValue; }
            set { originalValue = value; }
        }

        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        public Rectangle OriginalRegion
        {
            get
            {
                // An unset original region counts as Rectangle.Empty. With Region (10, 20, 100,
                // 15) and no original assigned, the getter returns (10, 20, 100, 15). Assigning
                // Rectangle.Empty restores that fallback.
                if (originalRegion == Rectangle.Empty)
                {
                    return region;
                }
                return originalRegion;
            }
            set { originalRegion = value; }
        }

        public bool IsMultiLine
        {
            get { return multiLine; }
            set { multiLine = value; }
        }

        public int LineCount
        {
            get { return lineCount; }
            set { lineCount = value; }
        }
    }
}
