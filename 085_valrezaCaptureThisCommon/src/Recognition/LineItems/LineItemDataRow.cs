using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    /// <summary>
    /// Eine Zeile einer <see cref="LineItemDataTable"/>; ihre Zellen hängen zugleich an ihren Spalten.
    /// </summary>
    [Serializable]
    public class LineItemDataRow : IDisposable, IEnumerable<LineItemDataCell>, ISimpleRecognitionRowResult
    {
        public string RowName { get; set; }

        /// <summary>
        /// The row's cells, e.g. for the row matching of a table row.
        /// </summary>
        public List<ISimpleRecognitionResult> GetCellResults() => LinkedDataCells.Cast<ISimpleRecognitionResult>().ToList();

        /// <summary>
        /// The summed width of the row's cells (the wider row wins an overlap).
        /// </summary>
        public int CompleteCellWidth => LinkedDataCells.Sum(c => c.Region.Width);

        public ValidityContainer Validity { get; set; } = ValidityContainer.Default;

        public LineItemDataCell GetCellByColumnName(string columnName) => this[columnName];

        public LineItemDataTable DataTable { get; set; }
        public LineItemDataRowCollection LinkedRowCollection { get; set; }
        public List<LineItemDataCell> LinkedDataCells { get; } = new List<LineItemDataCell>();

        public event LineItemDataRowChangedEventHandler ValueChanged;
        public event LineItemDataRowChangedEventHandler ValidityChanged;
        public event LineItemDataRowChangedEventHandler RegionChanged;

        /// <summary>
        /// Die Zeile passt zur erkannten Struktur der Tabelle (vollständig).
        /// </summary>
        public bool GoodRow { get; set; }

        /// <summary>
        /// Der Zeilentyp (LineItemType) der Tabellendefinition; 0 ohne Typ.
        /// </summary>
        public int LineItemTypeId { get; set; }
        public string InternalNameOfLineItemType { get; set; }

        public int Index => LinkedRowCollection?.IndexOf(this) ?? -1;

        /// <summary>
        /// Woher die Zeile stammt (z. B. ERP), wie die Quelle ihrer Zellen.
        /// </summary>
        public RecognitionSource RecognitionSource { get; set; }

        /// <summary>
        /// Eine neue Zeile derselben Tabelle mit geklonten Zellen, noch nicht in deren Zeilen (Add oder Insert hängt sie an).
        /// Ohne withValidity beginnen Zeile und Zellen ohne Gültigkeit.
        /// </summary>
        public LineItemDataRow Copy(bool withValidity)
        {
            var copy = new LineItemDataRow
            {
                RowName = RowName, GoodRow = GoodRow, LineItemTypeId = LineItemTypeId, InternalNameOfLineItemType = InternalNameOfLineItemType,
                RecognitionSource = RecognitionSource, DataTable = DataTable, CopyFromId = Id,
                Validity = withValidity ? (ValidityContainer)Validity.Clone() : ValidityContainer.Default
            };
            foreach (var cell in LinkedDataCells.ToList())
            {
                var cellCopy = (LineItemDataCell)cell.Clone();
                if (!withValidity) cellCopy.Validity = ValidityContainer.Default;
                cellCopy.DataTable = DataTable;
                cellCopy.ParentRow = copy;
            }
            return copy;
        }

        /// <summary>
        /// Die erste Seite, auf der eine Zelle erkannt wurde; -1 ohne Zellen mit Ergebnis.
        /// </summary>
        public int Page
        {
            get
            {
                var pages = LinkedDataCells.Where(c => c.RecognitionResult != null && c.RecognitionResult.Page > 0).Select(c => c.RecognitionResult.Page).ToList();
                return pages.Count > 0 ? pages.Min() : -1;
            }
        }

        public int FirstLine
        {
            get
            {
                var lines = LinkedDataCells.SelectMany(c => c.Lines).ToList();
                return lines.Count > 0 ? lines.Min() : 0;
            }
        }

        /// <summary>
        /// Identifies the row while rows are compared and removed; a copy gets a new one and keeps
        /// this one in CopyFromId.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public Guid CopyFromId { get; set; }

        /// <summary>
        /// The trained line item rule that found the row, and its row result (the learning
        /// domain's LearningRowResult2), while the recognition runs.
        /// </summary>
        public int TrainedLineItemId { get; set; }

        public object LearningRowResult2 { get; set; }

        public bool IsRecommendedForTraining { get; set; }

        /// <summary>
        /// Number of distinct OCR lines of the row's cells.
        /// </summary>
        public int LineCount => LinkedDataCells.SelectMany(c => c.Lines).Distinct().Count();

        public int GetFirstLineNoFromPage(int page) => Lines(page).DefaultIfEmpty(0).First();

        public int GetLastLineNoFromPage(int page) => Lines(page).DefaultIfEmpty(0).Last();

        public int GetFirstLineNoFromCurrentPage() => GetFirstLineNoFromPage(Page);

        public int GetLastLineNoFromCurrentPage() => GetLastLineNoFromPage(Page);

        /// <summary>
        /// Whether both rows hold a cell on one and the same OCR line of a page.
        /// </summary>
        public bool IsOverlapping(LineItemDataRow other)
        {
            if (other == null) return false;
            return LinkedDataCells.Select(c => c.Page).Distinct().Any(page => Lines(page).Intersect(other.Lines(page)).Any());
        }

        public string ToShortText()
        {
            return string.Format("P:{0} LN:{1} {2}", Page, FirstLine, PrintRowWithoutMetaInfo(false));
        }

        /// <summary>
        /// Like ToShortText, with the line type and the column names, e.g. "P:1 LN:3 [Article] Menge=2 | Preis=9,99".
        /// </summary>
        public string ToLongText()
        {
            return string.Format("P:{0} LN:{1} {2}", Page, FirstLine, PrintRow(true));
        }

        /// <summary>
        /// The row's line type and cells as one text line for logs.
        /// </summary>
        public string PrintRow(bool withColumnNames)
        {
            return string.Format("[{0}] {1}", InternalNameOfLineItemType, PrintRowWithoutMetaInfo(withColumnNames));
        }

        /// <summary>
        /// Copies the cells into the target row, column by column name.
        /// </summary>
        public void WriteDataTo(LineItemDataRow target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            foreach (var cell in LinkedDataCells.ToList())
            {
                target.AddDataCell(cell.ColumnName, (LineItemDataCell)cell.Clone());
            }
        }

        /// <summary>
        /// Takes the row out of its table's rows.
        /// </summary>
        public void Detach()
        {
            LinkedRowCollection?.Remove(this);
        }

        public IEnumerable<int> Lines(int page)
        {
            return LinkedDataCells.Where(c => c.Page == page).SelectMany(c => c.Lines).Distinct().OrderBy(x => x);
        }

        /// <summary>
        /// Die Vereinigung der Zellbereiche auf der Seite, sonst Rectangle.Empty.
        /// </summary>
        public Rectangle Region(int page)
        {
            var cells = LinkedDataCells.Where(c => c.Page == page && c.Region != Rectangle.Empty).ToList();
            if (cells.Count == 0) return Rectangle.Empty;
            return cells.Select(c => c.Region).Aggregate(Rectangle.Union);
        }

        /// <summary>
        /// The union of the cell regions on the page without the cells of the given columns,
        /// else Rectangle.Empty.
        /// </summary>
        public Rectangle Region(int page, List<string> columnNamesToIgnore)
        {
            var cells = LinkedDataCells.Where(c => c.Page == page && c.Region != Rectangle.Empty && (columnNamesToIgnore == null || !columnNamesToIgnore.Contains(c.ColumnName))).ToList();
            if (cells.Count == 0) return Rectangle.Empty;
            return cells.Select(c => c.Region).Aggregate(Rectangle.Union);
        }

        public IEnumerator<LineItemDataCell> GetEnumerator()
        {
            return LinkedDataCells.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public LineItemDataCell this[string columnName] => LinkedDataCells.FirstOrDefault(c => c.ColumnName == columnName);

        /// <summary>The cell of the table's column at the given index; null when the row has none there.</summary>
        public LineItemDataCell this[int columnIndex] => this[DataTable.Columns[columnIndex].ColumnName];

        public bool ContainsColumn(string columnName)
        {
            return this[columnName] != null;
        }

        /// <summary>
        /// Die Zellen der Zeile als eine Textzeile ohne Seite, Zeile und Gültigkeit, z. B. "Menge=2 | Preis=9,99".
        /// </summary>
        public string PrintRowWithoutMetaInfo(bool withColumnNames)
        {
            return string.Join(" | ", LinkedDataCells.Select(c => withColumnNames ? c.ColumnName + "=" + c.Text : c.Text));
        }

        /// <summary>
        /// Hängt die Zelle an diese Zeile und an die Spalte columnName der Tabelle. Eine vorhandene Zelle dieser Spalte
        /// wird mit overwrite ersetzt, sonst bleibt sie und wird zurückgegeben.
        /// </summary>
        public LineItemDataCell AddDataCell(string columnName, LineItemDataCell cell, bool overwrite = true)
        {
            var existing = this[columnName];
            if (existing != null)
            {
                if (!overwrite) return existing;
                existing.Dispose();
            }
            cell.ParentColumn = DataTable?.Columns.Find(columnName);
            cell.DataTable = DataTable;
            cell.ParentRow = this;
            return cell;
        }

        /// <summary>
        /// Legt eine Zelle mit diesem Text in der Spalte columnName an (siehe oben).
        /// </summary>
        public LineItemDataCell AddDataCell(string columnName, string text, object internalValue = null, Rectangle region = default, Rectangle originalRegion = default,
            ValidityContainer validity = null, int page = -1, bool overwrite = true, RecognitionSource source = RecognitionSource.NotSet)
        {
            return AddDataCell(columnName, new LineItemDataCell(text, region, originalRegion, validity, page, source, internalValue), overwrite);
        }

        /// <summary>
        /// Legt eine Zelle aus einem OCR-Bereich an (106's table analyzers): valid macht sie sicher durch die Erkennung,
        /// added kennzeichnet eine Zelle, die die Erkennung selbst ergänzt hat (Quelle PostProcessedByCodeLogic).
        /// </summary>
        public LineItemDataCell AddDataCell(string columnName, string text, Rectangle region, bool valid = false, int page = -1, bool added = false)
        {
            return AddDataCell(columnName, text, null, region, region, valid ? ValidityContainer.SafeByRecognition : ValidityContainer.Default, page, true,
                added ? RecognitionSource.PostProcessedByCodeLogic : RecognitionSource.NotSet);
        }

        /// <summary>
        /// Set by the price calculation check of the CI validations: whether it could run on this row, and its result.
        /// </summary>
        public bool PriceCalculationPossible { get; set; }

        public bool PriceCalculationValid { get; set; }

        /// <summary>
        /// The CI rule that removed this row, if any.
        /// </summary>
        public object DeletedSource { get; set; }

        /// <summary>
        /// Die Zelle der Spalte columnName; fehlt sie, wird eine leere angelegt, sofern die Tabelle die Spalte hat, sonst null.
        /// </summary>
        public LineItemDataCell GetOrCreateCell(string columnName)
        {
            var cell = this[columnName];
            if (cell != null || DataTable?.Columns.Find(columnName) == null) return cell;
            return AddDataCell(columnName, new LineItemDataCell(new RecognitionResult(RecognitionSource.NotSet)), false);
        }

        /// <summary>
        /// Die Zelle der Spalte column (über ihren Spaltennamen); null, wenn column null ist.
        /// </summary>
        public LineItemDataCell GetOrCreateCell(LineItemDataColumn column)
        {
            return column == null ? null : GetOrCreateCell(column.ColumnName);
        }

        public LineItemDataCell GetCellByColumn(LineItemDataColumn column)
        {
            return column == null ? null : LinkedDataCells.FirstOrDefault(c => c.ParentColumn == column);
        }

        public LineItemDataCell GetCellByFieldId(int fieldId)
        {
            return LinkedDataCells.FirstOrDefault(c => c.ParentColumn != null && c.ParentColumn.FieldId == fieldId);
        }

        public LineItemDataCell GetCellByInternalName(string internalName)
        {
            return LinkedDataCells.FirstOrDefault(c => c.InternalNameOfField == internalName);
        }

        /// <summary>
        /// All cells of the row whose field has this internal name (a row may hold several, e.g. static texts).
        /// </summary>
        public List<LineItemDataCell> GetCellsByInternalName(string internalName)
        {
            return LinkedDataCells.Where(c => c.InternalNameOfField == internalName).ToList();
        }

        /// <summary>
        /// Die Zelle des ersten internen Namens, den die Zeile hat; sonst null.
        /// </summary>
        public LineItemDataCell GetCellByInternalNames(params string[] internalNames)
        {
            return internalNames.Select(GetCellByInternalName).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Gleich, wenn jede Zelle eine gleiche Zelle derselben Spalte in der anderen Zeile hat.
        /// </summary>
        public bool Compare(LineItemDataRow other)
        {
            if (other == null || other.LinkedDataCells.Count != LinkedDataCells.Count) return false;
            return LinkedDataCells.All(c => c.Compare(other[c.ColumnName]));
        }

        public void OnLineItemDataRowValueChanged(LineItemDataCell cell)
        {
            ValueChanged?.Invoke(this, new LineItemDataRowChangedEventArgs(this, cell, DataTable));
            DataTable?.OnLineItemDataTableValueChanged(this, cell);
        }

        public void OnLineItemDataRowValidityChanged(LineItemDataCell cell)
        {
            ValidityChanged?.Invoke(this, new LineItemDataRowChangedEventArgs(this, cell, DataTable));
            DataTable?.OnLineItemDataTableValidityChanged(this, cell);
        }

        public void OnLineItemDataRowRegionChanged(LineItemDataCell cell)
        {
            RegionChanged?.Invoke(this, new LineItemDataRowChangedEventArgs(this, cell, DataTable));
            DataTable?.OnLineItemDataTableRegionChanged(this, cell);
        }

        /// <summary>
        /// Jede Zelle nimmt sich beim Dispose selbst aus der Liste.
        /// </summary>
        public void Dispose()
        {
            while (LinkedDataCells.Count > 0)
            {
                LinkedDataCells[0].Dispose();
            }
            LinkedRowCollection = null;
            DataTable = null;
        }
    
        // used by the line item recognition (106)

        /// <summary>
        /// Types of the rules that found the row.
        /// </summary>
        public List<Type> Rules { get; set; } = new List<Type>();

        /// <summary>
        /// Wie gut die Zeile zur gelernten Struktur passt; null ohne gelernte Struktur.
        /// </summary>
        public LearningRowResult LearningRowResult { get; set; }

        /// <summary>
        /// No row of the table on the same page comes before this one.
        /// </summary>
        public bool IsFirstRowOnPage => DataTable == null || !DataTable.Rows.Any(c => c.Page == Page && c.Index < Index);

        /// <summary>
        /// The row has cells in exactly these columns.
        /// </summary>
        public bool JustContainsColumnnames(IEnumerable<string> columnNames)
        {
            if (LinkedDataCells.Any(c => !columnNames.Contains(c.ColumnName)))
                return false;
            return columnNames.All(cn => this[cn] != null);
        }

        /// <summary>
        /// The free space above the row on the page: from the bottom of the row above it (or the top
        /// of the line item region) to the row's top, as wide as the line item region (or the page).
        /// </summary>
        public Rectangle GetPossibleRegionAbove(int page, Rectangle lineItemRegion, SinglePageResultReader reader)
        {
            var own = Region(page);
            if (own == Rectangle.Empty) return Rectangle.Empty;
            int top = lineItemRegion != Rectangle.Empty ? lineItemRegion.Top : 0;
            var above = OtherRowRegions(page).Where(r => r.Bottom <= own.Top).Select(r => r.Bottom);
            if (above.Any()) top = Math.Max(top, above.Max());
            return HorizontalBand(lineItemRegion, reader, own, top, own.Top);
        }

        /// <summary>
        /// The free space below the row on the page: from the row's bottom to the top of the row
        /// below it (or the bottom of the line item region, or of the page).
        /// </summary>
        public Rectangle GetPossibleRegionBelow(int page, Rectangle lineItemRegion, SinglePageResultReader reader)
        {
            var own = Region(page);
            if (own == Rectangle.Empty) return Rectangle.Empty;
            int bottom = lineItemRegion != Rectangle.Empty ? lineItemRegion.Bottom : (reader != null ? reader.ImageHeight : own.Bottom);
            var below = OtherRowRegions(page).Where(r => r.Top >= own.Bottom).Select(r => r.Top);
            if (below.Any()) bottom = Math.Min(bottom, below.Min());
            return HorizontalBand(lineItemRegion, reader, own, own.Bottom, bottom);
        }

        private IEnumerable<Rectangle> OtherRowRegions(int page)
        {
            if (DataTable == null) return Enumerable.Empty<Rectangle>();
            return DataTable.Rows.Where(r => r != this).Select(r => r.Region(page)).Where(r => r != Rectangle.Empty);
        }

        private static Rectangle HorizontalBand(Rectangle lineItemRegion, SinglePageResultReader reader, Rectangle own, int top, int bottom)
        {
            int left = lineItemRegion != Rectangle.Empty ? lineItemRegion.Left : 0;
            int right = lineItemRegion != Rectangle.Empty ? lineItemRegion.Right : (reader != null ? reader.ImageWidth : own.Right);
            return new Rectangle(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
        }
}
}
