/*
 * Removes unwanted rows from recognized line-item tables in place. RemoveNonDataRows drops rows
 * whose line-item type is named something other than "Data".
 * RemoveDataRowsAboveHeaderAndBelowFooter(container) runs two trimming passes on the same table
 * list: first against Start/End rows, then against Headline/Footer rows, so the second pass sees
 * what the first left. Row types are looked up through an ILineItemTypeService taken from
 * Kernel.Instance and matched by InternalName strings. Each per-table pass collects rows first and
 * removes them afterwards, and logs and swallows any exception instead of passing it on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
	public class LineItemDataRowFilter
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemDataRowFilter));
		private readonly ILogService _logService;
		public LineItemDataRowFilter()
		{
			// The log service is resolved from the global kernel once, so the kernel must be
			// configured before an instance is created.
			_logService = Kernel.Instance.Get<ILogService>();
		}

		/// <summary>
		/// Hilfsfunktion um Zeilen die zu viel erkannt wurden zu entfernen
		/// </summary>
		public void RemoveNonDataRows(DocumentContainer documentContainer)
		{
			// The type service is resolved once here and handed to each per-table call, so the
			// per-table overload does not resolve it again for every table.
			var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
			foreach (var table in documentContainer.LineItemData.Values)
			{
				RemoveNonDataRows(table, lineItemTypeService);
			}
		}

		public void RemoveNonDataRows(RecognitionContainer container)
		{
			var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
			foreach (var table in container.RecognitionDocument.DataTables)
			{
				RemoveNonDataRows(table, lineItemTypeService);
			}
		}

		/// <summary>
		/// A row is removed only if its LineItemTypeId is positive, the service returns a type for
		/// it, and that type's InternalName is non-blank and not "Data". Rows with id 0 or less, an
		/// unknown type or a blank name are kept.
		/// </summary>
		public void RemoveNonDataRows(LineItemDataTable dataTable, ILineItemTypeService lineItemTypeService = null)
		{
			try
			{
				var rowsToRemove = new List<LineItemDataRow>();
				// Callers that pass no service get one from the kernel, so this overload can be
				// used on its own.
				if (lineItemTypeService == null)
					lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();

				foreach (LineItemDataRow lineItemDataRow in dataTable)
				{
					var typeIsNotData = false;
					if (lineItemDataRow.LineItemTypeId > 0)
					{
						var lineItemType = lineItemTypeService.GetLineItemType(lineItemDataRow.LineItemTypeId);
						if (lineItemType != null)
						{
							if (!String.IsNullOrWhiteSpace(lineItemType.InternalName))
							{
								if (lineItemType.InternalName != "Data")
									typeIsNotData = true;
							}
						}
					}
					if (typeIsNotData)
					{
						rowsToRemove.Add(lineItemDataRow);
					}
				}

				// Removal happens only after the table has been fully enumerated, so the table is
				// not changed while it is being iterated.
				foreach (LineItemDataRow lineItemDataRow in rowsToRemove)
				{
					dataTable.Rows.Remove(lineItemDataRow);
				}
			}
			catch (Exception e)
			{
				// A failure during the scan removes nothing. A failure during the removal loop
				// leaves the rows already removed out of the table.
				_log.Error(e);
			}
		}

	
		/// <summary>
		/// Entfernt Rows die über bzw. unter den Tabellen-Anfang bzw. Ende liegen
		/// </summary>
		public void RemoveDataRowsAboveHeaderAndBelowFooter(RecognitionContainer container, bool final = true)
		{
			// The final flag only chooses which tables GetTables returns. Both passes change these
			// same list entries in place.
			var lineItemDataTables = container.RecognitionDocument.GetTables(final);
			// erst alle Rows entfernen, die vor dem Tabellen-Start bzw. nach dem Tabellen-Ende liegen
			RemoveDataRowsAboveTableStartAndBelowTableEnd(lineItemDataTables, container.RecognitionDocument);
			// dann den Rest, der über dem Header oder unter dem Footer einer Tabelle liegt
			RemoveDataRowsAboveHeaderAndBelowFooter(lineItemDataTables, container.RecognitionDocument);

			foreach (LineItemDataTable lineItemDataTable in lineItemDataTables)
			{
				// Only tables that still have rows get the summary line. The full dump below is
				// written for every table, including empty ones.
				if (lineItemDataTable.Rows.Count > 0)
				{
					_log.Info($"Found {lineItemDataTable.TableName} by {lineItemDataTable.RecognitionSource} with {lineItemDataTable.Rows.Count} Rows");
				}
				if (AF.Common.Tools.DebugTools.IsDeveloperPC() || _log.IsInfoEnabled)
				{
					var sTable = lineItemDataTable.ToStringWithAllLines(true);
					_logService.WriteLog(container, $"{lineItemDataTable.TableName}:{Environment.NewLine}{sTable}", "Debug");
				}
			}
		}

		/// <summary>
		/// For each table with a positive Id, finds its Start and End rows. Data rows at or after
		/// the first End, or at or before the last Start, are removed. Rows of other types are
		/// never removed here.
		/// </summary>
		private void RemoveDataRowsAboveTableStartAndBelowTableEnd(List<LineItemDataTable> lineItemDataTables, RecognitionDocument recognitionDocument)
		{
			try
			{
                var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
                var lineItemTypes = lineItemTypeService.GetLineItemTypes();
                // Ids are collected as lists because several line-item types may share the same
                // InternalName.
                var lineItemTableStartIds = lineItemTypes.Where(x => x.InternalName == "Start").Select(x => x.Id)
					.ToList();
				var lineItemTableEndIds = lineItemTypes.Where(x => x.InternalName == "End").Select(x => x.Id).ToList();

                foreach (var lineItemDataTable in lineItemDataTables)
                {
                    // Tables with an Id of 0 or less are left untouched.
                    if (lineItemDataTable.Id <= 0)
                        continue;
                    var startRows = lineItemDataTable.Rows.Where(x => lineItemTableStartIds.Contains(x.LineItemTypeId))
                        .ToList();
                    var endRows = lineItemDataTable.Rows.Where(x => lineItemTableEndIds.Contains(x.LineItemTypeId)).ToList();

                    if (!startRows.Any() && !endRows.Any())
                        continue;

                    // The latest Start is found by page, then by its last line on its own page.
                    // The earliest End is found by page, then by its first line. These two rows
                    // are the boundaries used below.
                    var lastStartRow = startRows.OrderBy(x => x.Page).ThenBy(x => x.GetLastLineNoFromCurrentPage()).LastOrDefault();
                    var firstEndRow = endRows.OrderBy(x => x.Page).ThenBy(x => x.GetFirstLineNoFromCurrentPage()).FirstOrDefault();

                    if (firstEndRow == null && lastStartRow == null)
                        continue;

                    // An inverted Start/End pair is only logged. Trimming still runs with both
                    // boundaries, which can leave the table with no data rows.
                    if (lastStartRow != null && firstEndRow != null)
                    {
                        if (lastStartRow.Page > firstEndRow.Page)
                        {
                            _logService.WriteLog(recognitionDocument, "Tablestart is behind Tableend", "Error");
                        }
                        else if(lastStartRow.Page == firstEndRow.Page) // Wenn Start und Ende auf der gleichen Seite liegen, dann muss der letzte Start vor dem ersten Ende liegen
                        {
                            // Both lines are read for the shared page, so a Start row spanning
                            // several pages is compared by its last line on that page.
                            var lastStartLine = lastStartRow.GetLastLineNoFromPage(firstEndRow.Page);
                            var firstEndLine = firstEndRow.GetFirstLineNoFromPage(firstEndRow.Page);
                            if (lastStartLine > firstEndLine)
                            {
                                _logService.WriteLog(recognitionDocument, "Tablestart is behind Tableend", "Error");
                            }

                        }
                    }

                    var rowsDeleted = new List<LineItemDataRow>();
                    foreach (LineItemDataRow lineItemDataRow in lineItemDataTable)
                    {
                        // Null means the row could not be classified.
                        bool? rowIsData = null;
                        if (lineItemDataRow.LineItemTypeId > 0)
                        {
                            var lineItemType = lineItemTypeService.GetLineItemType(lineItemDataRow.LineItemTypeId);
                            if (lineItemType != null)
                            {
                                if (!String.IsNullOrWhiteSpace(lineItemType.InternalName))
                                {
                                    switch (lineItemType.InternalName)
                                    {
                                        // BlockSum and BlockData count as data here, so they are
                                        // trimmed like Data rows. Headline and Footer rows are
                                        // kept.
                                        case "Data": rowIsData = true;
                                            break;
                                        case "Footer":
                                        case "Headline":
                                            rowIsData = false;
                                            break;
                                        case "BlockSum":
                                        case "BlockData":
                                            rowIsData = true;
                                            break;
                                        case "Start": rowIsData = false;
                                            break;
                                        case "End": rowIsData = false;
                                            break;
                                    }
                                }
                            }
                        }

                        // Rows with no positive type id, an unknown type, a blank name or a name
                        // not in the switch are logged and then treated as data, so they can still
                        // be trimmed.
                        if (rowIsData == null)
                        {
                            _log.ErrorFormat($"LineItemType for {lineItemDataRow} not set!");
                            rowIsData = true;
                        }

                        if (rowIsData == true)
                        {

                            // Rows with a negative FirstLine are never removed by this pass.
                            if (lineItemDataRow.FirstLine < 0) continue;
                            bool remove = false;
                            if (!remove)
                            {
                                if (firstEndRow != null)
                                {
                                    var lineNoOnCurrentPage = lineItemDataRow.GetLastLineNoFromCurrentPage();
                                    if (lineItemDataRow.Page > firstEndRow.Page ||
                                        (lineItemDataRow.Page == firstEndRow.Page &&
                                         lineNoOnCurrentPage >= firstEndRow.FirstLine))
                                    {
                                        remove = true;
                                        var error =
                                            $"Remove {lineItemDataRow} by {firstEndRow}";
                                        _log.Info(error);
                                        _logService.WriteLog(recognitionDocument, error, "Debug");
                                    }
                                }
                                
                            }
                            if (!remove)
                            {
                                if (lastStartRow != null)
                                {
                                    // The row's first line is compared with the Start row's
                                    // FirstLine, not its last line. Example: Start on page 1 with
                                    // FirstLine 10. A row on page 1 starting at 10, or any row on
                                    // page 0, is removed. A row on page 1 starting at 11 is kept.
                                    var lineNoOnCurrentPage = lineItemDataRow.GetFirstLineNoFromCurrentPage();
                                    if (lineItemDataRow.Page < lastStartRow.Page ||
                                        (lineItemDataRow.Page == lastStartRow.Page &&
                                         lineNoOnCurrentPage <= lastStartRow.FirstLine))
                                    {
                                        remove = true;
                                        var error =
                                            $"Remove {lineItemDataRow} by {lastStartRow}";
                                        _log.Info(error);
                                        _logService.WriteLog(recognitionDocument, error, "Debug");
                                    }
                                }
                                
                            }

                            if (remove)
                            {
                                rowsDeleted.Add(lineItemDataRow);
                            }
                        }
                    }

                    // Removal happens after enumeration, just as in RemoveNonDataRows.
                    foreach (LineItemDataRow lineItemDataRow in rowsDeleted)
                    {
                        lineItemDataTable.Rows.Remove(lineItemDataRow);
                    }
                }
			}
			catch (Exception e)
			{
				// Tables processed before the failure stay trimmed. The remaining tables are left
				// as they were.
				_log.Error(e);
			}
		}

		/// <summary>
		/// Entfernt Rows die über bzw. unter den Tabellen-Anfang bzw. Ende liegen
		/// </summary>
		public void RemoveDataRowsAboveHeaderAndBelowFooter(List<LineItemDataTable> lineItemDataTables, RecognitionDocument recognitionDocument)
		{
			try
			{
				var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
				var lineItemTypes = lineItemTypeService.GetLineItemTypes();
				var lineItemHeaderIds = lineItemTypes.Where(x => x.InternalName == "Headline").Select(x => x.Id).ToList();
				var lineItemFooterIds = lineItemTypes.Where(x => x.InternalName == "Footer").Select(x => x.Id).ToList();

				foreach (var lineItemDataTable in lineItemDataTables)
				{
					if (lineItemDataTable.Id <= 0)
						continue;
					var headlineRows = lineItemDataTable.Rows.Where(x => lineItemHeaderIds.Contains(x.LineItemTypeId)).ToList();
					var footerRows = lineItemDataTable.Rows.Where(x => lineItemFooterIds.Contains(x.LineItemTypeId)).ToList();

					if (!headlineRows.Any() && !footerRows.Any())
						continue;

					var rowsDeleted = new List<LineItemDataRow>();
					foreach (LineItemDataRow lineItemDataRow in lineItemDataTable)
					{
						// Unlike the Start/End pass, any row whose type is named something other
						// than "Data" is exempt, including BlockSum and BlockData. Rows with no
						// resolvable type are treated as data.
						var typeIsNotData = false;
						if (lineItemDataRow.LineItemTypeId > 0)
						{
							var lineItemType = lineItemTypeService.GetLineItemType(lineItemDataRow.LineItemTypeId);
							if (lineItemType != null)
							{
								if (!String.IsNullOrWhiteSpace(lineItemType.InternalName))
								{
									if (lineItemType.InternalName != "Data")
										typeIsNotData = true;
								}
							}
						}
						if (!typeIsNotData)
						{
							if (lineItemDataRow.FirstLine < 0)
								continue;
							bool remove = false;
							if (!remove)
							{
								if (footerRows.Any())
								{
									var footers = footerRows.Where(x => x.Page == lineItemDataRow.Page).ToList();
									if (footers.Any())
									{
										var footerLine = footers.Min(x => x.GetFirstLineNoFromPage(lineItemDataRow.Page));
										// A negative cut-off from GetFirstLineNoFromPage disables
										// the footer check for this row.
										if (footerLine >= 0 &&
											lineItemDataRow.GetLastLineNoFromCurrentPage() >= footerLine)
										{
											remove = true;
											var error = $"Remove {lineItemDataRow} by Line: {footerLine}";
											_log.Info(error);
											_logService.WriteLog(recognitionDocument, error, "Debug");
										}
									}
								}
							}
							if (!remove)
							{
								if (headlineRows.Any())
								{
									var headlines = headlineRows.Where(x => x.Page == lineItemDataRow.Page).ToList();
									if (headlines.Any())
									{
										// The highest last line among the headlines on this page
										// is the cut-off. Example: headlines ending at 5 and 12
										// give 12, so a row starting at 12 is removed and one
										// starting at 13 is kept.
										var headerLine = headlines.Max(x => x.GetLastLineNoFromPage(lineItemDataRow.Page));
										if (headerLine >= 0 &&
											lineItemDataRow.GetFirstLineNoFromCurrentPage() <= headerLine)
										{
											remove = true;
											var error = $"Remove {lineItemDataRow} by Line: {headerLine}";
											_log.Info(error);
											_logService.WriteLog(recognitionDocument, error, "Debug");
										}
									}
								}
							}

							if (remove)
							{
								rowsDeleted.Add(lineItemDataRow);
							}
						}
					}

					// Collected rows are removed only after the scan, so the table is not changed
					// while it is being enumerated.
					foreach (LineItemDataRow lineItemDataRow in rowsDeleted)
					{
						lineItemDataTable.Rows.Remove(lineItemDataRow);
					}
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
			}
		}
	}
}
