/*
 * Keeps the ordered rows of one grid, mirroring the column collection. Add and InsertAt give a row
 * a RegionNameIndex one above the grid's maximum, split the height of a neighbouring row or take
 * the grid's full height, link it to this collection and the grid, and create a cell for each
 * column. The list order is what GridRow.Index reports, and setting that Index goes through
 * ChangeIndex. DataTable must be set to the owning grid before rows are added.
 */
using valreza.CaptureThis.Common.Recognition.LineItems.Compare;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class GridRowCollection : IEnumerable<GridRow>
    {
        internal Grid DataTable { get; set; }

        /// <summary>
        /// GridRow implements no IEquatable, so Contains and Remove here compare references.
        /// </summary>
        private List<GridRow> rows = new List<GridRow>();

        /// <summary>
        /// Gibt einen IEnumerator oder IEnumerable zurück.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<GridRow> GetEnumerator()
        {
            foreach (GridRow row in rows)
            {
                yield return row;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (GridRow row in rows)
            {
                yield return row;
            }
        }

        /// <summary>
        /// Holt Count.
        /// </summary>
        public int Count
        {
            get
            {
                if (rows == null)
                {
                    return 0;
                }
                return rows.Count;
            }
        }

        /// <summary>
        /// Holt row.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GridRow this[int index]
        {
            get
            {
                return rows[index];
            }
        }

        /// <summary>
        /// Fügt ein Element hinzu.
        /// </summary>
        /// <param name="row"></param>
        public void Add(GridRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }
            if (rows.Contains(row))
            {
                throw new ArgumentException("row");
            }
            GridRow last = null;
            if (rows.Count > 0)
            {
                last = rows.Last();
            }
            int maxRegionNameIndexForRow = DataTable.GetMaxRegionNameIndexForRow();
            // Read before the row is appended; each new cell takes the next number after the
            // grid's maximum, one per column.
            int regionNameIndex = DataTable.GetMaxRegionNameIndexForCell();
            row.RegionNameIndex = maxRegionNameIndexForRow + 1;
            rows.Add(row);
            if (last != null)
            {
                // The new row takes the lower half of the last row: Y 100 Height 80 become 100/40
                // for the last row and 140/40 for the new one.
                int wh = last.Height / 2;
                last.Height = wh;
                row.Y = last.Y + wh;
                row.Height = wh;
            }
            else
            {
                row.Y = DataTable.Region.Y;
                row.Height = DataTable.Region.Height;
            }
            row.DataTable = DataTable;
            row.LinkedRowCollection = this;
            // With no columns, adding one lets GridColumnCollection.Add create the cells; the row
            // is already in this list, so it receives one there.
            if (DataTable.Columns.Count == 0)
            {
                var column = new GridColumn();
                DataTable.Columns.Add(column);
            }
            else
            {
                foreach (GridColumn column in DataTable.Columns)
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
        /// Löscht alle Elemente.
        /// </summary>
        public void Clear()
        {
            // Unlike Remove and RemoveAt, rows are dropped without Dispose and keep their links to
            // the grid.
            rows.Clear();
        }

        /// <summary>
        /// Gibt den Index eines Elements zurück.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public int IndexOf(GridRow row)
        {
            if (rows.Contains(row))
            {
                // Contains and the loop both compare references, so the loop finds the row
                // whenever Contains succeeds.
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i] == row)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Sortiert Rows.
        /// </summary>
        public void SortRows()
        {
            if (rows != null && rows.Count > 1)
            {
                // List.Sort uses GridRow.CompareTo, which orders by page first, then by the top of
                // the row's cell region; a row on page 1 at top 300 sorts before one on page 2 at
                // top 100.
                rows.Sort();
            }
        }

        /// <summary>
        /// Wechselt den Index.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="pos"></param>
        public void ChangeIndex(GridRow row, int pos)
        {
            if (!rows.Contains(row))
            {
                throw new ArgumentException("row");
            }
            // InsertAt then treats the row as new: it gets a fresh RegionNameIndex, takes half the
            // height of the row now at pos, and a cell is created again for every column.
            rows.Remove(row);
            InsertAt(row, pos);
        }

        /// <summary>
        /// Fügt ein Element ein.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="pos"></param>
        public void InsertAt(GridRow row, int pos)
        {
            if (rows.Contains(row))
            {
                throw new ArgumentException("row");
            }
            int maxRegionNameIndexForRow = DataTable.GetMaxRegionNameIndexForRow();
            int regionNameIndex = DataTable.GetMaxRegionNameIndexForCell();
            GridRow olderRow = null;
            row.RegionNameIndex = maxRegionNameIndexForRow + 1;
            row.LinkedRowCollection = this;
            row.DataTable = DataTable;
            // A pos equal to Count appends with the full grid height; a pos above Count makes
            // List.Insert throw.
            if (rows.Count > pos)
            {
                olderRow = rows[pos];
            }
            rows.Insert(pos, row);
            if (olderRow != null)
            {
                // The new row takes the upper half of the row it displaces, which moves down: Y
                // 100 Height 80 gives 100/40 for the new row and 140/40 for the old one.
                int wh = olderRow.Height / 2;
                row.Height = wh;
                row.Y = olderRow.Y;
                olderRow.Y = olderRow.Y + wh;
                olderRow.Height = wh;
            }
            else
            {
                row.Y = DataTable.Region.Y;
                row.Height = DataTable.Region.Height;
            }
            row.DataTable = DataTable;
            row.LinkedRowCollection = this;
            if (DataTable.Columns.Count == 0)
            {
                var column = new GridColumn();
                DataTable.Columns.Add(column);
            }
            else
            {
                foreach (GridColumn column in DataTable.Columns)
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
        /// <param name="row"></param>
        public void Remove(GridRow row)
        {
            // The links are cleared before Dispose, which clears them again and works through the
            // row's cells.
            if (rows.Contains(row))
            {
                rows.Remove(row);
                row.LinkedRowCollection = null;
                row.DataTable = null;
                row.Dispose();
            }
        }

        /// <summary>
        /// Entfernt ein Element.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            // As with columns, an index at or past Count is ignored and a negative one makes the
            // indexer throw.
            if (rows.Count > index)
            {
                rows[index].Dispose();
                rows.RemoveAt(index);
            }
        }

        /// <summary>
        /// Prüft die Gleichheit zweier GridRowCollection-Elemente.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Compare(GridRowCollection other)
        {
            if (other == null)
            {
                return false;
            }

            // Rows are compared pairwise by position with GridRow.Compare, which also checks
            // Index, name, page and each cell in order.
            if (rows.Count != other.rows.Count)
            {
                return false;
            }
            if (rows != null)
            {
                if (rows.Count > 0)
                {
                    for (int i = 0; i < rows.Count; i++)
                    {
                        GridRow otherrow = other.rows[i];
                        if (!otherrow.Compare(rows[i]))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
