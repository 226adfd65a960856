/*
 * Collects the differences found for one line-item table as a list of row containers, each holding
 * its cell containers. ToString turns the whole tree into readable text, unless a message has been
 * set, in which case it returns only that message.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition.LineItems.Compare
{
    [Serializable]
    public class LineItemDifferenceContainer
    {
        private bool equal = true;
        private string message;
        private string tableName;

        private List<RowDifferenceContainer> rows = new List<RowDifferenceContainer>();

        public string Message
        {
            get { return message; }
            // Setting any message, even null, also marks the table as unequal. Assigning Equal
            // afterwards can override that.
            set { equal = false; message = value; }
        }

        public bool Equal
        {
            get { return equal; }
            set { equal = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// For table "Items" with row 3 holding one cell (Text1 "5", Text2 "6"), the output is
        /// "Items", a newline, then "Difference in row 3" and a tab followed by "5 != '6'".
        /// </summary>
        public override string ToString()
        {
            string returnString = "";
            if (!string.IsNullOrEmpty(message))
            {
                return message;
            }
            else
            {
                returnString += tableName;
                foreach (var row in rows)
                {
                    // The newline goes in only when something is already written, so a null or
                    // empty table name puts the first row text on the first line.
                    if (!string.IsNullOrEmpty(returnString))
                    {
                        returnString += Environment.NewLine;
                    }
                    returnString += "Difference in row " + row.Index;
                    foreach (var cell in row.Cells)
                    {
                        returnString += "\t" + cell;
                    }
                }
            }
            if (!string.IsNullOrEmpty(returnString))
            {
                return returnString;
            }
            // Reached only when there is no message, no table name and no rows.
            return "Error";
        }

        public List<RowDifferenceContainer> Rows
        {
            get { return rows; }
            set { rows = value; }
        }
    }
}
