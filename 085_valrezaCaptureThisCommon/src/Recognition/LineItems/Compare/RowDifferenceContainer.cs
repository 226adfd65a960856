/*
 * One row's entry in a table comparison: its row index, an equality flag that starts as true, an
 * optional message, and the list of differing cells. Unlike the table-level container, setting
 * Message here leaves Equal unchanged.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition.LineItems.Compare
{
    [Serializable]
    public class RowDifferenceContainer
    {
        private bool equal = true;
        private string message;

        private int index;

        private List<CellDifferenceContainer> cells = new List<CellDifferenceContainer>();

        public RowDifferenceContainer()
        {
        }

        public RowDifferenceContainer(string message, int index)
        {
            // LineItemDifferenceContainer.ToString prints this index as "Difference in row N".
            this.index = index;
            this.message = message;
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

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public List<CellDifferenceContainer> Cells
        {
            get { return cells; }
            set { cells = value; }
        }
    }
}
