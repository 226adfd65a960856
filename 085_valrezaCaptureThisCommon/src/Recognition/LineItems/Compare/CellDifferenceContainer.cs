/*
 * Holds one cell-level mismatch from a line-item comparison: the column, an optional message, the
 * two compared texts and an equality flag that starts as true. The parameterised constructor does
 * not change that flag. LineItemDifferenceContainer.ToString prints each cell through this class's
 * ToString.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition.LineItems.Compare
{
    [Serializable]
    public class CellDifferenceContainer
    {
        private bool equal = true;
        private string message;
        private string columnName;

        private string text1;
        private string text2;

        /// <summary>
        /// Only the second text is quoted. Text1 "5" and Text2 "6" give 5 != '6'. Text1 "5" with an
        /// empty Text2 gives 5 != ''. An empty Text1 falls back to the default object text,
        /// whatever Text2 holds.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(text1)
                && !string.IsNullOrEmpty(text2))
            {
                return Text1 + " != '" + text2 + "'";
            }
            if (!string.IsNullOrEmpty(text1))
            {
                return Text1 + " != ''";
            }
            return base.ToString();
        }

        public CellDifferenceContainer()
        {
        }

        public CellDifferenceContainer(string message, string columnName)
        {
            this.message = message;
            this.columnName = columnName;
        }

        public bool Equal
        {
            get { return equal; }
            set { equal = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public string Text1
        {
            get { return text1; }
            set { text1 = value; }
        }

        public string Text2
        {
            get { return text2; }
            set { text2 = value; }
        }
    }
}
