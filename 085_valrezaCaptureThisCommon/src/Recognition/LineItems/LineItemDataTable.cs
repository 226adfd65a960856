using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    /// <summary>
    /// Eine Positionstabelle: Spalten (je Feld) und Zeilen, deren Zellen die Erkennungsergebnisse tragen.
    /// </summary>
    [Serializable]
    public class LineItemDataTable : IEnumerable<LineItemDataRow>
    {
        /// <summary>
        /// Adds an empty row to the table and returns it.
        /// </summary>
        public LineItemDataRow CreateNewRow()
        {
            var row = new LineItemDataRow();
            Rows.Add(row);
            return row;
        }

        public void Add(LineItemDataRow row)
        {
            Rows.Add(row);
        }

        /// <summary>
        /// Entfernt alle Zeilen; ihre Zellen verlassen auch die Spalten.
        /// </summary>
        public void ClearRows()
        {
            foreach (var row in Rows.ToList())
            {
                row.Dispose();
            }
            Rows.Clear();
        }

        public void Clear() => ClearRows();

        public LineItemDataTable()
        {
            Columns = new LineItemDataColumnCollection { DataTable = this };
            Rows = new LineItemDataRowCollection { DataTable = this };
        }

        public LineItemDataTable(string tableName, int tableId = 0) : this()
        {
            TableName = tableName;
            TableId = tableId;
        }

        public string TableName { get; set; }
        public int TableId { get; set; }
        /// <summary>
        /// Der Schlüssel der Tabelle in LineItemData, wie TableId.
        /// </summary>
        public int Id { get => TableId; set => TableId = value; }
        public string Description { get; set; }
        public string InternalName { get; set; }
        public string FFSkriptName { get; set; }
        public RecognitionSource RecognitionSource { get; set; }
        public OcrType OcrType { get; set; }

        /// <summary>
        /// Die Tabellendefinition (LineItemTable der Learning-Domäne), aus der die Tabelle erzeugt wurde.
        /// </summary>
        public object LinkedLineItemTable { get; set; }

        public LineItemDataColumnCollection Columns { get; }
        public LineItemDataRowCollection Rows { get; }

        /// <summary>
        /// Number of rows.
        /// </summary>
        public int Count => Rows.Count;

        /// <summary>
        /// Die entfernten Zeilen (LineItemDataRowCollection.Remove), mit den Spalten, die sie brauchen.
        /// </summary>
        public LineItemDataTable DeletedRowsTable { get; set; }

        public event LineItemDataTableChangedEventHandler ValueChanged;
        public event LineItemDataTableChangedEventHandler ValidityChanged;
        public event LineItemDataTableChangedEventHandler RegionChanged;

        /// <summary>
        /// Zuerst nach dem internen Feldnamen, sonst nach dem Spaltennamen.
        /// </summary>
        public LineItemDataColumn GetColumnByInternalNameOrName(string internalNameOrColumnName)
        {
            if (string.IsNullOrEmpty(internalNameOrColumnName)) return null;
            return Columns.GetColumnByInternalNameOfField(internalNameOrColumnName) ?? Columns[internalNameOrColumnName];
        }

        public LineItemDataColumn GetColumnByName(string columnName)
        {
            return Columns.Find(columnName);
        }

        public LineItemDataColumn GetColumnByInternalName(string internalNameOfField)
        {
            return Columns.GetColumnByInternalNameOfField(internalNameOfField);
        }

        /// <summary>
        /// Kopie mit eigenen Spalten, Zeilen und geklonten Zellen; die Tabellendefinition wird geteilt, gelöschte Zeilen nicht kopiert.
        /// </summary>
        public object Clone()
        {
            var clone = new LineItemDataTable(TableName, TableId)
            {
                Identity = Identity,
                InternalName = InternalName,
                Description = Description,
                FFSkriptName = FFSkriptName,
                RecognitionSource = RecognitionSource,
                OcrType = OcrType,
                LinkedLineItemTable = LinkedLineItemTable
            };
            foreach (var column in Columns)
            {
                clone.Columns.Add(column.ColumnName, column.InternalNameOfField, column.InternalNameOfFieldType, column.FieldId);
            }
            foreach (var row in Rows)
            {
                var rowClone = new LineItemDataRow { GoodRow = row.GoodRow, LineItemTypeId = row.LineItemTypeId, InternalNameOfLineItemType = row.InternalNameOfLineItemType };
                clone.Rows.Add(rowClone);
                foreach (var cell in row)
                {
                    var cellClone = (LineItemDataCell)cell.Clone();
                    cellClone.ParentColumn = cell.ColumnName == null ? null : clone.Columns.Find(cell.ColumnName);
                    cellClone.DataTable = clone;
                    cellClone.ParentRow = rowClone;
                }
            }
            return clone;
        }

        public LineItemDataColumn GetColumn(string columnName) => GetColumnByName(columnName);

        /// <summary>
        /// The column of the first of the internal field names that the table has, else null.
        /// </summary>
        public LineItemDataColumn GetColumnByInternalNameOfField(params string[] internalNamesOfFields)
        {
            return internalNamesOfFields.Select(GetColumnByInternalName).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Rows in reading order (see LineItemDataRowCollection.SortRows).
        /// </summary>
        public void SortRows() => Rows.SortRows();

        /// <summary>
        /// Cells of all rows that are not marked wrong.
        /// </summary>
        public int ValidCellsCount => Rows.SelectMany(r => r.LinkedDataCells).Count(c => c.Validity != null && !c.Validity.IsWrong());

        /// <summary>
        /// The OCR items that the cells were read from.
        /// </summary>
        public List<OcrItem> GetOcrItems()
        {
            return Rows.SelectMany(r => r.LinkedDataCells).Select(c => c.LinkedOcrItem).Where(x => x != null).ToList();
        }

        public LineItemDataColumn GetColumnByFieldId(int fieldId)
        {
            return Columns.FirstOrDefault(c => c.FieldId == fieldId);
        }

        /// <summary>
        /// Entfernt alle Handler der Tabellenereignisse.
        /// </summary>
        public void ClearEvents()
        {
            ValueChanged = null;
            ValidityChanged = null;
            RegionChanged = null;
        }

        internal void OnLineItemDataTableValueChanged(LineItemDataRow row, LineItemDataCell cell)
        {
            ValueChanged?.Invoke(this, new LineItemDataTableChangedEventArgs(row, cell, this, null, null));
        }

        internal void OnLineItemDataTableValidityChanged(LineItemDataRow row, LineItemDataCell cell)
        {
            ValidityChanged?.Invoke(this, new LineItemDataTableChangedEventArgs(row, cell, this, null, null));
        }

        internal void OnLineItemDataTableRegionChanged(LineItemDataRow row, LineItemDataCell cell)
        {
            RegionChanged?.Invoke(this, new LineItemDataTableChangedEventArgs(row, cell, this, null, null));
        }

        public IEnumerator<LineItemDataRow> GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return $"{TableName}: {Columns.Count} Spalten, {Rows.Count} Zeilen";
        }
        public DateTime LastChangeOn { get; set; }

        // change counters and row lookup used by the completion grid (130)
        public int Revision { get; set; }
        public int ValidationRevision { get; set; }
        public LineItemDataRow GetRowByLinkedId(Guid id) => Rows.FirstOrDefault(r => r.Id == id);
        // used by the recognition engine (106): validation writes rows back by id and tells tables apart by identity
        /// <summary>
        /// The identity of the table, kept by the validation input table made from it.
        /// </summary>
        public Guid Identity { get; set; } = Guid.NewGuid();

        /// <summary>
        /// The number of cells in all rows.
        /// </summary>
        public int CellCount => Rows.Sum(r => r.LinkedDataCells.Count);

        public LineItemDataRow GetRowById(Guid id) => Rows.FirstOrDefault(r => r.Id == id);

        /// <summary>
        /// Adds an empty row with the given id and returns it.
        /// </summary>
        public LineItemDataRow CreateNewRow(Guid id)
        {
            var row = CreateNewRow();
            row.Id = id;
            return row;
        }

        /// <summary>The row at the given index.</summary>
        public LineItemDataRow this[int index] => Rows[index];

        /// <summary>
        /// The outline of the table on each page it has cells on, without the cells of the given
        /// columns, so that their regions don't stretch it.
        /// </summary>
        public List<valreza.AF.Common.ImageViewer.HighlightRegion> GetRegions(List<string> columnNamesToIgnore)
        {
            var ignore = columnNamesToIgnore ?? new List<string>();
            return Rows.SelectMany(r => r.LinkedDataCells)
                .Where(c => c.Page > 0 && !c.Region.IsEmpty && !ignore.Contains(c.ColumnName))
                .GroupBy(c => c.Page)
                .Select(g => new valreza.AF.Common.ImageViewer.HighlightRegion(string.Empty, g.Select(c => c.Region).Aggregate(System.Drawing.Rectangle.Union), valreza.AF.Presentation.ColorLibrary.lineItem_rowRegionOnViewer, g.Key))
                .ToList();
        }

        /// <summary>
        /// The rectangle around all cells of the table on the page; empty when it has none there.
        /// </summary>
        public System.Drawing.Rectangle GetRegion(int page)
        {
            var regions = Rows.SelectMany(r => r.LinkedDataCells).Where(c => c.Page == page && !c.Region.IsEmpty).Select(c => c.Region).ToList();
            if (!regions.Any())
                return System.Drawing.Rectangle.Empty;
            return regions.Aggregate(System.Drawing.Rectangle.Union);
        }
    
        // used by the line item recognition (106)

        public IEnumerable<int> Lines(int page) => Rows.Lines(page);

        public void SortColumns() => Columns.SortColumns();

        /// <summary>
        /// The document amount (e.g. the net amount) that the table's amounts add up to.
        /// </summary>
        public RecognitionResult RelatedAmountField { get; set; }

        /// <summary>
        /// The row is the last of its page and at least two rows are on that page.
        /// </summary>
        public bool IsLastRowOnPage(LineItemDataRow row)
        {
            return Rows.Count(v => v.Page == row.Page) > 1 && row == Rows.LastOrDefault(v => v.Page == row.Page);
        }

        /// <summary>
        /// At least three rows are on the row's page and it is neither the first nor the last of them.
        /// </summary>
        public bool IsNotFirstOrLastRowOnPage(LineItemDataRow row)
        {
            var rowsOnPage = Rows.Where(v => v.Page == row.Page).ToList();
            return rowsOnPage.Count > 2 && row != rowsOnPage.First() && row != rowsOnPage.Last();
        }

        /// <summary>
        /// The left edge of the nearest column right of the cell of the row in this column (or of
        /// the column); 0 when no column lies further right.
        /// </summary>
        public int GetRightBorderFrom(LineItemDataColumn column, int page, LineItemDataRow row = null)
        {
            var region = BorderReference(column, page, row);
            var lefts = Columns.Select(c => c.Region(page)).Where(r => r.Left > region.Right).Select(r => r.Left);
            return lefts.Any() ? lefts.Min() : 0;
        }

        /// <summary>
        /// The right edge of the nearest column left of the cell of the row in this column (or of
        /// the column); 0 when no column lies further left.
        /// </summary>
        public int GetLeftBorderFrom(LineItemDataColumn column, int page, LineItemDataRow row = null)
        {
            var region = BorderReference(column, page, row);
            var rights = Columns.Select(c => c.Region(page)).Where(r => r.Right < region.Left && r.Right != 0).Select(r => r.Right);
            return rights.Any() ? rights.Max() : 0;
        }

        private static System.Drawing.Rectangle BorderReference(LineItemDataColumn column, int page, LineItemDataRow row)
        {
            var region = System.Drawing.Rectangle.Empty;
            if (row != null && column != null && row[column.ColumnName] != null)
                region = row[column.ColumnName].Region;
            if (region == System.Drawing.Rectangle.Empty && column != null)
                region = column.Region(page);
            return region;
        }
}
}
