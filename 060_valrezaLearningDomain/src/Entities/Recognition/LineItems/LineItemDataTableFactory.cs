/*
 * Builds and updates LineItemDataTable instances from a LineItemTable definition. CreateTable and
 * CreateDataTableByStructure copy the table's metadata and then call CreateMissingColumns, which
 * adds the fixed Typ column plus one column per field of each type used for table columns. The
 * Page and Line columns are added only on the development PC that DebugTools detects.
 * FillColumnByFixedValues then writes per-row values into those fixed columns, and SortColumns
 * reorders a table's columns using GetColumnNamesSorted. Columns are looked up by name throughout,
 * so a field's Name, not its InternalName, decides whether a column already exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    public class LineItemDataTableFactory
    {
        /// <summary>
        /// Names of the fixed columns. GetColumnNamesSorted always puts all three first, even where
        /// the Page and Line columns were never created.
        /// </summary>
        private const string ColumnNameOfLineItemType = "Typ";
        private const string ColumnNameOfPage = "Page";
        private const string ColumnNameOfLine = "Line";

        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemDataTableFactory));

        /// <summary>
        /// Thin wrapper that returns exactly what CreateDataTableByStructure builds.
        /// </summary>
        public LineItemDataTable CreateTable(LineItemTable lineItemTable)
        {
            return CreateDataTableByStructure(lineItemTable);
        }

        public LineItemDataTable CreateDataTableByStructure(LineItemTable lineItemTable)
        {
            if (lineItemTable == null) throw new ArgumentNullException("lineItemTable");

            LineItemDataTable lineItemDataTable = new LineItemDataTable();
            // New tables start as manual OCR with no recognition source. FillTypeColumn and
            // FillPageAndLineColumn copy the table's RecognitionSource into every cell they
            // create, so changing this default changes the source stamped on those cells.
            lineItemDataTable.RecognitionSource = RecognitionSource.NotSet;
            lineItemDataTable.OcrType = OcrType.Manual;
            lineItemDataTable.TableName = lineItemTable.TableName;
            lineItemDataTable.InternalName = lineItemTable.InternalName;
            lineItemDataTable.FFSkriptName = lineItemTable.FFSkriptName;
            lineItemDataTable.TableId = lineItemTable.Id;
            // Keeps a reference to the definition the columns were derived from.
            lineItemDataTable.LinkedLineItemTable = lineItemTable;

            // The table is freshly created here, so only the add branches below run. The
            // consistency warnings apply when CreateMissingColumns is called again on a table that
            // already has columns.
            CreateMissingColumns(lineItemTable, lineItemDataTable);

            return lineItemDataTable;
        }

        /// <summary>
        /// Fügt fehlende Spalten rein, Spalten die in keinem Typ existieren werden nicht zufällig entfernt.
        /// </summary>
        public void CreateMissingColumns(LineItemTable lineItemTable, LineItemDataTable lineItemDataTable)
        {
            if (lineItemTable == null) throw new ArgumentNullException("lineItemTable");
            if (lineItemDataTable == null) throw new ArgumentNullException("lineItemDataTable");

            // A table that already has columns is only logged, not cleared; its columns stay and
            // only missing ones are appended.
            if (lineItemDataTable.Columns.Any())
            {
                string msg = $"Extend filled Table {lineItemTable.DisplayName} / {lineItemTable.InternalName}";
                _log.Info(msg);
            }

            if (lineItemTable.Types != null && lineItemTable.Types.Count > 0)
            {
                // The check relies on the column indexer returning null for an unknown name, so an
                // existing Typ column is never added twice.
                if (lineItemDataTable.Columns[ColumnNameOfLineItemType] == null) //Namen statt InternalName da der ColumnName als ID fungiert
                {
                    lineItemDataTable.Columns.Add(ColumnNameOfLineItemType);
                }

                // Page and Line exist only on the development PC. FillPageAndLineColumn checks for
                // both columns, so on other machines those values are simply not written.
                if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.ValreZaEntwicklung))
                {

                    if (lineItemDataTable.Columns[ColumnNameOfPage] == null) //Seitenummer der Posten
                    {
                        lineItemDataTable.Columns.Add(ColumnNameOfPage);
                    }

                    if (lineItemDataTable.Columns[ColumnNameOfLine] == null) //Linie der Posten
                    {
                        lineItemDataTable.Columns.Add(ColumnNameOfLine);
                    }
                }

                foreach (LineItemType type in lineItemTable.Types)
                {
                    // A type excluded here adds no columns. A field it shares by Name with an
                    // included type still gets its column through that other type.
                    if (type.UseForTableColumns == false)
                    {
                        continue;
                    }

                    foreach (Field column in type.Fields.Values)
                    {
                        // Lookup is by display Name, so fields with the same Name in different
                        // types share one column. The first included type in Types order supplies
                        // its InternalName, regex list and Id.
                        var existColumn = lineItemDataTable.Columns[column.Name];
                        if (existColumn == null)
                        {
                            // The InternalName of each of the field's FieldTypes is handed to the
                            // new column as its regex list.
                            IEnumerable<string> regices = column.FieldTypes.Select(x => x.InternalName);
                            lineItemDataTable.Columns.Add(column.Name, column.InternalName, regices, column.Id);
                        }
                        else
                        {
                            // An existing column is only checked, never changed. A positive
                            // FieldId with an empty InternalNameOfField, or an empty FieldId with
                            // a set InternalNameOfField, is logged as a warning and breaks into an
                            // attached debugger.
                            if (existColumn.FieldId > 0 && string.IsNullOrWhiteSpace(existColumn.InternalNameOfField))
                            {
                                string msg = "InternalName not set for " + column.Name;
                                _log.Warn(msg);
                                DebugCTTools.BreakIfDebuggerIsAttached(msg);
                            }
                            else if (existColumn.FieldId <= 0 && string.IsNullOrWhiteSpace(existColumn.InternalNameOfField) == false)
                            {
                                string msg = "FieldId not set for " + column.Name;
                                _log.Warn(msg);
                                DebugCTTools.BreakIfDebuggerIsAttached(msg);
                            }
                        }
                    }
                }
            }
            else
            {
                // A table without types gets no columns at all, not even Typ. This is logged as an
                // error instead of being thrown.
                string errorMsg = "No Types for " + lineItemTable.DisplayName + " / " + lineItemTable.InternalName;
                _log.Error(errorMsg);
                DebugCTTools.BreakIfDebuggerIsAttached(errorMsg);
            }
        }

        /// <summary>
        /// Writes the type's display name into the row's Typ cell, and does nothing when the row is
        /// null or the table has no Typ column. A LineItemTypeId of 0 or less, a null table, or an
        /// id not found in Types all fall back to the translation of "Unbekannt". The translation
        /// service is resolved from the IoC kernel on each such call.
        /// </summary>
        public static void FillTypeColumn(LineItemTable lineItemTable, LineItemDataRow lineItemDataRow)
        {
            if (lineItemDataRow != null && lineItemDataRow.DataTable.Columns[ColumnNameOfLineItemType] != null)
            {
                LineItemType lineItemType = null;
                if (lineItemDataRow.LineItemTypeId > 0)
                {
                    if (lineItemTable != null)
                    {
                        lineItemType = lineItemTable.GetType(lineItemDataRow.LineItemTypeId);
                    }
                }

                string displayName;
                if (lineItemType != null)
                {
                    displayName = lineItemType.DisplayName;
                }
                else
                {
                    var translationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                    displayName = translationService.Translate("Unbekannt", "Unbekannt");
                }
                // The cell takes the row's page and the table's RecognitionSource and is marked as
                // Imported.
                LineItemDataCell typeDataCell = displayName.CreateDataCell(lineItemDataRow.Page, RecognitionType.Imported, lineItemDataRow.DataTable.RecognitionSource, ColumnNameOfLineItemType);

                lineItemDataRow.AddDataCell(ColumnNameOfLineItemType, typeDataCell, true);
            }
        }

        /// <summary>
        /// Fills all fixed columns of one row. The page and line part runs only on the development
        /// PC, matching the columns that CreateMissingColumns adds there.
        /// </summary>
        public static void FillColumnByFixedValues(LineItemTable lineItemTable, LineItemDataRow lineItemDataRow)
        {
            FillTypeColumn(lineItemTable, lineItemDataRow);

            if (DebugTools.IsCurrentPc(DebugTools.CompanyPc.ValreZaEntwicklung))
            {
                FillPageAndLineColumn(lineItemTable, lineItemDataRow);
            }
        }

        private static void FillPageAndLineColumn(LineItemTable lineItemTable, LineItemDataRow lineItemDataRow)
        {
            // Both Page and Line columns must exist; if either is missing, neither is filled.
            if (lineItemDataRow != null && lineItemDataRow.DataTable.Columns[ColumnNameOfPage] != null && lineItemDataRow.DataTable.Columns[ColumnNameOfLine] != null)
            {
                int page = lineItemDataRow.Page;
                // The row's region on its own page is assigned to both the page cell and the line
                // cell.
                Rectangle region = lineItemDataRow.Region(page);

                LineItemDataCell pageDataCell = page.ToString().CreateDataCell(page, RecognitionType.Imported, lineItemDataRow.DataTable.RecognitionSource, ColumnNameOfPage);
                pageDataCell.InternalValue = page; //Alte Seite ohne versatz
                pageDataCell.Region = region;
                lineItemDataRow.AddDataCell(ColumnNameOfPage, pageDataCell, true);

                // The row's first line number goes into the Line cell, both as text and as
                // InternalValue.
                int line = lineItemDataRow.FirstLine;
                LineItemDataCell lineDataCell = line.ToString().CreateDataCell(page, RecognitionType.Imported, lineItemDataRow.DataTable.RecognitionSource, ColumnNameOfLine);
                lineDataCell.InternalValue = line;
                lineDataCell.Region = region;
                lineItemDataRow.AddDataCell(ColumnNameOfLine, lineDataCell, true);
            }
        }

        /// <summary>
        /// Builds the display order in three steps. First come the three fixed names. Next come
        /// field names ordered by their value in lineItemTypeFieldsOrder, whose keys are field ids;
        /// values below 0 are skipped. Last come the remaining names from the plain order. Example:
        /// {7:2, 5:0, 9:-1} gives Typ, Page, Line, field 5, field 7, and then the others, including
        /// field 9.
        /// </summary>
        public static List<string> GetColumnNamesSorted(LineItemTable lineItemTable, Dictionary<int, int> lineItemTypeFieldsOrder)
        {
            List<string> list = new List<string>();
            list.Add(ColumnNameOfLineItemType);
            list.Add(ColumnNameOfPage);
            list.Add(ColumnNameOfLine);

            List<string> columnNamesSorted = GetColumnNamesSorted(lineItemTable);

            // The dictionary must not be null here; SortColumns calls this overload only with a
            // non-null one.
            foreach (var fieldOrder in lineItemTypeFieldsOrder.Where(fieldOrder => fieldOrder.Value > -1).OrderBy(fieldOrder => fieldOrder.Value))
            {
                Field col = lineItemTable.GetColumn(fieldOrder.Key);
                // Unknown field ids are skipped, and a Name already in the list is not added
                // again.
                if (col==null) continue;

                if (list.Contains(col.Name)) continue;
                list.Add(col.Name);
            }

            foreach (string columnName in columnNamesSorted)
            {
                if (list.Contains(columnName)) continue;
                // A name from the plain order is also dropped when it equals, ignoring case, the
                // InternalName of any field.
                if (lineItemTable.GetColumnByInternalName(columnName) != null) continue;
                list.Add(columnName);
            }

            return list;
        }

        /// <summary>
        /// Returns the fixed names followed by each field's Name in type order. GetColumns removes
        /// duplicates by Id, not by Name, so the same Name can appear more than once.
        /// </summary>
        public static List<string> GetColumnNamesSorted(LineItemTable lineItemTable)
        {
            List<string> columnNames = new List<string>();
            columnNames.Add(ColumnNameOfLineItemType);
            columnNames.Add(ColumnNameOfPage);
            columnNames.Add(ColumnNameOfLine);
            var columns = lineItemTable.GetColumns();
            foreach (Field field in columns)
            {
                columnNames.Add(field.Name);
            }
            return columnNames;
        }

        /// <summary>
        /// Setzt die Position der Spalten nach der Reihenfolge der LineItemTypes, unbenutzte Felder werden nicht entfernt.
        /// </summary>
        public static void SortColumns(LineItemTable lineItemTable, LineItemDataTable lineItemDataTable, Dictionary<int, int> lineItemTypeFieldsOrder)
        {
            if (lineItemTable == null) throw new ArgumentNullException("lineItemTable");
            // A null data table is ignored, while a null definition throws.
            if (lineItemDataTable == null) return;
            
            List<string> columnNamesSorted = null;
            // Without an order map, the plain field order from the definition is used.
            if (lineItemTypeFieldsOrder == null)
            {
                columnNamesSorted = GetColumnNamesSorted(lineItemTable);
            }
            if (lineItemTypeFieldsOrder != null)
            {
                columnNamesSorted = GetColumnNamesSorted(lineItemTable, lineItemTypeFieldsOrder);
            }

            // Existing columns are taken first, in the sorted name order. Names with no matching
            // column, such as Page and Line off the development PC, are skipped.
            List<LineItemDataColumn> columns = new List<LineItemDataColumn>(lineItemDataTable.Columns.Count);
            //Erst nach der Reihenfolge sortiert hinzufügen
            foreach (string columnName in columnNamesSorted)
            {
                LineItemDataColumn existingColumn = lineItemDataTable.GetColumnByName(columnName);
                if (existingColumn != null)
                {
                    columns.Add(existingColumn);
                }
            }

            //Dann hinter der sortierten Liste hinzufügen falls Spalte nicht in der Liste vorhanden (Z.B. Extern hinzugefügte Spalten)
            foreach (LineItemDataColumn column in lineItemDataTable.Columns)
            {
                // Columns not reached through the sorted names, for example ones added from
                // outside, are appended in their current relative order.
                if (columns.All(x => x.ColumnName != column.ColumnName))
                {
                    columns.Add(column);
                }
            }

            // The column list is replaced as a whole.
            lineItemDataTable.Columns.Columns = columns;
        }
    }
}
