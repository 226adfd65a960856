/*
 * Checks each block sum of a recognized line-item table against the data rows it closes, and the
 * total of all block sums against a reference total on the document. Based on these checks, the
 * amount cells are marked safe or wrong by calculation. Run resolves the BlockSum type, the
 * table's data type, the amount column and the reference result. It then walks the block-sum rows
 * in page and line order, each time summing the data rows between that block sum and the previous
 * one. GetSumFieldAndColumns picks the amount column and reference field from a statistics
 * configuration with fixed fallbacks, and cells already marked safe keep their validity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class ValidateRowsByLineItemTypes
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (ValidateRowsByLineItemTypes));

        public void Run(RecognitionContainer container, LineItemDataTable dataTable,
                        ValidationConfigContainer validationConfigContainer)
        {
            if (container == null) throw new ArgumentNullException("container");
            if (dataTable == null) throw new ArgumentNullException("dataTable");
            if (validationConfigContainer == null) throw new ArgumentNullException("validationConfigContainer");

            // Tables without a TableId, or whose rows were entered manually, keep their existing
            // validity.
            if (dataTable.TableId == 0 || dataTable.RecognitionSource == RecognitionSource.Manual)
            {
                //use existing
                return;
            }

            var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
            List<LineItemType> lineItemTypes = lineItemTypeService.GetLineItemTypes();
            LineItemType blockSumType = lineItemTypes.FirstOrDefault(x => x.InternalName == "BlockSum");

            if (blockSumType != null)
            {
                var lineItemService = Kernel.Instance.Get<ILineItemService>();
                LineItemTable lineItemTable = lineItemService.GetTable(dataTable.TableId);
                // The table's types are loaded on demand when none are present yet.
                if (lineItemTable.Types.Count == 0)
                {
                    lineItemService.LoadTypes(lineItemTable);
                }

                // The data type is the table's type whose internal name is Data, or failing that a
                // type with a blank internal name, in both cases not named Unknown. Without a data
                // type nothing is validated.
                LineItemType dataType =
                    lineItemTable.Types.FirstOrDefault(
                        x => x.InternalName == "Data" && x.Name != "Unknown");

                if (dataType == null)
                {
                    dataType =
                        lineItemTable.Types.FirstOrDefault(
                            x => string.IsNullOrWhiteSpace(x.InternalName) && x.Name != "Unknown");
                }

                if (dataType == null) return;

                // This is a deferred query, so each enumeration below reads dataTable.Rows again.
                IOrderedEnumerable<LineItemDataRow> blockSumRows =
                    dataTable.Rows.Where(c => c.LineItemTypeId == blockSumType.Id)
                             .OrderBy(x => x.Page)
                             .ThenBy(x => x.GetFirstLineNoFromCurrentPage());

                LineItemDataRow lastBlockSumRow = null;

                //find Rows to sum i.e data rows between block sums


                RecognitionResult refFieldResult;
                LineItemDataColumn amountColumn;
                GetSumFieldAndColumns(container, dataTable, out refFieldResult, out amountColumn);

                if (amountColumn == null) return;

                foreach (LineItemDataRow blockSumRow in blockSumRows)
                {
                    // Block sums without a positive page are skipped and do not become
                    // lastBlockSumRow.
                    if (blockSumRow.Page <= 0)
                        continue;

                    // The rows summed are data rows after the previous block sum, either above
                    // this block sum on its own page or on the page before it. For example, with
                    // the previous block sum at index 5 and the current one at index 12 on page 2,
                    // data rows with index 6 to 11 on page 2 and rows with index above 5 on page 1
                    // are taken.
                    var rows =
                        dataTable.Rows.Where(
                            c =>
                            (((c.Index < blockSumRow.Index && c.Page == blockSumRow.Page) || ((lastBlockSumRow != null && c.Index > lastBlockSumRow.Index || lastBlockSumRow == null) && c.Page == blockSumRow.Page - 1))) &&
                            ((lastBlockSumRow == null || c.Index > lastBlockSumRow.Index)) &&
                            ((dataType == null && c.LineItemTypeId <= 0) || (dataType != null && c.LineItemTypeId == dataType.Id))
                        ).ToList();

                    // Sum over nullable decimals skips rows without an amount and returns 0 when
                    // no row is selected, so a block sum with no data rows above it is compared
                    // with 0.
                    decimal? sum = rows.Sum(x => x.GetAmount(amountColumn.ColumnName));
                    var blockSumAmount = blockSumRow.GetAmount(amountColumn.ColumnName);
                    bool isValid =
                        sum.IsSimilar(blockSumAmount, validationConfigContainer.SumTolerance);

                    // The same outcome is applied to the block-sum cell and to every summed cell.
                    ValidityContainer validity = isValid ? ValidityContainer.SafeByCalculation : ValidityContainer.WrongByCalculation;
                    SetValidity(rows, blockSumRow, amountColumn, validity);

                    lastBlockSumRow = blockSumRow;
                }

                if (refFieldResult != null)
                {
                    decimal? refSumValue = refFieldResult.InternalValue as decimal?;
                    if (refSumValue.HasValue)
                    {
                        // The total adds the amounts of every block-sum row, including rows
                        // skipped above for lacking a positive page.
                        decimal? totalSum =
                            blockSumRows.Sum(x => x.GetAmount(amountColumn.ColumnName));

                        // Only a match raises the block-sum cells and the reference result to
                        // safe. A mismatch leaves them as the loop above set them.
                        if (totalSum.IsSimilar(refSumValue, validationConfigContainer.SumTolerance))
                        {
                            foreach (LineItemDataRow dataRow in blockSumRows)
                            {
                                LineItemDataCell cell = dataRow.GetCellByColumn(amountColumn);
                                if (cell != null && !cell.Validity.IsSafe()) cell.Validity = ValidityContainer.SafeByCalculation;
                            }

                            refFieldResult.Validity = ValidityContainer.SafeByCalculation;
                        }
                    }
                }
            }
        }

        private void GetSumFieldAndColumns(RecognitionContainer container, LineItemDataTable dataTable, out RecognitionResult refFieldResult, out LineItemDataColumn amountColumn)
        {
            amountColumn = null;
            refFieldResult = null;

            var tablesStatisticConfigurationService = Kernel.Instance.Get<ITablesStatisticConfigurationService>();

            // The configuration is looked up by table, supplier and document type, with null
            // passed for a missing supplier or for a document type id of 0 or below.
            int? supplierId = 
                container.Supplier != null
                    ? container.Supplier.Id
                    : (int?)null;

            int documentTypeId = container.RecognitionDocument.GetDoctypeId();

            var config = tablesStatisticConfigurationService.GetTablesStatisticConfiguration(dataTable.TableId, supplierId, documentTypeId > 0 ? documentTypeId : (int?)null);

            if (config != null)
            {
                amountColumn = dataTable.Columns.FirstOrDefault(x => x.FieldId == config.ReferenceSumColumnId);
            }

            // Without a configuration, or without a column matching the configured FieldId, the
            // TotalPrice column is used. If that column is missing too, Run stops before
            // validating.
            if (amountColumn == null) //Final fallback:
            {
                amountColumn = dataTable.Columns.FirstOrDefault(x => x.InternalNameOfField == "TotalPrice");
            }

            if (config != null && config.ReferenceSumFieldId > 0)
            {
                refFieldResult = GetRefFieldValue(container, "NetTotal", config.ReferenceSumFieldId);
            }

            //Fallback:
            if (refFieldResult == null)
            {
                refFieldResult = GetRefFieldValue(container, "NetTotal");
            }
        }

        /// <summary>
        /// A positive refFieldId is first matched against the Ids of the document's results.
        /// Otherwise, or if nothing matches, the result of the field with the given internal name
        /// is used. Any exception is logged and null is returned.
        /// </summary>
        private RecognitionResult GetRefFieldValue(RecognitionContainer container, string internalNameOfField, int refFieldId = 0)
        {
            //reference amount
            try
            {
                var refFieldResult = refFieldId > 0 ? container.RecognitionDocument.Results.Values.FirstOrDefault(x => x.Id == refFieldId) : null;
                    
                if (refFieldResult == null)
                {
                    var fieldService = Kernel.Instance.Get<IFieldService>();
                    Field field = fieldService.GetFieldByInternalName(internalNameOfField);
                    refFieldResult =
                        field != null
                            ? container.RecognitionDocument.Results.Values.FirstOrDefault(x => x.Id == field.Id)
                            : null;
                }

                return refFieldResult;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return null;
        }

        private void SetValidity(List<LineItemDataRow> rows,
                                 LineItemDataRow blockSumRow,
                                 LineItemDataColumn lineItemDataColumn,
                                 ValidityContainer validity)
        {
            LineItemDataCell cell = blockSumRow.GetCellByColumn(lineItemDataColumn);
            // Cells that are already safe keep their validity, so a failed calculation cannot
            // downgrade them.
            if (cell != null && !cell.Validity.IsSafe()) cell.Validity = validity;

            foreach (LineItemDataRow dataRow in rows)
            {
                LineItemDataCell itemCell = dataRow.GetCellByColumn(lineItemDataColumn);
                if (itemCell != null && !itemCell.Validity.IsSafe()) itemCell.Validity = validity;
            }
        }
    }
}
