/*
 * Copies cell values from block header and block footer rows of a line-item table into the data
 * rows they belong to. Run sorts the rows by page, first line and the type's sort index, then
 * makes two passes through WriteHeaderFooterValues. The first pass runs top to bottom with
 * BlockData rows, so a header fills the data rows below it. The second runs bottom to top with
 * BlockSum rows, so a footer fills the data rows above it. Values go only into empty or missing
 * cells, and when final is false, price and total fields are not copied.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using GdPicture14;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class MergeRowsByLineItemTypes
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (MergeRowsByLineItemTypes));

        /// <summary>
        /// When final is false, the price and total columns are not copied from header or footer
        /// rows.
        /// </summary>
        public void Run(LineItemDataTable lineItemDataTable, Profile profile, bool final)
        {
            if (lineItemDataTable == null) throw new ArgumentNullException("lineItemDataTable");

            var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();

            var topToBottomRows =
                lineItemDataTable.Rows.OrderBy(x => x.Page).ThenBy(x => x.FirstLine).ThenBy(x =>
                                                                                                {
                                                                                                    LineItemType lineItemType = lineItemTypeService.GetLineItemType(x.LineItemTypeId);
                                                                                                    return lineItemType != null ? InternalNameLineItemTypeMapper.GetSortIndex(lineItemType.InternalName) : 0;
                                                                                                })
                    .ToList();
            PrintLines(topToBottomRows);
            WriteHeaderFooterValues("BlockData", topToBottomRows, lineItemTypeService, profile, final);

            // Reversing the sorted list lets the same forward scan reach each footer before it
            // reaches the data rows above it.
            var bottomUpRows = topToBottomRows.AsEnumerable().Reverse().ToList();
            PrintLines(bottomUpRows);
            WriteHeaderFooterValues("BlockSum", bottomUpRows, lineItemTypeService, profile, final);
        }

        /// <summary>
        /// Calls to this method are dropped unless the DEBUG symbol is defined. Even then it writes
        /// output only when info logging is enabled or a debugger is attached.
        /// </summary>
        [Conditional("DEBUG")]
        private static void PrintLines(List<LineItemDataRow> topToBottomRows)
        {
            if (_log.IsInfoEnabled || Debugger.IsAttached)
            {
                var stringBuilder = new StringBuilder();

                int index = 0;
                foreach (var row in topToBottomRows)
                {
                    // Numbering starts at 1 and follows the order of the list passed in, so the
                    // bottom-up listing gives the last row number 1.
                    index++;
                    stringBuilder.AppendLine(string.Format("{0}= P:{1} LN:{2} {3}", index, row.Page, row.FirstLine, row.PrintRow
                    (true)));
                }

                string shortInfo = stringBuilder.ToString();
                if (_log.IsInfoEnabled)
                {
                    _log.Info(shortInfo);
                }
                if (Debugger.IsAttached)
                {
                    Console.WriteLine(shortInfo);
                }
            }
        }

        private void WriteHeaderFooterValues(string internalNameOfLineItemTypeToUseCellValues, List<LineItemDataRow> rows, ILineItemTypeService lineItemTypeService, Profile profile, bool final)
        {
            var rowsToUse = new List<LineItemDataRow>();
            // With this profile setting off, only the most recent matching header or footer row is
            // kept. With it on, every matching row seen so far is collected.
            var mergeAllLineItemTypeRowsData = profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECOGNITION_UseAllLineItemBlockDataAndBlockSumValueForDataRows, false);

            foreach (var row in rows)
            {
                LineItemType lineItemType = lineItemTypeService.GetLineItemType(row.LineItemTypeId);

                bool lineItemTypeIdentified = lineItemType != null && lineItemType.InternalName == internalNameOfLineItemTypeToUseCellValues;
                if (lineItemTypeIdentified)
                {
                    if (!mergeAllLineItemTypeRowsData)
                    {
                        rowsToUse.Clear(); //Bisherige löschen, nur zuletzt gefundene benutzen                        
                    }

                    rowsToUse.Add(row);
                    continue;
                }

                // A row whose type cannot be resolved is treated as a data row. Rows of any other
                // type are passed over and leave rowsToUse unchanged, so one header keeps filling
                // every later data row until another matching row arrives.
                bool lineItemTypeDataRow = lineItemType == null || lineItemType.InternalName == "Data";
                if (lineItemTypeDataRow)
                {
                    //Werte aus Block-Header / Block-Footers kopieren
                    if (rowsToUse.Any())
                    {
                        // The collected rows are walked newest first. Because a cell is filled
                        // only while its text is empty, the nearest header or footer wins, and
                        // earlier ones fill only what is still empty.
                        List<LineItemDataRow> headerFooterRows = rowsToUse.AsEnumerable().Reverse().ToList();
                        foreach (var headerFooterRow in headerFooterRows)
                        {
                            foreach (var headerCell in headerFooterRow.LinkedDataCells)
                            {
                                //Nur mit Wert kopieren
                                if (string.IsNullOrWhiteSpace(headerCell.Text))
                                {
                                    continue;
                                }

                                LineItemDataTable lineItemDataTable = headerCell.DataTable;
                                LineItemDataColumn lineItemDataColumn = lineItemDataTable.GetColumn(headerCell.FieldName);

                                // A cell is skipped when its field has no column in the header
                                // cell's own table, when the field name marks static text, or when
                                // the column's FieldId is not positive.
                                bool isStaticText = lineItemDataColumn == null || headerCell.FieldName.ToUpper().Contains("STATISCHER TEXT");
                                if (isStaticText || lineItemDataColumn.FieldId <= 0)
                                {
                                    continue;
                                }

                                _log.DebugFormat("Use {0}", headerCell.RecognitionResult);

                                if (!final) //Nur für Lernen kopieren
                                {
                                    if ( 
                                           lineItemDataColumn.InternalNameOfField == "UnitPriceGross"
                                        || lineItemDataColumn.InternalNameOfField == "UnitPriceGrossBeforeDiscount"
                                        || lineItemDataColumn.InternalNameOfField == "UnitPrice"
                                        || lineItemDataColumn.InternalNameOfField == "UnitPriceNetBeforeDiscount"
                                        || lineItemDataColumn.InternalNameOfField == "TotalPrice"
                                        || lineItemDataColumn.InternalNameOfField == "TotalPriceNetBeforeDiscount"
                                        || lineItemDataColumn.InternalNameOfField == "TotalPriceGross"
                                        || lineItemDataColumn.InternalNameOfField == "TotalPriceGrossBeforeDiscount"
                                       )
                                    {
                                        continue;
                                    }
                                }

                                // Cells are matched by FieldName. An existing cell that already
                                // holds text is kept unchanged.
                                LineItemDataCell existingCell = 
                                    row.LinkedDataCells.FirstOrDefault(
                                        x => x.FieldName == headerCell.FieldName);

                                if (existingCell != null)
                                {
                                    if (string.IsNullOrWhiteSpace(existingCell.Text))
                                    {
                                        // The header result is cloned without alternatives, and
                                        // the clone's IsLineItemResult is set to false before it
                                        // replaces the empty cell's result.
                                        RecognitionResult cloneWithoutAlternatives = headerCell.RecognitionResult.CloneWithoutAlternatives();
                                        cloneWithoutAlternatives.IsLineItemResult = false;
                                        existingCell.RecognitionResult = cloneWithoutAlternatives; 
                                    }
                                }
                                else
                                {
                                    RecognitionResult cloneWithoutAlternatives = headerCell.RecognitionResult.CloneWithoutAlternatives();
                                    cloneWithoutAlternatives.IsLineItemResult = false;
                                    // When the data row has no cell for the field, a new cell
                                    // built from the same kind of clone is added under the header
                                    // cell's field name.
                                    LineItemDataCell cell = new LineItemDataCell(cloneWithoutAlternatives);
                                    row.AddDataCell(headerCell.FieldName, cell, true);
                                }
                            }
                        }
                    }
                }

            }
        }
    }
}
