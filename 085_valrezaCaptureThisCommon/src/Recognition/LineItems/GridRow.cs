using valreza.CaptureThis.Common.Recognition.LineItems.Compare;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    /// <summary>
    /// A table row made of its cells; it also serves as a custom type descriptor so a data grid
    /// shows one property per table column.
    /// </summary>
    [Serializable]
    public class GridRow : IEnumerable<GridCell>, IDisposable, ICustomTypeDescriptor, IComparable
    {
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
                return "Row" + regionNameIndex.ToString();
            }
        }

        /// <summary>
        /// DataMember is read only by DataContract serialization, while the class itself uses
        /// binary Serializable.
        /// </summary>
        [DataMember]
        public string RowName { get; set; }
        public Grid DataTable { get; set; }

        private GridRowCollection linkedRowCollection;
        /// <summary>
        /// Holt oder setzt LinkedRowCollection.
        /// </summary>
        [DataMember]
        public GridRowCollection LinkedRowCollection
        {
            get
            {
                return linkedRowCollection;
            }
            set
            {
                linkedRowCollection = value;
            }
        }

        int y;
        /// <summary>
        /// Holt oder setzt y.
        /// </summary>
        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        int height;
        /// <summary>
        /// Holt oder setzt Height.
        /// </summary>
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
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

        private List<GridCell> linkedDataCells = new List<GridCell>();
        /// <summary>
        /// Holt oder setzt LinkedDataCells.
        /// </summary>
        [DataMember]
        public List<GridCell> LinkedDataCells
        {
            get { return linkedDataCells; }
            set { linkedDataCells = value; }
        }

        /// <summary>
        /// Holt Index.
        /// </summary>
        public int Index
        {
            get
            {
                if (linkedRowCollection != null)
                {
                    return linkedRowCollection.IndexOf(this);
                }
                return -1;
            }
            set
            {
                if (linkedRowCollection != null)
                {
                    linkedRowCollection.ChangeIndex(this, value);
                }
            }
        }

        bool valid;
        /// <summary>
        /// Holt oder setzt Valid.
        /// </summary>
        [DataMember]
        public bool Valid
        {
            get
            {
                return valid;
            }
            set
            {
                valid = value;
            }
        }

        /// <summary>
        /// Holt oder setzt Rules.
        /// </summary>
        public List<Type> Rules
        {
            get
            {
                return rules;
            }
            set
            {
                rules = value;
            }
        }

        /// <summary>
        /// Prüft, ob JustContainsColumnnames.
        /// </summary>
        /// <param name="columnNames"></param>
        /// <returns></returns>
        public bool JustContainsColumnnames(IEnumerable<string> columnNames)
        {
            foreach (var cell in linkedDataCells)
            {
                // Cells are matched by ItemName here but looked up by ArrayName in the indexer, so
                // both names must agree for this to hold.
                if (!columnNames.Contains(cell.ItemName))
                {
                    return false;
                }
            }
            foreach (var cn in columnNames)
            {
                if (this[cn] == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Prüft, ob ContainsColumn.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool ContainsColumn(string columnName)
        {
            if (linkedDataCells.Where(c => c.ArrayName == columnName).Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gibt eine System.String mit der aktuellen Row zurück.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Cells are listed left to right by region, not in list order.
            string s = "Row " + Index.ToString() + " : ";
            foreach (var cell in linkedDataCells.OrderBy(c => c.Region.Left))
            {
                s += cell.ArrayName + "='" + cell.ArrayIndex.ToString() + "'";
            }
            return s;
        }

        private List<Type> rules = new List<Type>();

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
        /// Holt column.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public GridCell this[string columnName]
        {
            get
            {
                return linkedDataCells.FirstOrDefault(c => c.ArrayName == columnName);
            }
        }

        /// <summary>
        /// Holt column.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GridCell this[int index]
        {
            get
            {
                // Looks up the column at that table position, then the cell of this row that
                // belongs to it; the column indexer throws for an out-of-range index rather than
                // returning null.
                var column = DataTable.Columns[index];
                if (column != null)
                {
                    return linkedDataCells.FirstOrDefault(c => c.ParentColumn == column);
                }
                return null;
            }
        }

        /// <summary>
        /// Prüft, ob IsFirstRowOnPage.
        /// </summary>
        public bool IsFirstRowOnPage
        {
            get
            {
                // Counts earlier rows on the same page; each Index lookup scans the row list, so
                // this grows with the square of the row count.
                var erg = DataTable.Rows.Where(c => c.Page == Page && c.Index < Index).Count();
                if (erg == 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Prüft, ob IsLastRowOnPage.
        /// </summary>
        public bool IsLastRowOnPage
        {
            get
            {
                var erg = DataTable.Rows.Where(c => c.Page == Page && c.Index > Index).Count();
                if (erg == 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Holt Page.
        /// </summary>
        public int Page
        {
            get
            {
                // A row without cells falls back to page 1.
                if (linkedDataCells != null && linkedDataCells.Count > 0)
                {
                    return linkedDataCells.Min(c => c.Page);
                }
                return 1;
            }
        }

        /// <summary>
        /// Gibt Ressourcen frei, die von GridRow verwendet werden.
        /// </summary>
        public void Dispose()
        {
            // Like GridColumn.Dispose, this loop ends only if each cell's Dispose removes it from
            // this row.
            while (linkedDataCells.Count > 0)
            {
                var cell = linkedDataCells[0];
                cell.Dispose();
            }
            DataTable = null;
            LinkedRowCollection = null;
        }

        /// <summary>
        /// Returns the collection of custom attributes for this instance of a component.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.ComponentModel.AttributeCollection"/> containing the attributes for this object.
        /// </returns>
        /// <seealso cref="AttributeCollection"/>
        public AttributeCollection GetAttributes()
        {
            // Only the property members are implemented; any caller using the other descriptor
            // members gets NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the class name of this instance of a component.
        /// </summary>
        /// <returns>
        /// The class name of the object, or null if the class does not have a name.
        /// </returns>
        public string GetClassName()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the name of this instance of a component.
        /// </summary>
        /// <returns>
        /// The name of the object, or null if the object does not have a name.
        /// </returns>
        public string GetComponentName()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a type converter for this instance of a component.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.TypeConverter"/> that is the converter for this object, or null if there is no <see cref="T:System.ComponentModel.TypeConverter"/> for this object.
        /// </returns>
        public TypeConverter GetConverter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the default event for this instance of a component.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.ComponentModel.EventDescriptor"/> that represents the default event for this object, or null if this object does not have events.
        /// </returns>
        public EventDescriptor GetDefaultEvent()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the default property for this instance of a component.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptor"/> that represents the default property for this object, or null if this object does not have properties.
        /// </returns>
        public PropertyDescriptor GetDefaultProperty()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an editor of the specified type for this instance of a component.
        /// </summary>
        /// <param name="editorBaseType">A <see cref="T:System.Type"/> that represents the editor for this object.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> of the specified type that is the editor for this object, or null if the editor cannot be found.
        /// </returns>
        public object GetEditor(Type editorBaseType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the events for this instance of a component.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="T:System.Attribute"/> that is used as a filter.</param>
        /// <returns>
        /// An <see cref="T:System.ComponentModel.EventDescriptorCollection"/> that represents the filtered events for this component instance.
        /// </returns>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the events for this instance of a component using the attribute array as a filter.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.ComponentModel.EventDescriptorCollection"/> that represents the filtered events for this component instance.
        /// </returns>
        public EventDescriptorCollection GetEvents()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="T:System.Attribute"/> that is used as a filter.</param>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> that represents the filtered properties for this component instance.
        /// </returns>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // One property per table column, in column order, so a bound grid's columns follow the
            // table's columns; the attribute filter is not applied.
            var tmp = new PropertyDescriptorCollection(null);
            foreach (var column in DataTable.Columns)
            {
                var pd = new GridCellPropertyDescriptor(column, column.ColumnName);
                tmp.Add(pd);
            }
            return tmp;
        }

        /// <summary>
        /// Returns the properties for this instance of a component.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"/> that represents the properties for this component instance.
        /// </returns>
        public PropertyDescriptorCollection GetProperties()
        {
            var tmp = new PropertyDescriptorCollection(null);
            foreach (var column in DataTable.Columns)
            {
                var pd = new GridCellPropertyDescriptor(column, column.ColumnName);
                tmp.Add(pd);
            }
            return tmp;
        }

        /// <summary>
        /// Returns an object that contains the property described by the property descriptor.
        /// </summary>
        /// <param name="pd">A <see cref="T:System.ComponentModel.PropertyDescriptor"/> that represents the property whose owner is to be found.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that represents the owner of the specified property.
        /// </returns>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Prüft Gleichheit.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Compare(GridRow other)
        {
            if (other == null)
            {
                return false;
            }
            // Rows at different positions never compare equal, even with identical cells.
            if (Index != other.Index)
            {
                return false;
            }

            if (RowName != other.RowName)
            {
                return false;
            }

            if (Page != other.Page)
            {
                return false;
            }
            // Cells are compared pairwise in list order, as in GridColumn.Equals.
            if (linkedDataCells == null && other.linkedDataCells != null)
            {
                return false;
            }
            if (linkedDataCells != null && other.linkedDataCells == null)
            {
                return false;
            }

            if (linkedDataCells != null)
            {
                if (linkedDataCells.Count != other.linkedDataCells.Count)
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
            }
            return true;
        }

        /// <summary>
        /// Holt Differenz.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public RowDifferenceContainer GetDirrerence(GridRow other)
        {
            var d = new RowDifferenceContainer();
            int index = 0;
            foreach (var onecell in this)
            {
                // Each cell is matched by ArrayName; a name missing from the other row passes null
                // to GetDifference. Cells only the other row has are not reported.
                GridCell othercell = other[onecell.ArrayName];
                var diff = onecell.GetDifference(othercell);
                if (!diff.Equal)
                {
                    d.Cells.Add(diff);
                    d.Equal = false;
                }
                index++;
            }
            d.Index = Index;
            return d;
        }

        /// <summary>
        /// Vergleicht die aktuelle Instanz mit einer anderen Instanz desselben Typs und gibt als Ergebnis des Vergleichs eine ganze Zahl mit Vorzeichen zurück.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            GridRow gridRow = (GridRow)obj;
            GridRow gridRowSelf = this;
            // Sorts by page first, then by the top edge of the cell region within the page.
            if (gridRow.Page > gridRowSelf.Page)
            {
                return -1;
            }
            if (gridRow.Page < gridRowSelf.Page)
            {
                return 1;
            }
            Rectangle regionOther = gridRow.Region;
            Rectangle regionSelf = gridRowSelf.Region;
            if (regionOther.Top > regionSelf.Top)
            {
                return -1;
            }
            if (regionOther.Top < regionSelf.Top)
            {
                return 1;
            }
            return 0;
        }
    }
}
