/*
 * Holds a recognized line-item table as a collection of rows and a collection of columns. Each
 * collection points back to the grid, and cells are linked to one row and one column. The grid
 * answers geometry questions for the viewer: which row, column or cell lies under a point, which
 * edge the point is near, and how far the next column edge is. It also compares itself with a
 * saved grid, either as a yes/no check or as a difference report. Through IBindingList and IList
 * it presents its rows as list items, and CompletionMode sets the edit flags it reports.
 * Initialize has to run before Rows or Columns are used, and every constructor calls it.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Data;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition.LineItems.Compare;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    /// <summary>
    /// DataTable to store recognized Text
    /// </summary>
    [Serializable]
    public class Grid:IBindingList, IList, ICollection, IEnumerable, ICloneable

    {

        #region Constructor


        /// <summary>
        /// Passes a null table name to the other constructor, so the grid starts with empty row and
        /// column collections, Region equal to Rectangle.Empty and Page 0.
        /// </summary>
        public Grid():this(null)
        {
        }

        /// <summary>
        /// The name is stored before Initialize, but Initialize never touches TableName, so the
        /// order only matters for the collections.
        /// </summary>
        public Grid(string tableName)
        {
            TableName = tableName;
            Initialize();

        }

        /// <summary>
        /// Initialize has to run before Rows.Add, because Rows is null until it does. A grid built
        /// from a region therefore starts with one blank row and no columns.
        /// </summary>
        public Grid(System.Drawing.Rectangle rect)
        {
            this.Region = new Rectangle(rect.X, rect.Y,rect.Width,rect.Height);
            Initialize();
            Rows.Add(new GridRow());
        }

        /// <summary>
        /// Creates fresh empty collections each time it is called and points their DataTable back
        /// to this grid. Calling it on a filled grid drops every existing row and column instead of
        /// clearing them.
        /// </summary>
        public void Initialize()
        {
            Rows = new GridRowCollection();
            Columns = new GridColumnCollection();

            Rows.DataTable = this;
            Columns.DataTable = this;
        }

        #endregion

        #region Public Methods

        private Rectangle region;
        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        /// <summary>
        /// Page number of the grid itself. Clone copies it, and it is separate from the Page of
        /// each row and cell.
        /// </summary>
        private int page;
        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        #endregion

        #region Public Properties
        [System.Runtime.Serialization.DataMember]
        public string TableName { get; set; }

        [System.Runtime.Serialization.DataMember]
        public GridRowCollection Rows { get; set; }

        [System.Runtime.Serialization.DataMember]
        public GridColumnCollection Columns { get; set; }


        /// <summary>
        /// remove the entire table
        /// </summary>
        public void Clear()
        {
            Rows.Clear();
            Columns.Clear();       
        }

        /// <summary>
        /// Gives read-only access to rows by position by passing the index to the Rows indexer, so
        /// out-of-range behaviour is whatever that collection does. There is no matching indexer
        /// for columns.
        /// </summary>
        public GridRow this[int index]
        {
            get
            {
                return Rows[index];
            }
         }

        /// <summary>
        /// A single switch behind AllowEdit, AllowNew, AllowRemove and IsReadOnly. When it is true,
        /// all four report true.
        /// </summary>
        private bool completionMode;
        public bool CompletionMode
        {
            get { return completionMode; }
            set { completionMode = value; }
        }

        #endregion

        #region Compare

        /// <summary>
        /// iteniert durch alle Zellen und vergleicht diese
        /// nur die Callen in der 1. Grid werden geprüft d.h. wenn Rows nicht den selbe Zellen ahben
        /// werden die wegelassen (false)
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Compare(Grid other)
        {
            // Checks run in a fixed order: columns first (null state, then count, then the
            // collection's own Compare), then rows the same way. The first mismatch returns false.
            if (this == null && other == null)
                return true;

            if (this == null)
                return false;

            if (other == null)
                return false;
                        
            if (this.Columns == null && other.Columns != null)
                return false;

            if (this.Columns != null && other.Columns == null)
                return false;

            // Counts are compared before the element-wise comparison, so collections of different
            // sizes fail without visiting any element.
            if (this.Columns.Count != other.Columns.Count)
                return false;

            if (this.Columns != null)
            {
                if (this.Columns.Compare(other.Columns) == false)
                {
                    return false;
                }
            }


            if (this.Rows == null && other.Rows != null)
                return false;

            if (this.Rows != null && other.Rows == null)
                return false;

            if (this.Rows.Count != other.Rows.Count)
                return false;

            if (this.Rows != null)
            {
                if (this.Rows.Compare(other.Rows) == false)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// check ob die row die letzte auf der Seite ist
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool IsLastRowOnPage(GridRow row)
        {
            // Rows are matched by page only. True needs at least two rows on that page and the row
            // to be the last row of that page.
            var rowsOnPage = from v in Rows where v.Page == row.Page select v;

            // Worked example: rows on page 2 are A, B, C in Rows order, so C gives true and A or B
            // give false. A page holding a single row always gives false, even for that row.
            if (rowsOnPage != null && rowsOnPage.Count() > 1)
            {
                 if (row == rowsOnPage.Last())
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// check ob die row nich toe Letze oder erste auf der Seite ist
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool IsNotFirstOrLastRowOnPage(GridRow row)
        {
            // Needs at least three rows on the row's page. With A, B, C, D on one page, B and C
            // give true and A and D give false. First and last follow the enumeration order of
            // Rows.
            var rowsOnPage = from v in Rows where v.Page == row.Page select v;

            if (rowsOnPage != null && rowsOnPage.Count() > 2)
            {

                if (row != rowsOnPage.First() && row != rowsOnPage.Last())
                {
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// beim Rand links nicht zu eng dran sein (links oder rechts von der culomn)
        /// damit man nicht das Linenitem-Zeichen erwischt
        /// gibt abstand zur nächsten gedruckten x-Koordinate in dieselben Zeile für Hor-Region
        /// </summary>
        /// <param name="column"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public int GetRightBorderFrom(GridColumn column, int page, GridRow row)
        {

            //erst die Rows chekcen
            Rectangle region = Rectangle.Empty;
            // The reference rectangle is the row's cell for this column when the row and that cell
            // exist. Otherwise it is the whole column's region.
            if (row != null)
            {
                if (row[column.ColumnName] != null)
                {
                    region = row[column.ColumnName].Region;
                }
            }

            //wenn Zelle nich gefunden oder in Zeile nicht gefunden
            if (region == Rectangle.Empty)
            {
                region = column.Region;
            }

            // Takes the left edges of all columns that start strictly to the right of the
            // reference rectangle, sorted ascending, so the first one is the nearest. Example:
            // reference Right 200 and column Lefts 150, 210, 300 give 210.
            var columns = from c in
                              (from v in Columns
                               where v.Region.Left > region.Right
                               orderby v.Region.Left
                               select v)
                          select c.Region.Left;

            //ganz rechts
            if (columns.Any())
            {
                return columns.ElementAt(0);;
            }

            //ganz Rechts, return 0

            return 0;
        }

        /// <summary>
        /// beim Rand links nicht zu eng dran sein (links oder rechts von der culomn)
        /// damit man nicht das Linenitem-Zeichen erwischt
        /// gibt abstand zur nächsten gedruckten x-Koordinate in dieselben Zeile für Hor-Region
        /// </summary>
        /// <param name="column"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public int GetLeftBorderFrom(GridColumn column, int page, GridRow row)
        {
            //erst die Rows chekcen
            Rectangle region = Rectangle.Empty;
            if (row != null)
            {
                if (row[column.ColumnName] != null)
                {
                    region = row[column.ColumnName].Region;
                }
            }

            //wenn Zelle nich gefunden oder in Zeile nicht gefunden
            if (region == Rectangle.Empty)
            {
                region = column.Region;
            }


            // Mirror of GetRightBorderFrom: right edges strictly left of the reference, nearest
            // first, skipping columns whose right edge is 0. Example: reference Left 300 and
            // column Rights 100, 250, 0 give 250. The method returns 0 when no column qualifies.
            var columns = from c in 
                              (from v in Columns
                               where v.Region.Right < region.Left && v.Region.Right != 0
                               orderby v.Region.Right descending
                               select v)
                          select c.Region.Right;

            //ganz rechts
            if (columns.Any())
            {
                return columns.ElementAt(0);
            }

            //ganz rechts, return 0
            return 0;
        }


        /// <summary>
        /// Builds a difference report with this grid as the recognized table and savedTable as the
        /// saved one. Each null mismatch stops at once and returns only a message.
        /// </summary>
        public LineItemDifferenceContainer GetDirrerence(Grid savedTable)
        {
            LineItemDifferenceContainer retVal = new LineItemDifferenceContainer();

            retVal.TableName = this.TableName;
            if (savedTable == null)
            {
                retVal.Message = "DataTable null";
                return retVal;
            }

            // Column-null mismatches reuse the same message text as a null saved table, so the
            // message alone does not tell these cases apart.
            if (this.Columns == null && savedTable.Columns != null)
            {
                retVal.Message = "DataTable null";
                return retVal;
            }

            if (this.Columns != null && savedTable.Columns == null)
            {
                retVal.Message = "DataTable null";
                return retVal;
            }

            if (this.Rows == null && savedTable.Rows != null)
            {
                retVal.Message = "Rows null";
                return retVal;
            }

            if (this.Rows != null && savedTable.Rows == null)
            {
                retVal.Message = "Rows null";
                return retVal;
            }

            //Columns
            var thisColumns = this.Columns.Select(c => c.ColumnName);
            // Columns are matched by name only. These queries are deferred, so each Contains call
            // below walks the other sequence again.
            var otherColumns = savedTable.Columns.Select(c => c.ColumnName);

            // Names present here but absent from the saved table are reported only when the column
            // has linked cells. An extra empty column produces no message.
            var diffColumns = thisColumns.Where(v => !otherColumns.Contains(v));
            if (diffColumns.Any())
            {
                bool vorhanden = false;
                string strColumns = string.Empty;
                foreach (var diff in diffColumns)
                {
                    var column = this.Columns[diff];
                    if(column != null && column.LinkedDataCells.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(strColumns))
                        {
                            // Names are joined by newlines and appended straight after the heading
                            // with no separator. Example: Qty and Price give heading + "Qty" +
                            // newline + "Price".
                            strColumns += System.Environment.NewLine;
                        }

                        strColumns += diff;
                        vorhanden = true;
                    }
                }

                if (vorhanden == true)
                {
                    retVal.Message += "Complete table columns missing (saved table)";
                    retVal.Message += strColumns;
                }
            }

            // Same check in the other direction: saved-table columns whose names are missing here,
            // again only when they have linked cells.
            var diff2Columns = otherColumns.Where(v => !thisColumns.Contains(v));
            if (diff2Columns.Any())
            {
                bool vorhanden = false;
                string strColumns = string.Empty;
                foreach (var diff in diff2Columns)
                {
                    var column = savedTable.Columns[diff];
                    if (column != null && column.LinkedDataCells.Count>0)
                    {
                        
                        if (!string.IsNullOrEmpty(strColumns))
                        {
                            strColumns += System.Environment.NewLine;
                        }

                        strColumns += diff;
                        vorhanden = true;
                    }
                }

                              
                if (vorhanden == true)
                {
                    retVal.Message += "Complete table columns missing (recognized table)";
                    retVal.Message += strColumns;
                }
            }

            // The row comparison runs only while the container still reports Equal. Whatever the
            // column messages did to Equal is decided inside the container itself.
            if (retVal.Equal == false)
            {
                return retVal;
            }

            //Vergleich
            int i = 0;
            // The longer table drives the loop, so every index of the longer table is visited.
            // Rows beyond the shorter one are added as missing and set Equal to false.
            if (this.Rows.Count > savedTable.Rows.Count)
            {
                foreach (GridRow thisRow in this.Rows)
                {
                    if (i < savedTable.Rows.Count)
                    {
                        GridRow otherRow = savedTable[i];
                        // Rows whose ToString texts match skip the detailed comparison. A row
                        // difference is recorded only when its container reports Equal false. In
                        // this branch the saved row is the receiver of GetDirrerence.
                        if (otherRow.ToString() != thisRow.ToString())
                        {
                            RowDifferenceContainer rowDif = otherRow.GetDirrerence(thisRow);
                            if (rowDif.Equal == false)
                            {
                                retVal.Rows.Add(rowDif);
                                retVal.Equal = false;
                            }
                        }
                    }
                    else
                    {
                        // Example: 5 recognized rows against 3 saved rows gives "Row missing
                        // (saved table)" entries for indices 3 and 4.
                        retVal.Rows.Add(new RowDifferenceContainer("Row missing (saved table)", i));
                        retVal.Equal = false;
                    }

                    i++;
                }
            }
            else
            {
                // This branch also handles equal counts. Then every index has a partner, and no
                // "missing" entry can appear.
                foreach (GridRow savedRow in savedTable.Rows)
                {
                    if (i < this.Rows.Count)
                    {
                        GridRow actRow = this[i];
                        if (actRow.ToString() != savedRow.ToString())
                        {

                            RowDifferenceContainer rowDif = actRow.GetDirrerence(savedRow);
                            if (rowDif.Equal == false)
                            {
                                retVal.Rows.Add(rowDif);
                                retVal.Equal = false;
                            }
                        }
                    }
                    else
                    {
                        retVal.Rows.Add(new RowDifferenceContainer("Row missing (recognized table)", i));
                        retVal.Equal = false;
                    }

                    i++;
                }
            }

            return retVal;
        }

        /// <summary>
        /// sucht für die Rows die Zellen mit max Regionnamenindex
        /// diesen wird incrementiert und bei Additem eingefügt
        /// </summary>
        /// <returns></returns>
        public int GetMaxRegionNameIndexForCell()
        {

            // Flattens the linked cells of every row. Example: cell indices 1, 4, 2 return 4, and
            // a grid without cells returns 0. Cells linked only to a column and to no row are not
            // counted.
            var indizies = from v in this.Rows
                           from x in v.LinkedDataCells
                           select x.RegionNameIndex;

            if (indizies.Any())
            {
                return indizies.Max(c => c);
            }

            return 0;
        }

        public GridRow GetRowByPoint(Point point)
        {
            // Rectangle.Contains includes the left and top edges and excludes the right and bottom
            // ones, so two rows that share an edge never both match. More than one hit throws, and
            // no hit returns null.
            var foundRows = from v in this.Rows where v.Region.Contains(point) select v;
            if (foundRows.Count() > 1)
            {
                throw new Exception("Überschneidung nicht erlaubt");
            }

            if (foundRows.Count() == 1)
            {
                return foundRows.ElementAt(0);

            }

            return null;

        }

        public GridCell GetCellByPoint(Point point)
        {

            // Cells are reached through the columns' LinkedDataCells lists. Each cell's Region is
            // built from its parent column and row, so every listed cell needs both parents set.
            var foundCells = from a in
                                 (from v in this.Columns
                                  from x in v.LinkedDataCells
                                  select new { v, x } )
                                       where a.x.Region.Contains(point) select a.x;
        
            if (foundCells.Count() > 1)
            {
                throw new Exception("Überschneidung nicht erlaubt");
            }

            if (foundCells.Count() == 1)
            {
                return foundCells.ElementAt(0);

            }

            return null;

        }

        public GridColumn GetColumnByPoint(Point point)
        {
            // Same hit-test rules as GetRowByPoint, applied to column regions: overlapping hits
            // throw and no hit returns null.
            var foundColumns = from v in this.Columns where v.Region.Contains(point) select v;
            if (foundColumns.Count() > 1)
            {
                throw new Exception("Überschneidung nicht erlaubt");
            }

            if (foundColumns.Count() == 1)
            {
                return foundColumns.ElementAt(0);

            }

            return null;
        }

        /// <summary>
        /// Looks for a row whose bottom edge, or a column whose right edge, lies within 10 of the
        /// point according to IsSimilar, nearest first. When both exist, the smaller GetDistance
        /// wins and a tie returns null. Example: column 3 and row 5 returns the column. The caller
        /// has to test whether the result is a GridRow or a GridColumn.
        /// </summary>
        public object IsOnBorder(Point point)
        {
            int tolerance = 10;

            var foundRows = from v in this.Rows where v.Region.Bottom.IsSimilar(point.Y, tolerance) orderby v.Region.Bottom.GetDistance(point.Y) select v;

            var foundColumns = from v in this.Columns where v.Region.Right.IsSimilar(point.X, tolerance) orderby v.Region.Right.GetDistance(point.X) select v;


            if (foundRows.Any() && foundColumns.Any())
            {
                GridRow row =  foundRows.ElementAt(0);
                GridColumn column =  foundColumns.ElementAt(0);

                int dcolumn = column.Region.Right.GetDistance(point.X);
                int drow = row.Region.Bottom.GetDistance(point.Y);

                if (dcolumn > drow)
                {
                    return row;
                }
                else if (dcolumn == drow)
                {
                    return null;
                }
                else
                {
                    return column;
                }
            }
            else if (foundRows.Any())
            {
                return foundRows.ElementAt(0);
            }
            else if (foundColumns.Any())
            {
                return foundColumns.ElementAt(0);
            }

            return null;
        }
        /// <summary>
        /// gibt den maximalen ArrayNameIndex der Zellen zurück
        /// damit kann man für die neue Spalten immer den hoechsten Index finden
        /// </summary>
        /// <returns></returns>
        public int GetMaxRegionNameIndexForColumn()
        {
            // The count guard is needed because LINQ Max throws on an empty int sequence. An empty
            // grid returns 0.
            if (this.Columns.Count > 0)
            {
                var indizies = from v in this.Columns select v.RegionNameIndex;
                return indizies.Max(c => c);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// gibt den maximalen ArrayNameIndex der Zellen zurück
        /// damit kann man für die neue Spalten immer den hoechsten Index finden
        /// </summary>
        /// <returns></returns>
        public int GetMaxRegionNameIndexForRow()
        {
            // Same guard as for columns, because Max would throw on an empty sequence of row
            // indices.
            if (this.Rows.Count > 0)
            {
                var indizies = from v in this.Rows select v.RegionNameIndex;
                return indizies.Max(c => c);
            }
            else
            {
                return 0;
            }
        }

        #endregion

        #region IBindingList Members

        /// <summary>
        /// Indexes are unsupported. RemoveIndex, RemoveSort, SortDirection and SortProperty throw
        /// in the same way.
        /// </summary>
        public void AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Appends a blank row at the end and returns it. It does not check AllowNew.
        /// </summary>
        public object AddNew()
        {
            GridRow row = new GridRow();
            Rows.Add(row);

            return row;
        }

        /// <summary>
        /// Each Allow flag returns completionMode unchanged.
        /// </summary>
        public bool AllowEdit
        {
            get { return this.completionMode; }
        }

        public bool AllowNew
        {
            get { return this.completionMode; }
        }

        public bool AllowRemove
        {
            get { return this.completionMode; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            if (direction == ListSortDirection.Ascending)
            {
                Rows = Rows;
            }
            else
            {
                Rows = Rows;
            }
        }

        public int Find(PropertyDescriptor property, object key)
        {
            if (key != null && key.GetType() == typeof(int))
            {
                return 0;
            }

            return -1;
        }

        public bool IsSorted
        {
            get { return false; }
        }

        public event ListChangedEventHandler ListChanged;

        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        public void RemoveSort()
        {
            throw new NotSupportedException();
        }

        public ListSortDirection SortDirection
        {
            get { throw new NotSupportedException(); }
        }

        public PropertyDescriptor SortProperty
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Reports no change notification, so binding consumers do not wait for ListChanged.
        /// </summary>
        public bool SupportsChangeNotification
        {
            get { return false; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        #endregion

        #region IList Members

        /// <summary>
        /// GetType equality accepts only exactly GridRow, not subclasses, and a row already
        /// contained is refused. Success returns 0 and refusal returns -1.
        /// </summary>
        public int Add(object value)
        {
            if (value != null && value.GetType() == typeof(GridRow))
            {
                if (!this.Rows.Contains(value as GridRow))
                {
                    Rows.Add(value as GridRow);
                    return 0;
                }
            }

            return -1;
        }

        public bool Contains(object value)
        {
            if (value != null && value.GetType() == typeof(GridRow))
            {
                if (this.Rows.Contains(value as GridRow))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the row's own Index property rather than searching for its position in Rows.
        /// </summary>
        public int IndexOf(object value)
        {
            if (value != null && value.GetType() == typeof(GridRow))
            {
                if (this.Rows.Contains(value as GridRow))
                {
                    return (value as GridRow).Index;
                }
            }

            return -1;
        }

        /// <summary>
        /// A GridRow goes into Rows and a GridColumn into Columns at the given index, each only if
        /// not already present. Any other value is ignored without an error.
        /// </summary>
        public void Insert(int index, object value)
        {
            if (value != null && value.GetType() == typeof(GridRow))
            {
                if (!this.Rows.Contains(value as GridRow))
                {
                    Rows.InsertAt(value as GridRow, index);
                }
            }

            if (value != null && value.GetType() == typeof(GridColumn))
            {
                if (!this.Columns.Contains(value as GridColumn))
                {
                    Columns.InsertAt(value as GridColumn, index);
                }
            }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return completionMode; }
        }

        /// <summary>
        /// Only exact GridRow values are removed; anything else is ignored.
        /// </summary>
        public void Remove(object value)
        {
            if (value != null && value.GetType() == typeof(GridRow))
            {
                Rows.Remove(value as GridRow);
            }

        }

        /// <summary>
        /// Negative indices are ignored. Other values are handed to Rows.RemoveAt.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index > -1)
            {
                Rows.RemoveAt(index);
            }
        }

        /// <summary>
        /// The setter always throws, so items cannot be replaced through IList.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return Rows[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Counts rows only, which matches the enumerator and the indexer.
        /// </summary>
        public int Count
        {
            get { return Rows.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Yields rows in collection order. ShowGridRows relies on this when it iterates the grid
        /// itself.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (GridRow v in Rows)
            {
                yield return v;
            }
        }

        #endregion

        /// <summary>
        /// wird nur zue Darstellung im Viewer genutzt
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copies the layout only: region, page, table name, column positions and names, and
            // row positions. No cells are created, so the clone has no linked cells and no cell
            // text.
            Grid clonedGrid = new Grid();
            clonedGrid.region = this.region;
            clonedGrid.page = this.page;

            //Columns
            clonedGrid.TableName = this.TableName;
            foreach (GridColumn c in Columns)
            {
                // Columns are added by name and then looked up by name to set X, Width and
                // RegionNameIndex.
                clonedGrid.Columns.Add(c.ColumnName);
                clonedGrid.Columns[c.ColumnName].X = c.X;
                clonedGrid.Columns[c.ColumnName].Width = c.Width;
                clonedGrid.Columns[c.ColumnName].RegionNameIndex = c.RegionNameIndex;
            }

            //Rows
            foreach (GridRow v in Rows)
            {
                GridRow r = new GridRow();
                r.Y = v.Y;
                r.Height = v.Height;
                r.RegionNameIndex = v.RegionNameIndex;
                clonedGrid.Rows.Add(r);
            }


            return clonedGrid;
        }


        /// <summary>
        /// Clears the viewer's regions first, then builds one highlight per column. Even column
        /// indices get the library color and odd ones get LightSalmon, so neighbouring columns
        /// differ.
        /// </summary>
        public void ShowGridColumns(IImageviewer viewer, bool header)
        {
            if (viewer != null)
            {
                viewer.ClearRegions();
                List<HighlightRegion> rectangles = new List<HighlightRegion>();
                foreach (GridColumn column in this.Columns)
                {
                    HighlightRegion regionOnViewer = new HighlightRegion(column.Region);

                    if (column.Index % 2 == 0)
                    {
                        regionOnViewer.RegionColor = ColorLibrary.lineItem_rowRegionOnViewer;
                    }
                    else
                    {
                        regionOnViewer.RegionColor = Color.LightSalmon;
                    }

                    rectangles.Add(regionOnViewer);
                }

                viewer.DrawRectangle(rectangles, PaintMode.OnlySelectedPage, true);
            }
        }

        /// <summary>
        /// Unlike ShowGridColumns, it does not call ClearRegions. Only rows on the viewer's current
        /// page are shown, each followed by its cells, and a cell keeps its own page.
        /// </summary>
        public void ShowGridRows(IImageviewer viewer, bool header)
        {
            if (viewer != null)
            {
                List<HighlightRegion> rectangles = new List<HighlightRegion>();
                foreach (GridRow row in this)
                {
                    if (row.Page == viewer.Page)
                    {
                        HighlightRegion regionOnViewer = new HighlightRegion(row.Region, row.Page);
                        if (row.Index % 2 == 0)
                        {
                            regionOnViewer.RegionColor = ColorLibrary.lineItem_rowRegionOnViewer;
                        }
                        else
                        {
                            regionOnViewer.RegionColor = Color.LightSalmon;
                        }

                        rectangles.Add(regionOnViewer);

                        //Cells
                        foreach (GridCell cell in row)
                        {
                            //cell muss nicht auf der gleichen Seite sein wie die row
                            rectangles.Add(new HighlightRegion("", cell.Region, ColorLibrary.lineItem_cellRegionOnViewer, cell.Page));
                        }

                    }
                }

                viewer.DrawRectangle(rectangles, PaintMode.AllPages, true);
            }
        }

        /// <summary>
        /// vergliecht mit nicht gespeicherter, neu erkannter
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public bool CompareTo(Grid grid)
        {
            // Every mismatch returns false, and any exception also gives false.
            try
            {

                // Row and column counts are checked first. This lets the loops below index the
                // other grid by position.
                if (this.Rows.Count != grid.Rows.Count)
                    return false;

                if (this.Columns.Count != grid.Columns.Count)
                    return false;

                //Prüfee Tabelle

                if (region != grid.region)
                    return false;


                foreach (GridRow r1 in this.Rows)
                {
                    // Rows are paired by r1.Index rather than by position in the loop. If indexing
                    // the other grid throws, the catch turns that into false.
                    if (grid.Rows[r1.Index] == null)
                        return false;

                    GridRow r2 = grid.Rows[r1.Index];

                    if (r2.LinkedDataCells.Count != r1.LinkedDataCells.Count)
                        return false;

                    if (r2.Region != r1.Region)
                        return false;

                    if (r2.RegionNameIndex != r1.RegionNameIndex)
                        return false;

                    if (r2.Y != r1.Y)
                        return false;

                    if (r2.Height != r1.Height)
                        return false;


                    // Cells are paired by position: r2's cells are enumerated and r1's are indexed
                    // at the same position. The count check above keeps the positions aligned.
                    // Only Region and RegionNameIndex are compared, not cell names.
                    int i = 0;
                    foreach (GridCell c1 in r2.LinkedDataCells)
                    {
                        GridCell c2 = r1.LinkedDataCells[i];
                        if (c2.Region != c1.Region)
                            return false;

                        if (c2.RegionNameIndex != c1.RegionNameIndex)
                            return false;

                        i++;
                    }

                }

                // Same pairing for columns by s1.Index, checking cell counts, region,
                // RegionNameIndex, X, Width and then cells by position.
                foreach (GridColumn s1 in this.Columns)
                {
                    if (grid.Columns[s1.Index] == null)
                        return false;

                    GridColumn s2 = grid.Columns[s1.Index];

                    if (s2.LinkedDataCells.Count != s1.LinkedDataCells.Count)
                        return false;

                    if (s2.Region != s1.Region)
                        return false;

                    if (s2.RegionNameIndex != s1.RegionNameIndex)
                        return false;

                    if (s2.X != s1.X)
                        return false;

                    if (s2.Width != s1.Width)
                        return false;


                    int i = 0;
                    foreach (GridCell c1 in s2.LinkedDataCells)
                    {
                        GridCell c2 = s1.LinkedDataCells[i];
                        if (c2.Region != c1.Region)
                            return false;

                        if (c2.RegionNameIndex != c1.RegionNameIndex)
                            return false;

                        i++;
                    }
                }
            }
            catch
            {

                return false;
            }


            return true;
        }
    }
}
