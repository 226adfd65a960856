/*
 * Copies document-level field values into the line-item table columns bound to the same field, so
 * Data rows take the header value when the table has none of its own for that column. Both
 * overloads first add the columns the table structure defines but the data table lacks. For each
 * column with a positive FieldId they then look up the field value and check every Data-typed row,
 * and they write a result into each empty cell only when no such row already holds text. The two
 * overloads differ in where the value comes from: a RecognitionDocument's results or a
 * DocumentContainer's fields. Exceptions are logged and swallowed.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    public class CellsByFieldValueUpdater : ICellsByFieldValueUpdater
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CellsByFieldValueUpdater));

        /// <summary>
        /// Reads values from document.Results, and a null dataTable returns at once with nothing
        /// changed.
        /// </summary>
        public void FillCellsByFieldValues(RecognitionDocument document, LineItemTable tableStructure, LineItemDataTableFactory lineItemDataTableFactory, LineItemDataTable dataTable)
        {
            if (dataTable == null)
                return;

            try
            {
                // This runs before the column loop so that columns present only in the table
                // structure are visited and can be filled too.
                lineItemDataTableFactory.CreateMissingColumns(tableStructure, dataTable);

                if (dataTable.Rows.Any())
                {
                    foreach (LineItemDataColumn dataColumn in dataTable.Columns)
                    {
                        // Columns whose FieldId is zero or negative have no field to take a value
                        // from.
                        if (dataColumn.FieldId <= 0)
                            continue;

                        // If several results share the FieldId, the first one enumerated from the
                        // Results dictionary is used.
                        valreza.CaptureThis.Common.Recognition.RecognitionResult result = document.Results.Values.FirstOrDefault(x => x.FieldId == dataColumn.FieldId);
                        if (result != null && string.IsNullOrWhiteSpace(result.Text) == false)
                        {
                            // A text containing a semicolon is treated as a possible multi-value
                            // and is skipped with a warning.
                            if (result.Text.Contains(";"))
                            {
                                _log.WarnFormat("Skip possible Multivalue {0} for {1}", result.Text, dataColumn.ColumnName);
                                continue;
                            }

                            ILineItemTypeService lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
                            // Don't fill automatically, when one row exists that contains a value
                            bool bAllowFill = true;
                            // This is a check pass: one Data row with non-blank text in this
                            // column blocks filling for the whole column, so header values are
                            // never mixed into a column that already has entries.
                            foreach (LineItemDataRow row in dataTable.Rows)
                            {
                                LineItemType type = lineItemTypeService.GetLineItemType(row.LineItemTypeId);
                                // Rows of a resolved type other than "Data" are ignored, and a row
                                // whose type resolves to null counts as a Data row.
                                if (type != null && type.InternalName != "Data")
                                    continue;

                                LineItemDataCell cell = row.GetCellByColumnName(dataColumn.ColumnName);

                                if (cell != null && string.IsNullOrWhiteSpace(cell.Text) == false)
                                {
                                    bAllowFill = false;
                                    break;
                                }
                            }

                            // Example: a header field with text "A100", three Data rows with empty
                            // cells and one row of another type; each Data row gets its own clone
                            // of the result and the other row keeps its cell. Had any Data row
                            // held "5", no cell would be touched.
                            if (bAllowFill)
                            {
                                foreach (LineItemDataRow dataRow in dataTable.Rows)
                                {
                                    LineItemType type = lineItemTypeService.GetLineItemType(dataRow.LineItemTypeId);
                                    if (type != null && type.InternalName != "Data")
                                        continue;

                                    LineItemDataCell dataCell = dataRow.GetOrCreateCell(dataColumn.ColumnName);

                                    if (dataCell.InternalValue == null || String.IsNullOrWhiteSpace(dataCell.Text))
                                    {
                                        // Each cell receives a separate clone instead of the
                                        // document's result object, and IsLineItemResult is
                                        // cleared on that copy.
                                        dataCell.RecognitionResult = result.Clone() as valreza.CaptureThis.Common.Recognition.RecognitionResult;
                                        dataCell.RecognitionResult.IsLineItemResult = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller is not told of the failure, and cells filled before it stay filled.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// This is the same procedure with values from documentContainer.GetResult, and texts
        /// containing semicolons are copied as well.
        /// </summary>
        public void FillCellsByFieldValues(DocumentContainer documentContainer, LineItemTable tableStructure,
            LineItemDataTableFactory lineItemDataTableFactory, LineItemDataTable dataTable)
        {
            try
            {
                lineItemDataTableFactory.CreateMissingColumns(tableStructure, dataTable);

                if (dataTable.Rows.Any())
                {
                    ILineItemTypeService service = Kernel.Instance.Get<ILineItemTypeService>();
                    foreach (LineItemDataColumn lineItemDataColumn in dataTable.Columns)
                    {
                        if (lineItemDataColumn.FieldId <= 0)
                            continue;

                        DocumentField documentField = documentContainer.GetResult(lineItemDataColumn.FieldId);
                        if (documentField != null && string.IsNullOrWhiteSpace(documentField.Text) == false)
                        {
                            // Don't fill automatically, when fill already exists / bei gefuellten rows nicht autom. setzen
                            bool bAllowFill = true;
                            foreach (LineItemDataRow dataRow in dataTable.Rows)
                            {
                                LineItemType type = service.GetLineItemType(dataRow.LineItemTypeId);
                                if (type != null && type.InternalName != "Data")
                                    continue;

                                LineItemDataCell dataCell = dataRow.GetCellByColumnName(lineItemDataColumn.ColumnName);

                                if (dataCell != null && String.IsNullOrWhiteSpace(dataCell.Text) == false)
                                {
                                    bAllowFill = false;
                                    break;
                                }
                            }

                            if (bAllowFill)
                            {
                                foreach (LineItemDataRow dataRow in dataTable.Rows)
                                {
                                    // In the fill pass the row type comes from
                                    // tableStructure.Types instead of the service. Rows with a
                                    // LineItemTypeId of zero or less, or with an id not listed in
                                    // the structure, are filled as Data rows.
                                    if (dataRow.LineItemTypeId > 0)
                                    {
                                        LineItemType lineItemType = tableStructure.Types.FirstOrDefault(x => x.Id == dataRow.LineItemTypeId);
                                        if (lineItemType != null && lineItemType.InternalName != "Data")
                                        {
                                            continue;
                                        }
                                    }

                                    LineItemDataCell dataCell = dataRow.GetOrCreateCell(lineItemDataColumn.ColumnName);

                                    if (dataCell.InternalValue == null || String.IsNullOrWhiteSpace(dataCell.Text))
                                    {
                                        // CreateResult is called once per cell, so each filled
                                        // cell gets its own result.
                                        dataCell.RecognitionResult = documentField.CreateResult();
                                        dataCell.RecognitionResult.IsLineItemResult = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
