/*
 * Compares a document's line items with order data from the ERP. Validate groups the input rows by
 * order number and builds net, goods-only and gross totals for each order. It runs the order-level
 * check through OrderCheckHelper, then position-level matching through CheckOrderPositions and
 * CheckAndFillValidationInputTable, and copies the order result onto every row of that order.
 * SetOrderCheckStatusForDocumentByRows then folds the row statuses into one document status.
 * Config.CheckPackagingAndDeliveryNetVsDataFromERP is shared state: Validate overrides it for the
 * per-order loop and restores it before the document status is computed, which reads it again.
 */
using valreza.Learning.Domain.Validation;
using System;
using System.Linq;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Validation.IRepositories;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Translation;
using Ninject;

namespace valreza.Validation.Core.Validations
{
	[ProductManagementCategory("Sachliche Prüfung")]
	[ProductManagementCategory("Validierung")]
    public class OrderPositionValidation : GoodsValidationBase
    {
	    private static readonly ILog _log = LogManager.GetLogger(typeof(OrderPositionValidation));

	    /// <summary>
	    /// Returns false when the repository is missing or not initialized, or when the doctype's
	    /// input table is null or has no rows.
	    /// </summary>
	    protected override bool PreValidationCheck(ValidationInputContainer container)
	    {
		    if (ValidationRepository == null || !ValidationRepository.Initialized)
				return false;

		    var inputTable = GetValidationInputTableForDoctype(container);
		    if (inputTable == null || inputTable.Rows.Count <= 0)
			    return false;

			return true;
	    }

	    protected override bool Validate(ValidationInputContainer container)
	    {
		    var validationInputTable = GetValidationInputTableForDoctype(container);
		    // IsOK returns a nullable result, so only an explicit true counts. When the order
		    // status is already OK, the rows came from the ERP and at least one row exists, the
		    // method returns false and leaves every row untouched.
		    if (InternalNameCheckStatusMapper.IsOK(container.OrderCheckStatus.Value) == true
				&& validationInputTable.RecognitionSource == RecognitionSource.ERP
				&& validationInputTable.Rows.Any())
		    {
			    return false;
		    }

		    var rowsPerOrderNo = GetRowsPerOrderNo(validationInputTable);

			if (rowsPerOrderNo.Any())
			{
				// Die Prüfung für die Verpackung / Lieferung ist nur für eine Bestellung möglich
				var checkPackagingAndDeliveryNetVsDataFromERP = Config.CheckPackagingAndDeliveryNetVsDataFromERP;

				// The original setting is kept in a local so it can be restored after the loop.
				// For example, rows with two distinct order numbers give a count of 2, so the flag
				// is false for the whole loop even if configured true.
				Config.CheckPackagingAndDeliveryNetVsDataFromERP = checkPackagingAndDeliveryNetVsDataFromERP && rowsPerOrderNo.Count == 1;

				var orderCheckHelper = new OrderCheckHelper();
				// The display name helper is resolved once from the IoC kernel and reused for
				// every order's fields.
				var internalNameFieldDisplayNameHelper = IoC_Kernel.Kernel.Instance.Get<IInternalNameFieldDisplayNameHelper>();

				foreach (var rowsPerOrderNoKp in rowsPerOrderNo)
			    {
				    try
				    {
					    // Need this for later check, between Column and Value to get the "Order Number"
					    var orderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", "", false, validationInputTable.RecognitionSource, null);

						// The key may be the empty dummy row that GetRowsPerOrderNo uses for rows
						// without an order number.
						var orderNo = rowsPerOrderNoKp.Key;
						var orderNumber = new ValidationInputField<IValueRow>("OrderNo", orderNo, false, validationInputTable.RecognitionSource, null);

						UpdateDisplayName(orderNumber, internalNameFieldDisplayNameHelper);

					    // The net total covers every row of the order, whatever its category.
					    var totalPrice = new ValidationInputField<decimal?>("TotalPrice", rowsPerOrderNoKp.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value), false, validationInputTable.RecognitionSource, null);
						UpdateDisplayName(totalPrice, internalNameFieldDisplayNameHelper);

						// Only rows with an empty category or "AmountOfGoods" count here. For
						// example, rows of 100 (empty category) and 20 (another category) give
						// TotalPrice 120 and InvoiceValueOfGoods 100.
						var invoiceValueOfGoods = new ValidationInputField<decimal?>("InvoiceValueOfGoods", rowsPerOrderNoKp.Value.Where(x => x.Category.ValueIsEmpty || x.Category.Value == "AmountOfGoods").Sum(x => x.TotalPriceNetAfterDiscount.Value), false, validationInputTable.RecognitionSource, null);
						UpdateDisplayName(invoiceValueOfGoods, internalNameFieldDisplayNameHelper);

						var totalPriceGross = new ValidationInputField<decimal?>("TotalPriceGross", rowsPerOrderNoKp.Value.Sum(x => x.TotalPriceGrossAfterDiscount.Value), false, validationInputTable.RecognitionSource, null);
						UpdateDisplayName(totalPriceGross, internalNameFieldDisplayNameHelper);

						var orderContainer = new ERPCheckStatusValidationContainer("OrderCheck");

					    // The first row of the order is passed along with the aggregated fields.
					    // The helper fills orderNumber, orderCheckStatus and orderContainer, which
					    // are copied to the rows below.
					    var checkOrderNoSuccessful = orderCheckHelper.CheckOrderNo(container, orderNumber, orderCheckStatus, totalPrice, invoiceValueOfGoods, totalPriceGross, orderContainer, Config, rowsPerOrderNoKp.Value.FirstOrDefault());

						// Runs the position-by-position comparison for this order's rows only.
						CheckOrderPositions(container, container.ExternalClientNumber.Value, orderNo, checkOrderNoSuccessful, rowsPerOrderNoKp.Value);


					    foreach (var validationInputRow in rowsPerOrderNoKp.Value)
					    {
							// Übertrage info an alle Zeilen, aber limitiere auf OrderNumber (separat gesetzt)
						    validationInputRow.OrderNumber.Validity = orderNumber.Validity;
							// Every row in the group receives the same orderCheckStatus instance.
							// OrderCheck gets its own deep copy, so later changes to one row's
							// container do not leak into the others.
							validationInputRow.OrderNumber.CalculatedValue = orderNumber.CalculatedValue;

						    validationInputRow.OrderCheckStatus = orderCheckStatus;
						    validationInputRow.OrderCheck = orderContainer.DeepCopy();
					    }

				    }
				    catch (Exception ex)
				    {
					    // A failure is logged and the loop moves to the next order. The failing
					    // order's rows keep whatever values they had, and the remaining orders are
					    // still checked.
					    _log.Error(ex);
				    }
				}

				// This restore must come before the document status is computed, because that
				// method reads the same setting to choose its relevant rows.
				Config.CheckPackagingAndDeliveryNetVsDataFromERP = checkPackagingAndDeliveryNetVsDataFromERP;
				SetOrderCheckStatusForDocumentByRows(container, validationInputTable);
			}

		    return true;
	    }

	    /// <summary>
	    /// Picks the worst status among the rows and writes it, with a message and an order number,
	    /// onto the document-level fields.
	    /// </summary>
	    protected void SetOrderCheckStatusForDocumentByRows(ValidationInputContainer container, ValidationInputTable validationInputTable)
	    {
		    // Find Order Status and Order Status-Text and copy to container

		    // Finde die globale OrderStatus und OrderTextStatus raus, die für Order Number gültig sind. (nur eindeuteige Orders)
		    var checkPackagingAndDeliveryNetVsDataFromERP = Config.CheckPackagingAndDeliveryNetVsDataFromERP;

		    /*
		     * Der Status des Dokuments ist
			    1. aus den einzelnen Zeilen die als worst (MAX("nok" und "warning") => "nok") zu definieren.
				2. Wobei die Nachverarbeitung bzw. der Prüfschritt für die Pos. VP/Frachtkosten entscheidend.
		     */

		    IEnumerable<ValidationInputRow> relevantLines = validationInputTable.Rows;
		    // When the packaging/delivery comparison is off, only goods rows (blank category or
		    // "AmountOfGoods") decide the document status.
		    if (!checkPackagingAndDeliveryNetVsDataFromERP)
		    {
			    relevantLines = relevantLines.Where(row => string.IsNullOrWhiteSpace(row.Category.Value) || row.Category.Value == "AmountOfGoods");
		    }

			// Blank statuses are ignored and duplicates collapse, so the count below is the number
			// of distinct real outcomes.
			var statusList = relevantLines
				.Where(x => !string.IsNullOrWhiteSpace(x.OrderCheckStatus.Value))
				.Select(x => x.OrderCheckStatus.Value)
				.Distinct()
				.ToList();

		    // Without any row status, the document-level fields are left as they are.
		    if (statusList.Count == 0)
			    return;

		    // A learned order number is not overwritten by rows that came from a script or custom
		    // code.
		    if ((container.OrderNumber.RecognitionSource.IsLearning() && validationInputTable.RecognitionSource.IsScriptOrCustomCode()))
			    return;

		    var containerOrderNo = container.OrderNo.Value;
		    // Outside the Completion environment the fallback is null. If the rows carry more than
		    // one order number, the document order number is then cleared.
		    if (CurrentValidationEnvironment != ValidationEnvironment.Completion)
		    {
				containerOrderNo = null;
		    }

		    if (statusList.Count == 1)
		    {
				var status = statusList.Single();

				container.OrderCheckStatus.Value = status;
			    // A single status is marked safe only when the mapper reports it OK. Otherwise it
			    // is unsafe.
			    container.OrderCheckStatus.Validity = InternalNameSimpleCheckStatusMapper.IsOK(status) == true ? ValidityContainer.SafeByDatabase : ValidityContainer.UnsafeByDatabase;

			    var statusMessage = GetValidityMessageForStatus(relevantLines, status);

				container.OrderNo.Validity.Message = statusMessage;
			    container.OrderCheckStatus.Validity.Message = statusMessage;

				container.OrderNo.Value = GetUniqeOrDefault(relevantLines, containerOrderNo);
			}
			else if (statusList.Count > 1)
		    {
			    // Mixed statuses are always unsafe, even when the worst one might map to OK on its
			    // own.
			    var worstStatus = InternalNameSimpleCheckStatusMapper.GetWorst(statusList);
				container.OrderCheckStatus.Value = worstStatus;
				container.OrderCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;


			    container.OrderNo.Value = GetUniqeOrDefault(relevantLines, containerOrderNo);

				var message = GetValidityMessageForStatus(relevantLines, worstStatus);
			    container.OrderNo.Validity.Message = message;
				container.OrderCheckStatus.Validity.Message = message;
			}
		    	
			// Both flags are set after either branch so the status change is picked up, even when
			// the value is unchanged.
			container.OrderCheckStatus.ValueChanged = true;
		    container.OrderCheckStatus.StateChanged = true;
	    }

		/// <summary>
		/// Groups rows by order number. Exactly one group returns its key, or the default if that
		/// key is null. Zero groups (empty input) or several groups return the default.
		/// </summary>
		private static IValueRow GetUniqeOrDefault(IEnumerable<ValidationInputRow> relevantLines, IValueRow defaultValue = null)
	    {
			var grouping = relevantLines.GroupBy(x => x.OrderNumber.Value);

		    if (grouping.Count() == 1)
		    {
				return grouping.FirstOrDefault()?.Key ?? defaultValue;
		    }

		    return defaultValue;
	    }

		/// <summary>
		/// Uses the first row carrying the given status. Its status message is preferred, then its
		/// order number message, and otherwise an empty string.
		/// </summary>
		private static string GetValidityMessageForStatus(IEnumerable<ValidationInputRow> relevantLines, string status)
	    {
		    var firstErrorLine = relevantLines.FirstOrDefault(x => x.OrderCheckStatus?.Value == status);

		    var message = "";
		    if (firstErrorLine != null)
		    {
				message = firstErrorLine?.OrderCheckStatus?.Validity?.Message ?? firstErrorLine?.OrderNumber?.Validity?.Message ?? string.Empty;
		    }

		    return message;
	    }

	    /// <summary>
	    /// Rows whose order number is null all share one dummy empty row created per call, so they
	    /// form a single group. The cast below requires Rows to be a List&lt;ValidationInputRow&gt;
	    /// at runtime.
	    /// </summary>
	    protected Dictionary<IValueRow, List<ValidationInputRow>> GetRowsPerOrderNo(ValidationInputTable validationInputTable)
	    {
		    var rowsPerOrderNo = new Dictionary<IValueRow, List<ValidationInputRow>>();
		    if (validationInputTable.Rows.Any())
		    {
			    var valueRow = ValueRow.CreateDummy(string.Empty);

			    foreach (var row in (List<ValidationInputRow>)validationInputTable.Rows)
				{
				    var orderNumber = row.OrderNumber.Value ?? valueRow;

				    if (orderNumber != null)
					{
						if (!rowsPerOrderNo.ContainsKey(orderNumber))
							rowsPerOrderNo[orderNumber] = new List<ValidationInputRow>();

						rowsPerOrderNo[orderNumber].Add(row);
					}
					else
					{
						DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Darf nicht auftreten. Bestellnummer (auch leer) darf nicht NULL sein");
					}
				}

			    // The map can only be empty here if no row reached the add branch.
			    if (rowsPerOrderNo.Count == 0)
			    {
					_log.Error($"Can not find any AmountOfGoods Rows (Filtered {validationInputTable.Rows.Count})");
				}
		    }
		    return rowsPerOrderNo;
		}

	    /// <summary>
	    /// Only delivery notes, order confirmations, invoices and credit notes are compared
	    /// position by position. An order with a blank key, such as the dummy group, is skipped and
	    /// its rows keep their previous row-check results.
	    /// </summary>
	    protected void CheckOrderPositions(ValidationInputContainer container, string externalClientNumber, IValueRow orderNo, bool checkOrderNoSuccessful, List<ValidationInputRow> rows)
	    {
		    if (InternalNameDoctypeMapper.IsDoctype("Lieferschein", container.Doctype.Value) == true ||
			    InternalNameDoctypeMapper.IsDoctype("Auftragsbestätigung", container.Doctype.Value) == true ||
			    InternalNameDoctypeMapper.IsInvoice(container.Doctype.Value) == true ||
			    InternalNameDoctypeMapper.IsCreditNote(container.Doctype.Value) == true)
			{
				if (!string.IsNullOrWhiteSpace(orderNo.Key))
				{
					var validationRepository = ValidationRepository;

					// Loads the ERP positions for this one order and passes them on for matching.
					var orderPositionsData = validationRepository.GetOrderPositionDataByOrderNo(orderNo.Key);

					CheckAndFillValidationInputTable(container, externalClientNumber, orderNo, rows, orderPositionsData);
				}
			}
		}

		/// <summary>
		/// Works in two passes. The first pass matches every row to an ERP position, or to none.
		/// The second pass rejects positions claimed by more than one row and runs the detailed
		/// checks on the others.
		/// </summary>
		public void CheckAndFillValidationInputTable(ValidationInputContainer container, string externalClientNumber, IValueRow orderNo, List<ValidationInputRow> rows, List<OrderPositionData> orderPositions)
		{
			// Calling this before initialization throws instead of returning partial results.
			if (!Initialized)
				throw new OperationCanceledException("Initialize first!");

			var orderNoDisplayName = FieldToCheckDisplayName("OrderNo", TranslationKeys.Bestellnummer);
			var rowsDisplayName = TranslationService.Translate(TranslationKeys.Zeile, TranslationKeys.Zeile);

			var asd = new Recognition4OrderPositionDataByValidationInputRowV2();

			var checkPackagingAndDeliveryNetVsDataFromERP = Config.CheckPackagingAndDeliveryNetVsDataFromERP;

			var checkedDict = new Dictionary<ValidationInputRow, OrderPositionData>();

			foreach (var row in rows)
		    {
			    try
			    {
					var checkStatusContainer = row.OrderRowCheck;
					// The row's check container is cleared so no result from an earlier run
					// survives.
					checkStatusContainer.Reset();

					OrderPositionData positionData = null;

				    // A position number printed on the document is tried first, and accepted only
				    // when it identifies exactly one ERP position.
				    if (CheckOrderPositionNumberOnDocument(row, row.OrderRowCheck))
				    {
					    positionData = CheckOrderPositionNoUnique(orderPositions, row, row.OrderRowCheck) as OrderPositionData;
				    }

				    if (positionData == null)
				    {
					    // Falls back to content-based matching. matchResult supplies the text used
					    // in status messages.
					    positionData = asd.GetOrderPositionDataByValidationInputRow(row, out var matchResult, container, Config.Profile) as OrderPositionData;

					    var foundOrderPositionShortText = matchResult?.GetText();

					    // An empty or "N/A" match text is replaced by the row's own display text.
					    if (string.IsNullOrWhiteSpace(foundOrderPositionShortText) || foundOrderPositionShortText == "N/A")
						    foundOrderPositionShortText = row?.RowDisplayText ?? "N/A";

						if (positionData != null)
						{
							var statusMessage = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), foundOrderPositionShortText);
							checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.SafeByDatabase;
							checkStatusContainer.RowmatchStatus.Validity.Message = statusMessage;
							checkStatusContainer.RowmatchStatus.Value = @"OK";
						}
						else
						{
							// With the packaging/delivery comparison off, an unmatched non-goods
							// row is not an error. It is marked unsafe, with the OK message and an
							// empty value, instead of NOK.
							if (!checkPackagingAndDeliveryNetVsDataFromERP && !row.IsLineTypeCategoryGoods(true))
							{
								var statusMessage = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), foundOrderPositionShortText);
								checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.UnsafeByDatabase;
								checkStatusContainer.RowmatchStatus.Validity.Message = statusMessage;
								checkStatusContainer.RowmatchStatus.Value = @"";
							}
							else
							{
								var statusMessage = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), foundOrderPositionShortText);
								checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
								checkStatusContainer.RowmatchStatus.Validity.Message = statusMessage;
								checkStatusContainer.RowmatchStatus.Value = @"NOK";
							}
						}
					}

					// Unmatched rows are recorded with null so the second pass can skip them.
					checkedDict.Add(row, positionData);
				}
			    catch (Exception ex)
			    {
				    _log.Error(ex);
			    }
			}


		    foreach (var kv in checkedDict)
		    {
				try
				{
					var row = kv.Key;

					var checkStatusContainer = row.OrderRowCheck;

					var positionData = kv.Value;
					if (positionData == null)
						continue;

					// Counts how many matched rows point to the same OrderPositionId. For example,
					// rows A and B both matched to position 10 give a count of 2, so both are
					// marked NOK and get no detailed checks.
					if (checkedDict.Values.Where(x => ((GoodsPositionData)x)?.OrderPositionId == ((GoodsPositionData)positionData).OrderPositionId).ToArray().Length > 1)
					{
						var positionInformation = $"Non Unique Match for {row.RowDisplayText} {checkedDict.Values.Where(x => ((GoodsPositionData)x)?.OrderPositionId == ((GoodsPositionData)positionData).OrderPositionId).ToArray().Length}";
						_log.Warn(positionInformation);

						var message = string.Format(TranslationService.Translate(TranslationKeys.Kein_eindeutiger_Treffer_fuer_P1, TranslationKeys.Kein_eindeutiger_Treffer_fuer_P1), row.RowDisplayText);
						WriteLog(container, message, "Warning");

						var statusMessage = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), row.RowDisplayText);
						checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
						checkStatusContainer.RowmatchStatus.Validity.Message = statusMessage;
						checkStatusContainer.RowmatchStatus.Value = @"NOK";
						continue;
					}

					// The detailed checks each write into the same row container, and all of them
					// run before UpdateRowFromERP changes the row.
					CheckSender(container, positionData, checkStatusContainer);


					CheckServiceDate(container, row, positionData, checkStatusContainer);

					CheckQuantityState(positionData, row, rowsDisplayName, checkStatusContainer);

					CheckUnitPriceAmountState(container, positionData, row, checkStatusContainer);

					CheckTotalPriceAmountState(container, positionData, row, checkStatusContainer);

					CheckLockedState(positionData, row, rowsDisplayName, checkStatusContainer);

					UpdateRowFromERP(row, positionData);
				}
				catch (Exception ex)
				{
					// A failure on one row is logged, and the rows after it are still checked.
					_log.Error(ex);
				}
			}
		}

		/// <summary>
		/// Runs only when the doctype value is exactly "Auftragsbestätigung". It compares the row's
		/// performance period with the ERP position's range and writes OK or NOK, each with a
		/// formatted message.
		/// </summary>
		private void CheckServiceDate(ValidationInputContainer container, ValidationInputRow validationInputRow, OrderPositionData orderPositionData, ERPCheckStatusValidationContainer checkStatusContainer)
		{
			if (container != null && "Auftragsbestätigung" == container.Doctype.Value)
			{
				var dateCheck = new CheckDateIsInRange();
				if (dateCheck.CheckDate(orderPositionData.LeistungVon, orderPositionData.LeistungBis, validationInputRow.PerformanceDate, validationInputRow.PerformanceDateEnd))
				{
					// The message is built from the same four dates as the range check, with true
					// for a match and false for a mismatch.
					var statusMessage = new ServicePeriodStatusFormatter(TranslationService).CreateMessage(orderPositionData.LeistungVon, orderPositionData.LeistungBis, validationInputRow.PerformanceDate.Value, validationInputRow.PerformanceDateEnd.Value, true);
					checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.SafeByDatabase;
					checkStatusContainer.ServicePeriodStatus.Validity.Message = statusMessage;
					checkStatusContainer.ServicePeriodStatus.Value = @"OK";
				}
				else
				{
					var statusMessage = new ServicePeriodStatusFormatter(TranslationService).CreateMessage(orderPositionData.LeistungVon, orderPositionData.LeistungBis, validationInputRow.PerformanceDate.Value, validationInputRow.PerformanceDateEnd.Value, false);
					checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.WrongByDatabase;
					checkStatusContainer.ServicePeriodStatus.Validity.Message = statusMessage;
					checkStatusContainer.ServicePeriodStatus.Value = @"NOK";
				}
			}
		}
	}
}
