using valreza.AF.Common.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Translation;
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    /// <summary>
    /// a class representing one column in a <see cref="LineItemDataTable">see LineItemDataTable</see>
    /// </summary>
    [Serializable]
    public class LineItemDataColumn : IDisposable, IEnumerable<LineItemDataCell>, IEquatable<LineItemDataColumn>, IComparable
    {
        /// <summary>
        /// string presentation of the LineItemDataColumn as String
        /// </summary>
        /// <returns>the name of this column</returns>
        public override string ToString()
        {
            return "Column : " + columnName;
        }
        string columnName;
        FieldType fieldType;
        public List<LineItemDataCell> LinkedDataCells
        {
            get
            {
                // The lazy creation is locked so that two threads cannot each install a different
                // new list.
                lock (this)
                {
                    if (linkedDataCells == null)
                        linkedDataCells = new List<LineItemDataCell>();
                    return linkedDataCells;
                }
            }
            // A null may be assigned here; the getter then replaces it with an empty list on the
            // next read.
            set { linkedDataCells = value; }
        }
        List<LineItemDataCell> linkedDataCells = new List<LineItemDataCell>();

        /// <summary>
        /// this columns parents table
        /// </summary>
        public LineItemDataTable DataTable { get; set; }
 
        /// <summary>
        /// the name of this column, like entered in the definiton
        /// </summary>
        public string ColumnName { get { return FieldName; } set { FieldName = value; } }

        public string FieldName { get { return columnName; } set { columnName = value; } }
        /// <summary>
        /// the type of the data that must be parsed (currently this program supports only String and Decimal  )
        /// </summary>
        public FieldType FieldType { get { return fieldType; } set { fieldType = value; } }
        RecognitionResult linkedHeader;
        /// <summary>
        /// if this LineItDataColumn has been linked to a sample object
        /// a Reference to this smaple Item  will be stored
        /// </summary>
        public RecognitionResult LinkedHeader
        {
            get
            {
                return linkedHeader;
            }
            set
            {
                linkedHeader = value;
            }
        }
        RecognitionResult relatedAmountField;

        public RecognitionResult RelatedAmountField
        {
            get { return relatedAmountField; }
            set { relatedAmountField = value; }
        }

        /// <summary>
        /// first page where one ore more Cells of this column are linked to a sample
        /// </summary>
        public int FirstPage
        {
            get
            {
                // Returns -1 when there are no cells, so callers must treat -1 as "no page".
                if (linkedDataCells != null && linkedDataCells.Count > 0)
                {
                    return linkedDataCells.Min(c => c.Page);
                }
                else
                    return -1;
            }
        }
        /// <summary>
        /// last  page where one ore more Cells of this column are linked to a sample
        /// </summary>
        public int LastPage
        {
            get
            {
                if (linkedDataCells != null && linkedDataCells.Count > 0)
                {
                    return linkedDataCells.Max(c => c.Page);
                }
                else
                    return -1;

            }
        }

        public System.Drawing.Rectangle Region(int page)
        {
            // Only cells on the given page with a non-empty region count; if there are none the
            // result is Rectangle.Empty, which CompareTo uses as its "no position" marker.
            if (linkedDataCells != null && linkedDataCells.Count > 0 && linkedDataCells.Where(c => c.Page == page && c.Region != System.Drawing.Rectangle.Empty).Any())
            {
                var col = linkedDataCells.Where(v => v.Page == page && v.Region != System.Drawing.Rectangle.Empty);
                // The rectangle is the union of the cell regions, e.g. cells (10,50,30,12) and
                // (12,70,40,12) give Left 10, Top 50, Right 52, Bottom 82, so (10,50,42,32).
                int t = col.Min(c => c.Region.Y);
                int l = col.Min(c => c.Region.Left);
                int r = col.Max(c => c.Region.Right);
                int b = col.Max(c => c.Region.Bottom);
                int top = col.Min(c => c.Region.Top);
                int height = b - top;
                int width = r - l;
                return new System.Drawing.Rectangle(l, t, width, height);
            }
            else
                return System.Drawing.Rectangle.Empty;
        }
        /// <summary>
        /// the number of Cells in this Column
        /// </summary>
        public int CellCount
        {
            // Reads the field directly, unlike LinkedDataCells, so this throws if the list was set
            // to null.
            get { return linkedDataCells.Count; }
        }
        /// <summary>
        /// all cells that are filled
        /// </summary>
        public int FilledCellCount
        {
            get
            {
                // Null cells and cells whose text is null or empty are not counted.
                return linkedDataCells.Count(c => c != null && c.Text != null && c.Text != "");

            }
        }
        /// <summary>
        /// Disposes this <see cref="LineItemDataColumn" />
        /// </summary>
        public void Dispose()
        {
            // Each cell's Dispose is expected to take itself out of this list; the loop always
            // reads index 0 and only ends once the list is empty.
            while (linkedDataCells.Count > 0)
            {
                var c = linkedDataCells[0];
                c.Dispose();
            }
            // The table link is cleared only after all cells are gone, so cells can still reach
            // the table while they dispose.
            DataTable = null;
        }
        /// <summary>
        /// readonly access to all cells contain in thos column
        /// </summary>
        /// <returns></returns>
        public IEnumerator<LineItemDataCell> GetEnumerator()
        {
            foreach (LineItemDataCell cell in linkedDataCells)
            {
                yield return cell;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (LineItemDataCell cell in linkedDataCells)
            {
                yield return cell;
            }
        }

        #region IEquatable<LineItemDataColumn> Member

        /// <summary>
        /// compares the name and the cells of both columns
        /// </summary>
        /// <param name="other">the other collumn to compare</param>
        /// <returns>true if both have the same name and equal cells, else false</returns>
        public bool Equals(LineItemDataColumn other)
        {
            if (other == null)
            {
                return false;
            }
            else if (this == other)
                return true;
            // Column names are compared with ordinal string equality, so the comparison is
            // case-sensitive.
            if (columnName != other.columnName)
            {
                return false;
            }
            else if (!(CellCount == other.CellCount))
            {
                return false;
            }
            else
            {
                // Cells are paired by the index of their parent row, not by list position, so the
                // two lists may be in different orders.
                for (int i = 0; i < linkedDataCells.Count; i++)
                {
                    LineItemDataCell c = linkedDataCells[i];
                    // When the other column has no cell for that row, d is null and c.Compare
                    // decides the outcome.
                    var d = other.linkedDataCells.FirstOrDefault(cp => cp.ParentRow.Index == c.ParentRow.Index);

                    if (!c.Compare(d))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        IEnumerator<LineItemDataCell> IEnumerable<LineItemDataCell>.GetEnumerator()
        {
            foreach (LineItemDataCell cell in linkedDataCells)
            {
                yield return cell;
            }
        }

        #endregion
        /// <summary>
        /// test if this column is left to the given one on the first page of this table
        /// can be used for sorting
        /// compare for sorting
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>i.e. left => less right => greater</returns>
        public int CompareTo(object obj)
        {
            // The argument is named left and this instance right, so the sign is reversed from the
            // usual convention: a column further right than this one gives -1.
            var left = (LineItemDataColumn)obj;
            var right = (LineItemDataColumn)this;


            // Positions are first taken on the page of the table's first row; with no rows all
            // columns compare equal.
            if (DataTable.Rows.Count == 0)
                return 0;
            var pg = DataTable.Rows[0].Page;
            var leftRect = left.Region(pg);
            var rightRect = right.Region(pg);
            if (leftRect == System.Drawing.Rectangle.Empty || rightRect == System.Drawing.Rectangle.Empty)
            {
                //try to compare using first cell
                LineItemDataRow r = DataTable.Rows.FirstOrDefault(c => c[left.columnName] != null //no deref
                    && c[right.columnName] != null
                    && c[left.columnName].Region != System.Drawing.Rectangle.Empty
                    && c[right.columnName].Region != System.Drawing.Rectangle.Empty);
                if (r != null)
                {
                    leftRect = left.Region(r.Page);
                    rightRect = right.Region(r.Page);
                }
            }

            // A column without a region sorts before one that has a region; two columns without
            // regions compare equal.
            if (leftRect == System.Drawing.Rectangle.Empty)
            {
                if (rightRect != System.Drawing.Rectangle.Empty)
                    return 1;
                return 0;
            }
            else if (rightRect == System.Drawing.Rectangle.Empty)
            {
                return -1;
            }
            else if (leftRect.Left > rightRect.Left)
            {
                return -1;
            }
            else if (leftRect.Left < rightRect.Left)
            {
                return 1;
            }
            return 0;
        }

        [Obsolete("Use FieldId")]
        int LearningId { get; set; }
        int _fieldId;
        /// <summary>
        /// if this column is linked with a trained field
        /// the field2 id will be stored here
        /// </summary>
        public int FieldId
        {
            get
            {

                // A field id of zero or below falls back to the obsolete LearningId, so values
                // stored through the old property are still returned.
                if (_fieldId <= 0)
                    _fieldId = LearningId;
                return _fieldId;
            }
            set
            {
                // Both stores are written, so reads through either property give the same id.
                LearningId = value;
                _fieldId = value;
            }
        }


        /// <summary>
        /// gets or sets the internal name of the table <see cref="Common.Learning.TableField.Name"/>
        /// </summary>
        public string InternalNameOfField { get; set; }
        /// <summary>
        /// gets or sets the internal name of the table <see cref="Common.Learning.TableField2.VisualInterpretation"/>
        /// </summary>
        public List<string> InternalNameOfFieldType
        {
            get
            {
                // Created on first read, so callers never get null even when null was assigned.
                return _internalNameOfFieldType ?? (_internalNameOfFieldType = new List<string>());
            }
            set { _internalNameOfFieldType = value; }
        }

        List<string> _internalNameOfFieldType;

        /// <summary>
        /// This member is marked as an error for callers, and its body always throws
        /// NotSupportedException.
        /// </summary>
        [Obsolete("Problem nicht ohne weiteres möglich da ref Zyklus!", true)]
        public LineItemDataColumn Clone()
        {
            var r = new LineItemDataColumn();
            r.ColumnName = this.ColumnName;
            r.FieldId = FieldId;
            throw new NotSupportedException();
        }
    }

}
