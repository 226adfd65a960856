/*
 * Gathers the order numbers cited by a recognized document and attaches the matching order and
 * order-position data to it. Numbers come from the OrderNo column of the document's line-item
 * table and from the document-level OrderNo result. They are de-duplicated and then looked up one
 * by one in an InternalRepository set up for the document's profile and client. Results are added
 * to the document's ValueRowsByInternalNameOfField. Any exception is logged and swallowed, so rows
 * added before a failure stay on the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services.Validation;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning.Core.Services.ERP
{
	public class OrderDataService : ERPServiceBase, IOrderDataService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(OrderDataService));
		public void FillPositionsByOrderNoFromERP(RecognitionDocument currentDocument)
		{
			try
			{
				IProfileService _profileService = ServiceFactory.Get<IProfileService>();
				var profile = _profileService.GetById(currentDocument.ProfileId);
				var allFields = _profileService.GetRelevantFieldsForProfile(profile);

				InternalRepository _internalRepository = new InternalRepository();
				// The repository must be initialized with the profile and client before any
				// GetByOrderNo or GetOrderPositionDataByOrderNo call below.
				_internalRepository.Initialize(profile, currentDocument.ClientId);


				Field orderNoField = allFields.FirstOrDefault(x => x.InternalName == "OrderNo");//Ermittlung des OrderNo-Feldes

				// Nothing is looked up unless the profile has an OrderNo field that is a value
				// list, because its final result is read as an IValueRow key.
				if (orderNoField == null || !orderNoField.IsValueList)
					return;

				var orderNoList = new List<string>();

				var tables = _profileService.GetRelevantTablesForProfile(profile, false);

				// Invoice line items are the default. The first matching doctype overrides it, so
				// a document that is both Lieferschein and Bestellung uses the delivery note
				// table.
				string relevantTable = "Invoice Line Items";
				if (DoctypeHelper.IsOfDoctype(currentDocument, new string[] { "Lieferschein" }))
				{
					relevantTable = "Delivery note Line Items";
				}
				else if (DoctypeHelper.IsOfDoctype(currentDocument, new string[] { "Auftragsbestätigung" }))
				{
					relevantTable = "Order Confirmation Line Items";
				}
				else if (DoctypeHelper.IsOfDoctype(currentDocument, new string[] { "Bestellung" }))
				{
					relevantTable = "Order Line Items";
				}


				// If the profile has no table with that name, or the table has no rows, only the
				// document-level OrderNo value is collected.
				var invoiceItemTable = tables.FirstOrDefault(x => x.InternalName == relevantTable);
				if (invoiceItemTable != null)
				{
					var itemTable = currentDocument.GetFinalTable(invoiceItemTable.Id);
					if (itemTable != null && itemTable.Rows.Any())
					{
						var orderNoColumn = itemTable.GetColumnByInternalNameOrName("OrderNo");
						var orderPosIdColumn = itemTable.GetColumnByInternalNameOrName("OrderPositionId");

						foreach (var row in itemTable.Rows)
						{
							var cellOrder = row.GetCellByColumn(orderNoColumn);
							if (cellOrder != null)
							{

								// Only cells whose internal value is an IValueRow with a non-blank
								// Key count, so free-text cell values are ignored.
								var key = cellOrder.InternalValue as valreza.CaptureThis.Common.Recognition.IValueRow;
								if (key != null && !string.IsNullOrWhiteSpace(key.Key))
								{
									orderNoList.Add(key.Key);
								}
							}
							var cellOrderPos = row.GetCellByColumn(orderPosIdColumn);
							if (cellOrderPos != null)
							{
								var key = cellOrderPos.InternalValue as valreza.CaptureThis.Common.Recognition.IValueRow;
								if (key != null && !string.IsNullOrWhiteSpace(key.Key))
								{
									foreach (var item in key.RowData)
									{
									}
								}
							}
						}
					}
				}
				var orderNoResult = currentDocument.GetFinalResult(orderNoField);
				var orderNoValueRow = orderNoResult?.InternalValue as valreza.CaptureThis.Common.Recognition.IValueRow;
				var orderNo = orderNoValueRow != null ? orderNoValueRow.Key : string.Empty;
				if (!string.IsNullOrWhiteSpace(orderNo))
				{
					orderNoList.Add(orderNo);
				}
				// Distinct uses the default string comparer, so case variants such as "A1" and
				// "a1" stay as separate lookups.
				orderNoList = orderNoList.Distinct().ToList();

				foreach (var orderNoSingle in orderNoList)
				{
					if (string.IsNullOrWhiteSpace(orderNoSingle))
						continue;

					//Read Order-Data:
					var order = _internalRepository.GetByOrderNo(orderNoSingle);
					if (order != null)
					{
						// Each order found adds its value row under the same "OrderNo" name, one
						// entry per distinct order number.
						currentDocument.ValueRowsByInternalNameOfField.Add("OrderNo", order.ValueRow);
					}

					//Read CorrespondingOrder-Data
					var orderPos = _internalRepository.GetOrderPositionDataByOrderNo(orderNoSingle);
					if (orderPos != null && orderPos.Any())
					{
						foreach (var pos in orderPos)
						{
							// Every position row returned for the order is added under
							// "OrderPositionData". An order with positions but no order record
							// still contributes its positions.
							currentDocument.ValueRowsByInternalNameOfField.Add("OrderPositionData", pos.ValueRow);
						}
					}
				}

				return;
			}
			catch (Exception ex)
			{
				// The error is logged and not rethrown, so callers get no signal that the lookup
				// failed or stopped partway.
				_log.Error(ex);
			}
		}
	}

}
