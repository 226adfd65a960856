/*
 * Copies document-level field values down into the rows of a line-item table, so that each row
 * carries a value that was only recognised once for the whole document. Both overloads first let
 * the factory add any columns the table structure defines but the data table lacks. Then, for each
 * column linked to a field, they look up that field's result. They write it into every row, but
 * only when no row already holds text in that column. Errors are logged and swallowed, so callers
 * never see an exception from here.
 */
using System;
using System.Linq;

using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Jalretor.WebServiceClients.Recognition
{
    public class CellsByFieldValueUpdater
    {
        readonly static ILog _log = LogManager.GetLogger(typeof(CellsByFieldValueUpdater));

		/// <summary>
		/// Works from the document's own result collection; a column is filled in every row or in
		/// none, depending on whether any row already has text for it.
		/// </summary>
		public static void FillCellsByFieldValues(global::valreza.Learning.Domain.ValueObjects.Recognition.RecognitionDocument document, 
            global::valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable bookingTableStructure, 
            global::valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemDataTableFactory lineItemDataTableFactory, 
			global::valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable bookingTableData)
        {
			// A missing data table means there is nothing to fill, so the method returns without
			// touching the factory.
			if (bookingTableData == null) return;

			try
			{
				// Runs before the column loop so that columns defined in the structure but absent
				// from the data also get a chance to be filled.
				lineItemDataTableFactory.CreateMissingColumns(bookingTableStructure, bookingTableData);

				if (bookingTableData.Rows.Any())
				{
					foreach (var lineItemDataColumn in bookingTableData.Columns)
					{
						// Columns with a FieldId of zero or less are not linked to a document
						// field and are left as they are.
						if (lineItemDataColumn.FieldId <= 0)
						{
							continue;
						}

                        // If several results share the FieldId, the first one found is used.
                        var result = document.Results.Values.FirstOrDefault(x => x.FieldId == lineItemDataColumn.FieldId);
						if (result == null || string.IsNullOrWhiteSpace(result.Text))
						{
							continue; //  nichts zu tun
						}
						else if (result.Text.Contains(";"))
						{
							// A semicolon is treated as a possible list of values, which cannot be
							// spread to a single cell value, so the column is skipped with a
							// warning.
							_log.WarnFormat("Skip possible Multivalue {0} for {1}", result.Text, lineItemDataColumn.ColumnName);
							continue;
						}

						// Example: three rows, field value "EUR". If every row is blank in this
						// column, all three get "EUR". If row 2 already shows "USD", the loop
						// stops and no row is changed.
						var wasAssigned = true;
                        foreach (var lineItemDataRow in bookingTableData.Rows)
                        {
                            var alreadyExists = lineItemDataRow.GetCellByColumnName(lineItemDataColumn.ColumnName);
							if (alreadyExists != null && !string.IsNullOrWhiteSpace(alreadyExists.Text))
							{
								wasAssigned = false;
								break;
							}
						}

						if (wasAssigned)
						{
                            foreach (var lineItemDataRow in bookingTableData.Rows)
                            {
                                var cell = lineItemDataRow.GetOrCreateCell(lineItemDataColumn.ColumnName);
								// A cell counts as empty when it has no internal value or only
								// blank text.
								if (cell.InternalValue == null || string.IsNullOrWhiteSpace(cell.Text))
								{
									// The result is cloned per row, so each cell gets its own
									// object rather than one shared instance.
									cell.RecognitionResult = result.Clone() as global::valreza.CaptureThis.Common.Recognition.RecognitionResult;
								}
							}
						}
                    }
				}
			}
			catch (Exception ex)
			{
				// Cells filled before the failure keep their new values; nothing is rolled back.
				_log.Error(ex);
			}
		}

        /// <summary>
        /// Same fill rule as the other overload, but the value comes from the document container.
        /// Values containing a semicolon are not skipped here.
        /// </summary>
        public static void FillCellsByFieldValues(global::valreza.Workflow.Core.DocumentContainer documentContainer,
            global::valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable bookingTableStructure,
            global::valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemDataTableFactory lineItemDataTableFactory,
            global::valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable bookingTableData)
        {
            try
            {
                lineItemDataTableFactory.CreateMissingColumns(bookingTableStructure, bookingTableData);

                if (bookingTableData.Rows.Any())
                {
                    foreach (var lineItemDataColumn in bookingTableData.Columns)
                    {
                        if (lineItemDataColumn.FieldId <= 0)
                        {
                            continue;
                        }

                        var result = documentContainer.GetResult(lineItemDataColumn.FieldId);
                        if (result == null || string.IsNullOrWhiteSpace(result.Text))
                        {
                            continue; //  nichts zu tun
                        }
                        else
                        {
                            var wasAssigned = true;
                            foreach (var lineItemDataRow in bookingTableData.Rows)
                            {
                                var alreadyExists = lineItemDataRow.GetCellByColumnName(lineItemDataColumn.ColumnName);
                                if (alreadyExists != null && !string.IsNullOrWhiteSpace(alreadyExists.Text))
                                {
                                    wasAssigned = false;
                                    break;
                                }
                            }

                            if (wasAssigned)
                            {
                                foreach (var lineItemDataRow in bookingTableData.Rows)
                                {
                                    var cell = lineItemDataRow.GetOrCreateCell(lineItemDataColumn.ColumnName);
                                    if (cell.InternalValue == null || string.IsNullOrWhiteSpace(cell.Text))
                                    {
                                        // CreateResult is called once per cell, so each filled
                                        // cell gets its own result object.
                                        cell.RecognitionResult = result.CreateResult();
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
