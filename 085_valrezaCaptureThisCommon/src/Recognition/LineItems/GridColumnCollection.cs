/*
 * Keeps the ordered columns of one grid and keeps the grid's layout and cells in step when columns
 * are added. Add and InsertAt give the new column a RegionNameIndex one above the grid's current
 * maximum and link it to this collection and the grid. Its X and Width come from a neighbouring
 * column, or it takes the whole grid region, and one cell is created per existing row. DataTable
 * must point at the owning grid before any Add or InsertAt, since both call into it. The list
 * order is what GridColumn.Index reports.
 */
using valreza.CaptureThis.Common.Recognition.LineItems.Compare;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        internal Grid DataTable { get; set; }

        /// <summary>
        /// Contains and Remove on this list go through GridColumn.Equals (IEquatable), which
        /// matches by name and cell contents, not by reference.
        /// </summary>
        private List<GridColumn> columns = new List<GridColumn>();

        /// <summary>
        /// Gibt einen IEnumerator oder IEnumerable zurück.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<GridColumn> GetEnumerator()
        {
            foreach (GridColumn column in columns)
            {
                yield return column;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (GridColumn column in columns)
            {
                yield return column;
            }
        }

        /// <summary>
        /// Sortiert Columns.
        /// </summary>
        public void SortColumns()
        {
            if (columns != null && columns.Count > 1)
            {
                // List.Sort uses GridColumn.CompareTo, which orders columns left to right by the
                // left edge of their cell region; left edges 200 and 100 put the 100 column first.
                // If the grid has no rows every comparison returns 0.
                columns.Sort();
            }
        }

        /// <summary>
        /// Holt Count.
        /// </summary>
        public int Count
        {
            get
            {
                if (columns == null)
                {
                    return 0;
                }
                return columns.Count;
            }
        }

        /// <summary>
        /// Holt column.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GridColumn this[int index]
        {
            get
            {
                return columns[index];
            }
        }

        /// <summary>
        /// Holt column.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public GridColumn this[string columnName]
        {
            get
            {
                // A null or empty name throws; a name with no match returns null, unlike Find,
                // which does no argument check.
                if (string.IsNullOrEmpty(columnName))
                {
                    throw new ArgumentNullException("columnName");
                }
                return columns.FirstOrDefault(c => c.ColumnName == columnName);
            }
        }

        /// <summary>
        /// Fügt ein Element hinzu.
        /// </summary>
        /// <param name="column"></param>
        public void Add(GridColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            // Because Contains is value-based, a distinct column with the same name and equal
            // cells is also rejected.
            if (columns.Contains(column))
            {
                throw new ArgumentException("column");
            }
            int maxRegionNameIndexForColumn = DataTable.GetMaxRegionNameIndexForColumn();
            column.RegionNameIndex = maxRegionNameIndexForColumn + 1;
            column.LinkedColumnCollection = this;
            GridColumn last = null;
            if (columns.Count > 0)
            {
                last = columns.Last();
            }
            // Read before the column is appended; each new cell takes the next number, so a
            // maximum of 7 and three rows gives 8, 9 and 10.
            int regionNameIndex = DataTable.GetMaxRegionNameIndexForCell();
            columns.Add(column);
            if (last != null)
            {
                // The new column takes the right half of the last column: X 50 and Width 200
                // become 50/100 for the last column and 150/100 for the new one. Integer division
                // drops an odd pixel, so 201 gives two widths of 100.
                int wh = last.Width / 2;
                last.Width = wh;
                column.X = last.X + wh;
                column.Width = wh;
            }
            else
            {
                column.X = DataTable.Region.X;
                column.Width = DataTable.Region.Width;
            }
            column.DataTable = DataTable;
            // With no rows, adding a row lets GridRowCollection.Add create that row's cells; the
            // column is already appended at this point, so it gets its cell there.
            if (DataTable.Rows.Count == 0)
            {
                var row = new GridRow();
                DataTable.Rows.Add(row);
            }
            else
            {
                foreach (GridRow row in DataTable.Rows)
                {
                    regionNameIndex++;
                    var cell = new GridCell();
                    cell.RegionNameIndex = regionNameIndex;
                    cell.ParentColumn = column;
                    cell.ParentRow = row;
                }
            }
        }

        /// <summary>
        /// Fügt ein Element hinzu.
        /// </summary>
        /// <param name="columnName"></param>
        public void Add(string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            // Name uniqueness is enforced here; Add(GridColumn) itself does not compare names.
            if (columns.Where(c => c.ColumnName == columnName).Any())
            {
                throw new ArgumentException("Column already exsits: " + columnName);
            }
            var column = new GridColumn();
            column.ColumnName = columnName;
            Add(column);
        }

        /// <summary>
        /// Fügt ein Element hinzu.
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="learningId"></param>
        public void Add(string columnName, int learningId)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (columns.Where(c => c.ColumnName == columnName).Any())
            {
                throw new ArgumentException("Column already exsits: " + columnName);
            }
            var column = new GridColumn();
            column.ColumnName = columnName;
            column.LearningId = learningId;
            Add(column);
        }

        /// <summary>
        /// Löscht alle Elemente.
        /// </summary>
        public void Clear()
        {
            // Calls each column's Dispose, which works through its cells and clears its DataTable,
            // before the list is emptied.
            foreach (GridColumn column in columns)
            {
                column.Dispose();
            }
            columns.Clear();
        }

        /// <summary>
        /// Findet ein Element anhand anhand der Spaltenbezeichnung.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public GridColumn Find(string columnName)
        {
            return columns.FirstOrDefault(c => c.ColumnName == columnName);
        }

        /// <summary>
        /// Gibt den Index eines Elements zurück.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public int IndexOf(GridColumn column)
        {
            // Contains matches by value but the loop compares references, so a distinct column
            // that is only equal in value yields -1.
            if (columns.Contains(column))
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    if (columns[i] == column)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Fügt ein Element ein.
        /// </summary>
        /// <param name="column"></param>
        /// <param name="pos"></param>
        public void InsertAt(GridColumn column, int pos)
        {
            // A pos above Count makes List.Insert throw ArgumentOutOfRangeException.
            if (columns.Contains(column))
            {
                throw new ArgumentException("column");
            }
            int maxRegionNameIndexForColumn = DataTable.GetMaxRegionNameIndexForColumn();
            int regionNameIndex = DataTable.GetMaxRegionNameIndexForCell();
            GridColumn olderCol = null;
            column.RegionNameIndex = maxRegionNameIndexForColumn + 1;
            column.DataTable = DataTable;
            column.LinkedColumnCollection = this;
            column.DataTable = DataTable;
            if (columns.Count > pos)
            {
                olderCol = columns[pos];
            }
            columns.Insert(pos, column);
            if (olderCol != null)
            {
                // The new column takes the left half of the column it displaces, which moves
                // right: X 50 Width 200 gives the new column 50/100 and the old one 150/100.
                // Inserting at pos equal to Count finds no column to split and gives the new one
                // the full grid region.
                int wh = olderCol.Width / 2;
                column.Width = wh;
                column.X = olderCol.X;
                olderCol.X = olderCol.X + wh;
                olderCol.Width = wh;
            }
            else
            {
                column.X = DataTable.Region.X;
                column.Width = DataTable.Region.Width;
            }
            if (DataTable.Rows.Count == 0)
            {
                var row = new GridRow();
                DataTable.Rows.Add(row);
            }
            else
            {
                foreach (GridRow row in DataTable.Rows)
                {
                    regionNameIndex++;
                    var cell = new GridCell();
                    cell.RegionNameIndex = regionNameIndex;
                    cell.ParentColumn = column;
                    cell.ParentRow = row;
                }
            }
        }

        /// <summary>
        /// Entfernt ein Element.
        /// </summary>
        /// <param name="column"></param>
        public void Remove(GridColumn column)
        {
            // Only detaches the column from the grid; unlike RemoveAt it does not call Dispose,
            // and List.Remove uses the value-based Equals.
            if (columns.Contains(column))
            {
                columns.Remove(column);
                column.DataTable = null;
            }
        }

        /// <summary>
        /// Entfernt ein Element.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            // An index at or past Count is ignored; a negative index passes the check and makes
            // the list indexer throw.
            if (columns.Count > index)
            {
                columns[index].DataTable = null;
                columns[index].Dispose();
                columns.RemoveAt(index);
            }
        }

        /// <summary>
        /// Prüft die Gleichheit zweier GridColumnCollection-Elemente.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Compare(GridColumnCollection other)
        {
            if (other == null)
            {
                return false;
            }
            if (columns == null && other.columns != null)
            {
                return false;
            }
            if (columns != null && other.columns == null)
            {
                return false;
            }
            if (columns != null)
            {
                // Columns are compared pairwise in list order with GridColumn.Equals, so the same
                // columns in a different order do not match.
                if (columns.Count != other.columns.Count)
                {
                    return false;
                }
                int index = 0;
                foreach (GridColumn column in columns)
                {
                    if (!column.Equals(other[index]))
                    {
                        return false;
                    }
                    index++;
                }
            }
            return true;
        }
    }
}
