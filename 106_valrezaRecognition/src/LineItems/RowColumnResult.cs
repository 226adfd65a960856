using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Recognition.LineItems
{
    /// <summary>
    /// The columns found for one row (column name to OCR item), the rules that found them and,
    /// from a learned structure, how well the row fits what was learned.
    /// </summary>
    [Serializable]
    public class RowColumnResult
    {
        private Dictionary<string, OcrItem> columns = new Dictionary<string, OcrItem>();
        private List<Type> rules = new List<Type>();

        /// <summary>
        /// Found columns: column name and its OCR item
        /// </summary>
        public Dictionary<string, OcrItem> Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        /// <summary>
        /// Types of the rules that found the columns
        /// </summary>
        public List<Type> Rules
        {
            get { return rules; }
            set { rules = value; }
        }

        /// <summary>
        /// Items that each start a row of their own (one cell per row)
        /// </summary>
        public List<OcrItem> Rows { get; set; }

        /// <summary>
        /// Fit of the row against the learned structure; null when no learned structure was used
        /// </summary>
        public LearningRowResult LearningRowResult { get; set; }

        /// <summary>
        /// The row holds every column of the structure
        /// </summary>
        public bool GoodRow { get; set; }

        /// <summary>
        /// The OCR lines of the found columns
        /// </summary>
        public IEnumerable<int> Lines
        {
            get
            {
                if (columns == null)
                    return Enumerable.Empty<int>();
                return columns.Values.Where(c => c != null).Select(c => c.Line).Distinct().OrderBy(c => c);
            }
        }

        /// <summary>
        /// Number of OCR lines that the row spans
        /// </summary>
        public int LineCount
        {
            get { return Lines.Count(); }
        }

        /// <summary>
        /// At least one column was found
        /// </summary>
        public bool Valid
        {
            get { return columns != null && columns.Count > 0; }
        }

        public bool ContainsColumn(string columnName)
        {
            return columns != null && columnName != null && columns.ContainsKey(columnName);
        }
    }
}
