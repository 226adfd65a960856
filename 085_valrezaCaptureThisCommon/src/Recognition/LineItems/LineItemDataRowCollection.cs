/*
 * Holds an ordered list of line-item rows for one table and keeps each row's back-links to its
 * owning collection and table in step as rows are added, inserted, moved or removed. Removing a
 * row moves it into the table's deleted-rows table, which is built on first use with copies of the
 * columns so that deleted rows keep their cell-to-column links. Set DataTable before adding rows,
 * because Add and InsertAt copy its current value onto each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class LineItemDataRowCollection: IEnumerable<LineItemDataRow>
	{
        List<LineItemDataRow> rows = new List<LineItemDataRow>();

        public LineItemDataTable DataTable { get; set; }

        public IEnumerator<LineItemDataRow> GetEnumerator()
        {
            foreach (LineItemDataRow row in rows)
            {
                yield return row;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (LineItemDataRow row in rows)
            {
                yield return row;
            }
        }
        public int Count
        {
            get
            {
                if (rows == null) return 0;
                return rows.Count;
            }
        }

        /// <summary>
        /// An index at or past Count yields null instead of throwing, but a negative index still
        /// throws from the list.
        /// </summary>
        public LineItemDataRow this[int index]
        {
            get
            {
                if(rows.Count > index)
                {
                    return rows[index];
                }
                return null;
            }
        }
        /// <summary>
        /// Rejects null and any row already present, using the list's equality check. It then links
        /// the row to this collection and to the collection's current DataTable.
        /// </summary>
        public void Add(LineItemDataRow row)
        {
            if (row == null) throw new ArgumentNullException("row");

            if (rows.Contains(row))
                throw new ArgumentException("This row already exists in the collection", "row");
            rows.Add(row);
            row.DataTable = DataTable;
            row.LinkedRowCollection = this;
        }

        /// <summary>
        /// Empties the list without clearing the rows' back-links.
        /// </summary>
        public void Clear()
        {
            rows.Clear();
        }
        public int IndexOf(LineItemDataRow row)
        {
            return rows.IndexOf(row);
        }
        /// <summary>
        /// Concatenates each row's line numbers for the page in row order, and keeps duplicates
        /// across rows.
        /// </summary>
        public IEnumerable<int> Lines(int page)
        {
            return rows.SelectMany(v => v.Lines(page), (v, x) => x);
        }

        /// <summary>
        /// pos counts from the list after the row is removed, so moving A to position 2 in [A, B,
        /// C] gives [B, C, A].
        /// </summary>
        public void ChangeIndex(LineItemDataRow row, int pos)
        {
            if(!rows.Contains(row))
            {
                throw new ArgumentException("row");
            }
            rows.Remove(row);
            InsertAt(row, pos);
        }

        /// <summary>
        /// Uses the default comparer, so LineItemDataRow must implement IComparable, or List.Sort
        /// throws InvalidOperationException.
        /// </summary>
        public void SortRows()
        {
            if(this.rows != null && this.rows.Count > 1)
            {
                rows.Sort();
            }
        }
        
        public void InsertAt(LineItemDataRow row, int pos)
        {
            if (rows.Contains(row))
                throw new ArgumentException("row");
            rows.Insert(pos, row);
            row.LinkedRowCollection = this;

            row.DataTable = DataTable;
        }
        /// <summary>
        /// Does nothing if the row is not present. Otherwise DataTable must be set, because
        /// DataTable.DeletedRowsTable is created on first use with a copy of every column, matched
        /// by name.
        /// </summary>
        public void Remove(LineItemDataRow row)
        {
            if (rows.Remove(row))
            {
                row.LinkedRowCollection = null;
                row.DataTable = null;
                if(DataTable.DeletedRowsTable == null)
                {
                    DataTable.DeletedRowsTable = new LineItemDataTable();
                    foreach(LineItemDataColumn col in DataTable.Columns)
                    {
                        if(DataTable.DeletedRowsTable.Columns[col.ColumnName] == null)
                        {
                            DataTable.DeletedRowsTable.Columns.Add(col.ColumnName, col.InternalNameOfField, col.InternalNameOfFieldType, col.FieldId);
                        }
                    }
                }
                // Each cell is re-pointed at the deleted table and at that table's column of the
                // same name, and the column is added if it is missing.
                foreach(LineItemDataCell cell in row.LinkedDataCells)
                {
                    cell.DataTable = DataTable.DeletedRowsTable;
                    if (cell.ParentColumn != null)
                    {
                        LineItemDataColumn parentColumn = DataTable.DeletedRowsTable.Columns[cell.ParentColumn.ColumnName];
                        if (parentColumn == null)
                        {
                            parentColumn = DataTable.DeletedRowsTable.Columns.Add(cell.ParentColumn.ColumnName, cell.ParentColumn.InternalNameOfField, cell.ParentColumn.InternalNameOfFieldType, cell.ParentColumn.FieldId);
                        }
                        cell.ParentColumn = parentColumn;
                    }
                }
                // Adding to the deleted table's row collection links the row, which was unlinked
                // above, to that collection.
                DataTable.DeletedRowsTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Disposes the row and drops it without moving it to the deleted table. An index at or
        /// past Count is ignored.
        /// </summary>
        public void RemoveAt(int index)
        {
            if(rows.Count > index)
            {
                rows[index].Dispose();
                rows.RemoveAt(index);                
            }
        }

        /// <summary>
        /// Returns true only when both collections hold the same number of rows and each row
        /// compares equal to the row at the same position.
        /// </summary>
        public bool Compare(LineItemDataRowCollection other)
        {
            if (other == null)
                return false;

            if (rows.Count != other.rows.Count)
                return false;
            if (rows != null && rows.Count > 0)
            {
                for (int r = 0; r < rows.Count; r++)
                {
                    LineItemDataRow otherRow = other.rows[r];
                    if (!otherRow.Compare(rows[r]))
                        return false;

                }
            }
            return true;
        }


    }
}
