/*
 * Represents one cell of the grid. Its rectangle is derived from its parent column (X, Width) and
 * parent row (Y, Height) and is never stored. Setting ParentRow or ParentColumn keeps those
 * parents' LinkedDataCells lists in step, and Dispose detaches the cell from both. Cells sort by
 * page and then by row index, and cloning copies only the name and page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class GridCell: IDisposable, ICloneable, IComparable
    {
        public int RegionNameIndex
        {
            get { return regionNameIndex; }
            set { regionNameIndex = value; }
        }

        /// <summary>
        /// Built from the index, so the default index 1 gives "Cell1".
        /// </summary>
        public string RegionName
        {
            get { return "Cell" + regionNameIndex.ToString(); }
        }

        private Grid parentGrid = null;
        private GridColumn parentColumn = null;
        private GridRow parentRow = null;
        private string name;
        private int cellId;
        /// <summary>
        /// Defaults give a new cell index 1 and page 1, while the grid's page and its max-index
        /// helpers start at 0.
        /// </summary>
        private int regionNameIndex = 1;
        private int page = 1;

        public GridCell()
        {
            // nothing to be done in here        
        }

        public GridCell(int page)
        {
            this.page = page;
        }

        public override string ToString()
        {
            return "Cell Arrayname/Columnname: ";
        }

        #region public Properties
        
        #region Parents

        /// <summary>
        /// Parent soll nicht geändert werden, evtl wird aber geändert
        /// mit disppse zerstört
        /// </summary>
        public Grid ParentGrid
        {
            get
            {
                return parentGrid;
            }

            internal set
            {
                parentGrid = value;
            }
        }

        public GridColumn ParentColumn
        {
            get
            {
                return parentColumn;
            }

            // The cell is removed from the old column's list before it is added to the new one, so
            // it sits in at most one column list. Setting the same column again moves the cell to
            // the end of that list.
            internal set
            {
                if (parentColumn != null)
                {
                    parentColumn.LinkedDataCells.Remove(this);
                }

                parentColumn = value;

                if (value != null)
                {
                    parentColumn.LinkedDataCells.Add(this);
                }                
            }
        }


        public GridRow ParentRow
        {
            get
            {
                return parentRow;
            }
            // Same rule as ParentColumn: the cell is unlinked from the old row's list first, and
            // null leaves it in no row.
            internal set
            {
                if (parentRow != null)
                {
                    parentRow.LinkedDataCells.Remove(this);
                }

                parentRow = value;

                if (value != null)
                {
                    parentRow.LinkedDataCells.Add(this);
                }
            }
        }

      
        #endregion

        /// <summary>
        /// CellId für die Datenbank ?
        /// </summary>
        public int CellId
        {
            get
            {
                return this.cellId;
            }
            set
            {
                this.cellId = value;
            }

        }

        /// <summary>
        /// Name of the text element
        /// </summary>
        public string ItemName
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }


        /// <summary>
        /// the page the value on
        /// </summary>
        public int Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }


        /// <summary>
        /// Computed on every read, so it follows later changes to the column's X and Width and the
        /// row's Y and Height. Both parents must be set, or the dereference fails.
        /// </summary>
        public Rectangle Region
        {
            get
            {
                return new Rectangle(parentColumn.X, parentRow.Y, parentColumn.Width, parentRow.Height);
            }
        }

        public string ArrayName
        {
            get
            {
                if (parentColumn != null)
                {
                    return this.parentColumn.ColumnName;
                }
                else
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// Returns -1 when the cell has no row. CompareTo then sorts such cells before any row on
        /// the same page.
        /// </summary>
        public int ArrayIndex
        {
            get
            {
                if (parentRow != null)
                {
                    return this.parentRow.Index;
                }
                else
                {
                    return -1;
                }

            }

        }
        #endregion

        #region public Methodes

        /// <summary>
        /// Detaches the cell from its row, grid and column. Afterwards ArrayName is empty,
        /// ArrayIndex is -1, and Region can no longer be computed.
        /// </summary>
        public void Dispose()
        {
            if (parentRow != null)
            {
                if (parentRow.LinkedDataCells.Contains(this))
                {
                    parentRow.LinkedDataCells.Remove(this);
                }                
            }

            this.ParentRow = null;
            
            parentGrid = null;

            if (this.ParentColumn != null)
            {
                if (this.ParentColumn.LinkedDataCells.Contains(this))
                {
                    this.ParentColumn.LinkedDataCells.Remove(this);
                }
            }

            this.ParentColumn = null;
        }

        /// <summary>
        /// Compares row index, name, page and derived region. The column enters only through
        /// Region, so both cells need both parents set.
        /// </summary>
        public bool Compare(GridCell other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.ArrayIndex != other.ArrayIndex)
            {
                return false;
            }

            if (this.ItemName != other.ItemName)
            {
                return false;
            }

            if (this.Page != other.Page)
            {
                return false;
            }

            if (this.Region != other.Region)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only a null argument sets Equal to false. Otherwise the container is returned exactly as
        /// constructed.
        /// </summary>
        public Compare.CellDifferenceContainer GetDifference(GridCell other)
        {
            Compare.CellDifferenceContainer retVal = new Compare.CellDifferenceContainer();

            if (other == null)
            {
                retVal.Equal = false;
                return retVal;
            }

            return retVal;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies only name and page. The clone has no parents, its RegionNameIndex is back at 1
        /// and CellId is not copied.
        /// </summary>
        public object Clone()
        {
            GridCell clonedCell = new GridCell();

            clonedCell.ItemName = this.ItemName;
            clonedCell.Page = this.page;

            return clonedCell;
        }

        #endregion

        #region IComparable Members
        /// <summary>
        /// Orders by page ascending, then by row index. Example: page 1 row 3 against page 2 row 0
        /// returns -1. The cast throws for objects that are not GridCell.
        /// </summary>
        public int CompareTo(object obj)
        {
            GridCell other = (GridCell)obj;
            GridCell my = this;

            if (other.Page > my.Page)
            {
                return -1;
            }
            else if (other.Page < my.Page)
            {
                return 1;
            }
            else
            {
                int otherPos = other.ArrayIndex;
                int myPos = my.ArrayIndex;
                if (otherPos > myPos)
                {
                    return -1;
                }
                else if (otherPos < myPos)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        public int FieldId { get; set; }
    }
}
