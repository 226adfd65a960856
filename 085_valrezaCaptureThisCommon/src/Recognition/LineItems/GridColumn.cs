using valreza.CaptureThis.Common.Recognition.LineItems.Compare;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    /// <summary>
    /// A table column made of its cells; position and size come from X and Width, while Region is
    /// derived from the cells.
    /// </summary>
    [Serializable]
    public class GridColumn : IDisposable, IEnumerable<GridCell>, IEquatable<GridColumn>, IComparable
    {
        private GridColumnCollection linkedColumnCollection;
        /// <summary>
        /// Holt oder setzt LinkedColumnCollection.
        /// </summary>
        public GridColumnCollection LinkedColumnCollection
        {
            get
            {
                return linkedColumnCollection;
            }
            set
            {
                linkedColumnCollection = value;
            }
        }

        /// <summary>
        /// Holt Index.
        /// </summary>
        public int Index
        {
            get
            {
                if (linkedColumnCollection != null)
                {
                    // Position within the owning collection, or -1 when the column is not attached
                    // to one.
                    return linkedColumnCollection.IndexOf(this);
                }
                return -1;
            }
        }

        /// <summary>
        /// Holt cell.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GridCell this[int index]
        {
            get
            {
                return linkedDataCells[index];
            }
        }

        private string columnName;

        /// <summary>
        /// Holt oder setzt die ColumnName.
        /// </summary>
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        private int regionNameIndex = 1;

        /// <summary>
        /// Holt oder setzt RegionNameIndex.
        /// </summary>
        public int RegionNameIndex
        {
            get
            {
                return regionNameIndex;
            }
            set
            {
                regionNameIndex = value;
            }
        }

        /// <summary>
        /// Holt RegionName.
        /// </summary>
        public string RegionName
        {
            get
            {
                // RegionNameIndex 3 gives "Column3".
                return "Column" + regionNameIndex.ToString();
            }
        }

        /// <summary>
        /// Gibt einen System.String mit der aktuellen Column zurück.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Column : " + columnName;
        }

        private List<GridCell> linkedDataCells = new List<GridCell>();
        /// <summary>
        /// List der Zellen der Column
        /// </summary>
        public List<GridCell> LinkedDataCells
        {
            get { return linkedDataCells; }
            set { linkedDataCells = value; }
        }

        /// <summary>
        /// Holt die erste Seite der Column.
        /// </summary>
        public int FirstPage
        {
            get
            {
                if (linkedDataCells != null && linkedDataCells.Count > 0)
                {
                    // Lowest page among the cells, or -1 for a column without cells.
                    return linkedDataCells.Min(c => c.Page);
                }
                return -1;
            }
        }

        /// <summary>
        /// Holt die letzte Seite der Column.
        /// </summary>
        public int LastPage
        {
            get
            {
                if (linkedDataCells != null && linkedDataCells.Count > 0)
                {
                    return linkedDataCells.Max(c => c.Page);
                }
                return -1;
            }
        }

        internal Grid DataTable { get; set; }

        private int x = 0;
        /// <summary>
        /// Holt die X des aktuellen Elements.
        /// </summary>
        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        private int width = 0;
        /// <summary>
        /// Holt die Width des aktuellen Elements.
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Holt Region.
        /// </summary>
        public Rectangle Region
        {
            get
            {
                if (linkedDataCells != null && linkedDataCells.Count > 0)
                {
                    // Bounding box of all cells. Y and top are both the smallest cell top, so
                    // height is measured from the same edge: cells at (10,20,30,5) and
                    // (15,40,20,10) give (10,20,30,30).
                    int y = linkedDataCells.Min(c => c.Region.Y);
                    int x = linkedDataCells.Min(c => c.Region.Left);
                    int right = linkedDataCells.Max(c => c.Region.Right);
                    int bottom = linkedDataCells.Max(c => c.Region.Bottom);
                    int top = linkedDataCells.Min(c => c.Region.Top);

                    int height = bottom - top;
                    int width = right - x;

                    return new Rectangle(x, y, width, height);
                }
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Holt die Anzahl der Zellen von GridCell.
        /// </summary>
        public int CellCount
        {
            get
            {
                return linkedDataCells.Count;
            }
        }

        /// <summary>
        /// Gibt Ressourcen frei, die von GridColumn verwendet werden.
        /// </summary>
        public void Dispose()
        {
            // Loop ends only when each cell's Dispose takes itself out of this list; otherwise it
            // would never end.
            while (linkedDataCells.Count > 0)
            {
                var cell = linkedDataCells[0];
                cell.Dispose();
            }
            DataTable = null;
        }

        /// <summary>
        /// Gibt einen IEnumerator oder IEnumerable zurück.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<GridCell> GetEnumerator()
        {
            foreach (var cell in linkedDataCells)
            {
                yield return cell;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var cell in linkedDataCells)
            {
                yield return cell;
            }
        }

        /// <summary>
        /// Prüft auf Gleichheit.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(GridColumn other)
        {
            if (other == null)
            {
                return false;
            }
            // Cells are compared by position in the list, so the same cells in a different order
            // make the columns unequal.
            if (columnName != other.columnName)
            {
                return false;
            }
            if (CellCount != other.CellCount)
            {
                return false;
            }
            for (int i = 0; i < linkedDataCells.Count; i++)
            {
                GridCell onecell = linkedDataCells[i];
                GridCell othercell = other.linkedDataCells[i];
                if (!onecell.Compare(othercell))
                {
                    return false;
                }
            }
            return true;
        }

        IEnumerator<GridCell> IEnumerable<GridCell>.GetEnumerator()
        {
            foreach (var cell in linkedDataCells)
            {
                yield return cell;
            }
        }

        /// <summary>
        /// Vergleicht die aktuelle Instanz mit einer anderen Instanz desselben Typs und gibt als Ergebnis des Vergleichs eine ganze Zahl mit Vorzeichen zurück.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Orders by the left edge of the derived Region, not by X, so columns without cells
            // all sort at the left edge of Rectangle.Empty. A table with no rows makes every
            // column compare equal.
            GridColumn gridColumn = (GridColumn)obj;
            GridColumn gridColumnSelf = this;
            if (DataTable.Rows.Count == 0)
            {
                return 0;
            }
            int page = DataTable.Rows[0].Page;
            Rectangle regionOther = gridColumn.Region;
            Rectangle regionSelf = gridColumnSelf.Region;
            if (regionOther.Left > regionSelf.Left)
            {
                return -1;
            }
            if (regionOther.Left < regionSelf.Left)
            {
                return 1;
            }
            return 0;
        }

        public int LearningId { get; set; }
    }
}
