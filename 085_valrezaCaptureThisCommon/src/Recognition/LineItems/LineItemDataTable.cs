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
    }
}
