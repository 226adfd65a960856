/*
 * Checks delivery-note line items against order positions loaded from the validation repository,
 * one order number at a time. PreValidationCheck lets the run go ahead only when the repository is
 * initialized, the doctype does not map to an invoice and a "Delivery note Line Items" table
 * exists. Validate groups the table's rows by their OrderNo value and loads the positions for each
 * group's key. It passes them to CheckValidationInputTable in update-only mode, which matches rows
 * to positions and sets validities on the order number, position number, article, description and
 * count fields. Validate then puts an AMOUNT_OK or AMOUNT_NOK status on every row of the group and
 * finally derives the document status from the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Validation.Core.Input;
using valreza.CaptureThis.Common.Recognition;
using System.ComponentModel;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Validations;
using valreza.CaptureThis.Common.Validations.Attachments;
using valreza.Validation.IRepositories;
using valreza.Validation.Core.Properties;

namespace valreza.Validation.Core.Validations
{
    public class DeliveryNoteLineItemOrderPositionValidation: OrderPositionValidationBase
    {
        /// <summary>
        /// One logger shared by all instances; CheckValidationInputTable uses it for per-position
        /// info, warnings and caught exceptions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryNoteLineItemOrderPositionValidation));

        public DeliveryNoteLineItemOrderPositionValidation()
        {
            Name = "DeliveryNoteLineItemOrderPositionValidation";
        }

        /// <summary>
        /// Returns false when the repository is missing or not initialized, when the doctype maps
        /// to an invoice, or when the container has no delivery-note line-item table. Validate
        /// relies on that table being non-null.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
	    {
            if (Config.ValidationRepository == null || !Config.ValidationRepository.Initialized)
            {
                return false;
            }
            if (InternalNameDoctypeMapper.IsInvoice(container.Doctype.Value) == true)
            {
                return false;
            }
            var x = container.GetLineItemTable("Delivery note Line Items");
            return x != null;
	    }

        protected override bool Validate(ValidationInputContainer container)
	    {
            var table = container.GetLineItemTable("Delivery note Line Items");
		    // Groups rows by their OrderNo value, using the IValueRow key's equality, so each
		    // order is looked up in the repository once however many rows reference it.
		    var valueRowsRowDict = new Dictionary<IValueRow, List<ValidationInputRow>>();
			// When the config switch is off, rows with a non-blank category other than
			// AmountOfGoods are left out of grouping and get no order check. Rows with a blank
			// category are always kept.
			bool dontUseRecognitionPrices = !Config.CheckPackagingAndDeliveryNetVsDataFromERP;
		    foreach (ValidationInputRow resultRow in table.Rows)
		    {
				//packaging delivery must not be taken into consideration
				if (dontUseRecognitionPrices)
				{
					//here not only amount of good should be as article
					//if is none of amount of good delivery position, don't fill the table
					if (!String.IsNullOrWhiteSpace(resultRow.Category.Value) && (resultRow.Category.Value != "AmountOfGoods"))
					{
						continue;
					}
				}
			    var valueRow = resultRow.OrderNo.Value;
			    // Rows without an order number are not grouped and keep their fields untouched.
			    if (valueRow != null)
			    {
				    if (!valueRowsRowDict.ContainsKey(valueRow))
				    {
					    valueRowsRowDict[valueRow] = new List<ValidationInputRow>();
				    }
				    valueRowsRowDict[valueRow].Add(resultRow);
			    }
		    }
		    var brokenOrderNos = new List<string>();
		    // With no groups the result is false. Otherwise it starts true, and each failing group
		    // or group with a blank key sets it to false.
		    bool result = valueRowsRowDict.Any();
		    foreach (var pair in valueRowsRowDict)
		    {
			    var valueRow = pair.Key;
			    // A group whose key text is blank is not looked up; it only turns the result false
			    // in the else branch below.
			    if (valueRow != null && !String.IsNullOrWhiteSpace(valueRow.Key))
			    {
				    ValidationInputField<IValueRow> orderNo = new ValidationInputField<IValueRow>("OrderNo", valueRow, false, table.RecognitionSource);
			    var orderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", "NUMBER_EMPTY", false, table.RecognitionSource);

			    IValidationRepository databaseConnection = Config.ValidationRepository;
			    List<OrderPositionData> orderPositions = databaseConnection.GetOrderPositionDataByOrderNo(valueRow.Key);
			    // updateOnly is true here, so ERP positions without a matching row create no new
			    // rows, and only empty article and description fields are filled.
			    bool validationOk = CheckValidationInputTable(valueRow, table, orderPositions, true);
			    if (!validationOk)
			    {
				    orderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", "AMOUNT_NOK", false, table.RecognitionSource);
				    result = false;
				    orderCheckStatus.Validity = ValidityContainer.WrongByDatabase;
			    }
			    else
			    {
				    orderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", "AMOUNT_OK", false, table.RecognitionSource);
				    orderCheckStatus.Validity = ValidityContainer.SafeByDatabase;
			    }

			    // Every row of the group gets the same status field instance with both changed
			    // flags set, so the status counts as updated.
			    foreach (var row in pair.Value)
			    {
				    row.OrderNo.Validity = orderNo.Validity;
				    row.OrderNo.CalculatedValue = orderNo.CalculatedValue;
				    row.OrderCheckStatus = orderCheckStatus;
				    row.OrderCheckStatus.ValueChanged = true;
				    row.OrderCheckStatus.StateChanged = true;
			    }
		    }
		    else
		    {
			    result = false;
		    }
		    }

		    // Runs after all groups are processed, so the document-level status is derived from
		    // the final row statuses.
		    SetOrderCheckStatusForDocumentByRows(container, table);
		    return result;
	    }

	    /// <summary>
	    /// Compares the rows of one order with that order's ERP positions and sets validities on
	    /// the rows. A matched row is removed from the candidates, so each row serves at most one
	    /// position. Returns false when there are no positions, when a position has no row, or when
	    /// a count is missing, short, or exceeds a zero order quantity. Throws
	    /// OperationCanceledException before initialization.
	    /// </summary>
	    public bool CheckValidationInputTable(IValueRow orderNo, ValidationInputTable validationInputTable, List<OrderPositionData> orderPositions, bool updateOnly = false)
	    {
            if (!base.Initialized) throw new OperationCanceledException("Initialize first!");
		    bool result = orderPositions.Any();
		    // Candidates are the table rows whose OrderNo value equals the given key by ==.
		    var resultRows = validationInputTable.Rows.Where(x => x.OrderNo.Value == orderNo).ToList();

		    // Iterate over results from ERP
		    foreach (OrderPositionData orderPosition in orderPositions)
		    {
			    _log.InfoFormat("Add {0} from ERP", orderPosition.PositionId);

			    // An exception for one position is logged, and the loop moves on to the next
			    // position without changing the result.
			    try
			    {
				    // Takeover complete ERP record
				    ValidationInputRow orderToCheck = DeliveryNoteLineItemOrderPositionValidation.MatchRecognitionRowByDatabaseValues(resultRows, orderPosition);
				    // When no recognized row fits this position, the result fails. In update-only
				    // mode the position is then skipped; otherwise a new row with a fresh Guid is
				    // appended to the table and filled from ERP data.
				    if (orderToCheck == null)
				    {
					    result = false;
					    if (updateOnly)
					    {
						    continue;
					    }
					    orderToCheck = new ValidationInputRow(Guid.NewGuid());
					    _log.WarnFormat("Es wurde eine neue Zeile {0} für {1} angelegt!", orderToCheck, orderPosition);
					    validationInputTable.Rows.Add(orderToCheck);
				    }
				    else
				    {
					    resultRows.Remove(orderToCheck);
				    }

				    //Set Validation particulars
				    orderToCheck.OrderPositionNumber.Validity = ValidityContainer.Default;
				    // Positions without an order number stop here, after the matched row has
				    // already been taken out of the candidates.
				    if (string.IsNullOrWhiteSpace(orderPosition.OrderNumber))
				    {
					    continue;
				    }
				    if (orderToCheck.OrderNo.IsEmpty)
				    {
					    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Bestellnummer setzen!? Kann dies auftreten?");
				    }
				    else
				    {
					    if (orderToCheck.OrderNo.Value == orderNo)
					    {
						    orderToCheck.OrderNo.Validity = ValidityContainer.SafeByDatabase;
					    }
					    else if (orderToCheck.OrderNo.Value != orderNo)
					    {
						    orderToCheck.OrderNo.Validity = ValidityContainer.WrongByDatabase;
					    }
				    }
				    if (orderToCheck.OrderPositionNumber.IsEmpty)
				    {
					    orderToCheck.OrderPositionNumber.Value = orderPosition.PositionNumber;
					    orderToCheck.OrderPositionNumber.Validity = ValidityContainer.SafeByDatabase;
				    }
				    else if (orderToCheck.OrderPositionNumber.Value != orderPosition.PositionNumber)
				    {
					    // The position number differs from the matched position. If no position in
					    // the order has that number, it is marked wrong; if another position of
					    // the same order has it, it is only unsafe.
					    if (orderPositions.All(x => x.PositionNumber != orderToCheck.OrderPositionNumber.Value))
					    {
						    orderToCheck.OrderPositionNumber.Validity = ValidityContainer.WrongByDatabase;
						    orderToCheck.OrderPositionNumber.Validity.Message = String.Format("Positionsnummer: {0} ist nicht in der Bestellung {1} vorhanden!", orderToCheck.OrderPositionNumber.Value, orderNo);
					    }
					    else
					    {
						    orderToCheck.OrderPositionNumber.Validity.Message = string.Format("Eingegebene Positionsnummer simmt nicht mit der zutreffenden Zeile {0} aus der Datenbank überein!", orderPosition.PositionNumber);
						    orderToCheck.OrderPositionNumber.Validity = ValidityContainer.UnsafeByDatabase;
					    }
				    }
				    else if (orderToCheck.OrderPositionNumber.Value == orderPosition.PositionNumber)
				    {
					    orderToCheck.OrderPositionNumber.Validity = ValidityContainer.SafeByDatabase;
				    }


				    // With updateOnly false, every non-blank ERP value overwrites the row. With
				    // updateOnly true, only empty fields are filled, so recognized values are
				    // kept.
				    if (orderToCheck.ArticleNumber.IsEmpty || !updateOnly)
				    {
					    if (!string.IsNullOrWhiteSpace(orderPosition.ArticleNumber1))
					    {
						    orderToCheck.ArticleNumber.Value = orderPosition.ArticleNumber1;
						    orderToCheck.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;
					    }
				    }
				    if (orderToCheck.ArticleNumber2.IsEmpty || !updateOnly)
				    {
					    if (!string.IsNullOrWhiteSpace(orderPosition.ArticleNumber2))
					    {
						    orderToCheck.ArticleNumber2.Value = orderPosition.ArticleNumber2;
						    orderToCheck.ArticleNumber2.Validity = ValidityContainer.SafeByDatabase;
					    }
				    }
				    if (orderToCheck.ArticleNumber3.IsEmpty || !updateOnly)
				    {
					    if (!string.IsNullOrWhiteSpace(orderPosition.ArticleNumber3))
					    {
						    orderToCheck.ArticleNumber3.Value = orderPosition.ArticleNumber3;
						    orderToCheck.ArticleNumber3.Validity = ValidityContainer.SafeByDatabase;
					    }
				    }
				    if (orderToCheck.Description.IsEmpty || !updateOnly)
				    {
					    if (!string.IsNullOrWhiteSpace(orderPosition.Description))
					    {
						    orderToCheck.Description.Value = orderPosition.Description;
						    orderToCheck.Description.Validity = ValidityContainer.SafeByDatabase;
					    }
				    }
				    // Count is compared with the ordered quantity. For quantity 5: count 5 is
				    // safe; count 7 is unsafe but leaves the result unchanged; count 3 is unsafe
				    // and fails the result as a partial delivery. With quantity 0, any positive
				    // count is unsafe and fails the result.
				    if (!orderToCheck.Count.IsEmpty)
				    {
					    if (orderToCheck.Count.Value == orderPosition.Quantity)
					    {
						    orderToCheck.Count.Validity = ValidityContainer.SafeByDatabase;
					    }
					    else if ((orderToCheck.Count.Value > orderPosition.Quantity) && (orderPosition.Quantity == 0))
					    {
						    orderToCheck.Count.Validity = ValidityContainer.UnsafeByDatabase;
						    orderToCheck.Count.Validity.Message = String.Format("Liefermenge: {0} übersteigt die Bestellmenge: {1} (Bestellmenge ist leer)", orderToCheck.Count.Value, orderPosition.Quantity);
						    result = false;
					    }
					    else if (orderToCheck.Count.Value > orderPosition.Quantity)
					    {
						    orderToCheck.Count.Validity = ValidityContainer.UnsafeByDatabase;
						    orderToCheck.Count.Validity.Message = String.Format("Liefermenge: {0} übersteigt die Bestellmenge: {1}", orderToCheck.Count.Value, orderPosition.Quantity);
					    }
					    else if (orderToCheck.Count.Value < orderPosition.Quantity)
					    {
						    orderToCheck.Count.Validity = ValidityContainer.UnsafeByDatabase;
						    orderToCheck.Count.Validity.Message = String.Format("Liefermenge: {0} unterschreitet die Bestellmenge: {1} (Teillieferung?)", orderToCheck.Count.Value, orderPosition.Quantity);
						    result = false;
					    }
					    else if (orderToCheck.Count.Value == 0)
					    {
						    orderToCheck.Count.Validity = ValidityContainer.WrongByDatabase;
						    orderToCheck.Count.Validity.Message = String.Format("Liefermenge ist gleich 0: {0}", orderToCheck.Count.Value);
						    result = false;
					    }
					    else if (orderToCheck.Count.Value < 0)
					    {
						    orderToCheck.Count.Validity = ValidityContainer.WrongByDatabase;
						    orderToCheck.Count.Validity.Message = String.Format("Liefermenge ist kleiner 0: {0}", orderToCheck.Count.Value);
						    result = false;
					    }

				    }
				    else
				    {
					    // A missing count is wrong by database and always fails the result.
					    orderToCheck.Count.Validity = ValidityContainer.WrongByDatabase;
					    orderToCheck.Count.Validity.Message = String.Format("Menge ist nicht gesetzt!");
					    result = false;
				    }
				    // Combines the unit price and count validities. When the worst non-safe one is
				    // wrong, the position number drops to unsafe with that message and the row
				    // status becomes AMOUNT_NOK, even if the position number had matched.
				    var worseNonSafeValidity = ValidityContainerHelper.GetWorstNonSafeValidity(orderToCheck.SinglePriceNetAfterDiscount.Validity, orderToCheck.Count.Validity);
				    if (worseNonSafeValidity != null && worseNonSafeValidity.IsWrong())
				    {
					    orderToCheck.OrderPositionNumber.Validity = ValidityContainer.UnsafeByDatabase;
					    orderToCheck.OrderPositionNumber.Validity.Message = string.Format("Mindestens eine Teilprüfung ist fehlgeschlagen: {0}", worseNonSafeValidity.Message);
					    _log.WarnFormat(orderToCheck.OrderPositionNumber.Validity.Message);
					    orderToCheck.OrderCheckStatus.Value = "AMOUNT_NOK";
				    }
			    }
			    catch (Exception exc)
			    {
                    _log.Error(exc);
			    }
		    }
		    return result;
	    }
    }
}
