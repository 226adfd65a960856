/*
 * Matches the order positions held in the validation repository against the line item rows read
 * from an invoice, and records for each field whether the database confirms, doubts or contradicts
 * the recognized value. AfterOrderCheckAction loads the positions for an order number and passes
 * them to FillValidationInputTable. That method pairs each position with a recognized row of the
 * same order, or creates or skips a row when none matches. It then copies article, description and
 * posting data and checks position number, unit price and quantity. Each position gets its own
 * OrderCheckStatus field, set to values such as AMOUNT_OK, AMOUNT_NOK or LOCKED_BY_REFERENCE,
 * while PreValidationCheck gates the run on an initialized repository and a non-empty invoice line
 * item table.
 */
namespace valreza.Validation.Core.Validations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Tools;
    using valreza.Validation.Core.Input;
    using valreza.Validation.IRepositories;

    /// <summary>
    /// The line item order position validation.
    /// </summary>
    public class LineItemOrderPositionValidation : OrderPositionValidationBase
    {
        #region Constants and Fields

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemOrderPositionValidation));
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LineItemOrderPositionValidation"/> class.
        /// </summary>
        public LineItemOrderPositionValidation()
        {
            // The name identifies this validation to the shared validation base class.
            this.Name = "LineItemOrderPositionValidation";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Befüllt die <see cref="ValidationInputTable"/> mit Positionen aus der Bestellung. Falls die Zeilen schon manuell eingegeben wurden, werden diese um fehlende Werte aus der Datenbank ergänzt
        /// </summary>
        /// <param name="externalClientNumber">Externe Mandantennr.</param>
        /// <param name="orderNo">Bestellnummer</param>
        /// <param name="validationInputTable">Tabelle, welche gefüllt werden soll</param>
        /// <param name="orderPositions">Bestellpositionen</param>
        /// <param name="updateOnly">Nur gegebene Zeilen werden geupdated, ansonsten werden auch neue Zeilen hinzugefügt</param>
        public void FillValidationInputTable(string externalClientNumber, IValueRow orderNo, ValidationInputTable validationInputTable, List<OrderPositionData> orderPositions, bool updateOnly = false)
        {
            // The method depends on state prepared by initialization, such as Config, so it
            // refuses to run before it by throwing OperationCanceledException.
            if (!this.Initialized)
            {
                throw new OperationCanceledException("Initialize first!");
            }

            // Only rows already tagged with this order number take part in matching, so rows of
            // other orders in the same table are neither matched nor removed at the end.
            List<ValidationInputRow> recognitionRows = validationInputTable.Rows.Where(x => x.OrderNo.Value == orderNo).ToList();
            // Every position from the repository is handled on its own; a failure in one is caught
            // below and the loop goes on with the next.
            foreach (OrderPositionData orderPosition in orderPositions)
            {
                _log.InfoFormat("Add {0} from ERP", orderPosition.PositionNumber);
                try
                {
                    // A null result means no recognized row of this order could be paired with the
                    // position.
                    ValidationInputRow recognitionRow = MatchRecognitionRowByDatabaseValues(recognitionRows, orderPosition);
                    if (recognitionRow == null)
                    {
                        // In update-only mode a position without a recognized row is ignored, so
                        // the table never grows.
                        if (updateOnly)
                        {
                            continue;
                        }

                        // A fresh row gets a new Guid and starts with empty fields, so the fill-in
                        // and checks below populate it from the database.
                        recognitionRow = new ValidationInputRow(Guid.NewGuid());
                        _log.WarnFormat("Es wurde eine neue Zeile {0} für {1} angelegt!", recognitionRow, orderPosition);

                        validationInputTable.Rows.Add(recognitionRow);
                    }
                    else
                    {
                        // Taking the matched row out of the candidate list stops a second position
                        // from pairing with it and keeps it from the removal pass after the loop.
                        recognitionRows.Remove(recognitionRow);
                    }

                    // OrderCheckStatus
                    var orderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", string.Empty, false, validationInputTable.RecognitionSource);
                    // A new status field is created for every position, so only steps taken later
                    // in this same iteration decide its value.
                    recognitionRow.OrderCheckStatus = orderCheckStatus;

                    // OrderPositionNumber
                    recognitionRow.OrderPositionNumber.Validity = ValidityContainer.Default;
                    // Without a position id or order number the remaining checks are skipped, but
                    // the row keeps its new status field and reset position number validity.
                    if (string.IsNullOrWhiteSpace(orderPosition.PositionId) || string.IsNullOrWhiteSpace(orderPosition.OrderNumber))
                    {
                        continue;
                    }

                    // An empty order number on the row only triggers a one-time debugger break;
                    // the value is not filled in.
                    if (recognitionRow.OrderNo.IsEmpty)
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Bestellnummer setzen!? Kann dies auftreten?");
                    }
                    else if (recognitionRow.OrderNo.Value != orderNo && recognitionRow.OrderNo.Value != orderNo)
                    {
                        recognitionRow.OrderNo.Validity = ValidityContainer.WrongByDatabase;
                    }

                    // A position number is checked only when the database supplies one; otherwise
                    // the default validity set above stays.
                    if (!string.IsNullOrWhiteSpace(orderPosition.PositionNumber))
                    {
                        if (recognitionRow.OrderPositionNumber.IsEmpty)
                        {
                            // An empty recognized number is taken over from the database and
                            // counts as confirmed.
                            recognitionRow.OrderPositionNumber.Value = orderPosition.PositionNumber;
                            recognitionRow.OrderPositionNumber.Validity = ValidityContainer.SafeByDatabase;
                        }
                        else if (recognitionRow.OrderPositionNumber.Value != orderPosition.PositionNumber)
                        {
                            // A differing number is marked wrong when no position of this order
                            // carries it, and doubtful when it belongs to another position. For
                            // example, an invoice row showing 30 paired with position 20 is wrong
                            // if the order has only 10 and 20, and doubtful if it also has 30.
                            if (orderPositions.All(x => x.PositionNumber != recognitionRow.OrderPositionNumber.Value))
                            {
                                recognitionRow.OrderPositionNumber.Validity = ValidityContainer.WrongByDatabase;
                                recognitionRow.OrderPositionNumber.Validity.Message = string.Format("Positionsnummer: {0} ist nicht in der Bestellung {1} vorhanden!", recognitionRow.OrderPositionNumber.Value, orderNo);
                            }
                            else
                            {
                                recognitionRow.OrderPositionNumber.Validity.Message = string.Format("Eingegebene Positionsnummer simmt nicht mit der zutreffenden Zeile {0} aus der Datenbank überein!", orderPosition.PositionNumber);
                                recognitionRow.OrderPositionNumber.Validity = ValidityContainer.UnsafeByDatabase;
                            }
                        }
                        else if (recognitionRow.OrderPositionNumber.Value == orderPosition.PositionNumber)
                        {
                            recognitionRow.OrderPositionNumber.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }

                    // Goods receipt not yet booked overrides every earlier outcome for the
                    // position number and locks the row's status.
                    if (orderPosition.GoodsBooked == false)
                    {
                        recognitionRow.OrderPositionNumber.Validity = ValidityContainer.WrongByDatabase;
                        recognitionRow.OrderPositionNumber.Validity.Message = "Wareneingang ist noch nicht gebucht!";
                        orderCheckStatus.SetValue("LOCKED_BY_REFERENCE");
                    }

                    // ArticleNumber
                    if (recognitionRow.ArticleNumber.IsEmpty || !updateOnly)
                    {
                        if (!string.IsNullOrWhiteSpace(orderPosition.ArticleNumber1))
                        {
                            recognitionRow.ArticleNumber.Value = orderPosition.ArticleNumber1;
                            recognitionRow.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }

                    // ArticleNumber 2
                    if (recognitionRow.ArticleNumber2.IsEmpty || !updateOnly)
                    {
                        if (!string.IsNullOrWhiteSpace(orderPosition.ArticleNumber2))
                        {
                            recognitionRow.ArticleNumber2.Value = orderPosition.ArticleNumber2;
                            recognitionRow.ArticleNumber2.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }

                    // ArticleNumber 3
                    if (recognitionRow.ArticleNumber3.IsEmpty || !updateOnly)
                    {
                        if (!string.IsNullOrWhiteSpace(orderPosition.ArticleNumber3))
                        {
                            recognitionRow.ArticleNumber3.Value = orderPosition.ArticleNumber3;
                            recognitionRow.ArticleNumber3.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }

                    // Description
                    if (recognitionRow.Description.IsEmpty || !updateOnly)
                    {
                        if (!string.IsNullOrWhiteSpace(orderPosition.Description))
                        {
                            recognitionRow.Description.Value = orderPosition.Description;
                            recognitionRow.Description.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }

                    // PostingText
                    if (recognitionRow.PostingText.IsEmpty || !updateOnly)
                    {
                        if (!string.IsNullOrWhiteSpace(orderPosition.PostingText))
                        {
                            recognitionRow.PostingText.Value = orderPosition.PostingText;
                            recognitionRow.PostingText.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }

                    // PostingAccount
                    if (recognitionRow.PostingAccount.IsEmpty || !updateOnly)
                    {
                        if (!string.IsNullOrWhiteSpace(orderPosition.PostingAccount))
                        {
                            recognitionRow.PostingAccount.Value = orderPosition.PostingAccount;
                            recognitionRow.PostingAccount.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }

                    // SinglePriceNetAfterDiscount
                    decimal? deviation = null;

                    // The allowed price deviation is the configured percentage of the order's unit
                    // price. For example, a tolerance of 2 and a unit price of 50.00 give 0.02 ×
                    // 50.00 = 1.00.
                    if (orderPosition.UnitPrice != null)
                    {
                        deviation = (Config.UnitPriceAmountToleranceInPercent / 100.0m) * orderPosition.UnitPrice;
                    }

                    if (deviation == null)
                    {
                        // A small fixed deviation is used when no percentage-based value could be
                        // computed, which also covers a missing unit price.
                        deviation = 0.001m;
                    }

                    // A unit price that could not be read is reported together with the expected
                    // database price and sets the status to AMOUNT_NOK.
                    if (recognitionRow.SinglePriceNetAfterDiscount.IsEmpty)
                    {
                        recognitionRow.SinglePriceNetAfterDiscount.Validity.Message = string.Format("Einzelpreis konnte nicht ausgelesen werden! Erwartet wird: {0}", orderPosition.UnitPrice);
                        recognitionRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
                        orderCheckStatus.SetValue("AMOUNT_NOK");
                    }
                    else
                    {
                        // A positive recognized price below the order price is accepted. For
                        // example, with an order price of 10.00, an invoice price of 9.50 is
                        // confirmed, while 10.40 goes on to the tolerance comparison.
                        if (0 < recognitionRow.SinglePriceNetAfterDiscount.Value && recognitionRow.SinglePriceNetAfterDiscount.Value < orderPosition.UnitPrice)
                        {
                            recognitionRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
                        }
                        else if (recognitionRow.SinglePriceNetAfterDiscount.Value.IsSimilar(orderPosition.UnitPrice, deviation.Value))
                        {
                            recognitionRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
                        }
                        else
                        {
                            recognitionRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
                            recognitionRow.SinglePriceNetAfterDiscount.Validity.Message = string.Format("Einzelpreis stimmt nicht mit der Bestellung überein! {0} vs {1}", recognitionRow.SinglePriceNetAfterDiscount.Value, orderPosition.UnitPrice);

                            orderCheckStatus.SetValue("AMOUNT_NOK");
                        }
                    }

                    // Menge
                    if (!recognitionRow.Count.IsEmpty)
                    {
                        // This repeats the goods receipt lock on the quantity field so that the
                        // price and quantity combination below also sees a wrong value.
                        if (orderPosition.GoodsBooked == false)
                        {
                            recognitionRow.Count.Validity = ValidityContainer.WrongByDatabase;
                            recognitionRow.Count.Validity.Message = "Wareneingang ist noch nicht gebucht!";
                            orderCheckStatus.SetValue("LOCKED_BY_REFERENCE");
                        }
                        else if (recognitionRow.Count.Value > orderPosition.Quantity)
                        {
                            recognitionRow.Count.Validity = ValidityContainer.WrongByDatabase;
                            recognitionRow.Count.Validity.Message = string.Format("Rechnungsmenge: {0} übersteigt die Bestellmenge: {1}", recognitionRow.Count.Value, orderPosition.Quantity);
                            orderCheckStatus.SetValue("AMOUNT_NOK");
                        }
                        else if (recognitionRow.Count.Value == 0)
                        {
                            recognitionRow.Count.Validity = ValidityContainer.WrongByDatabase;
                            recognitionRow.Count.Validity.Message = string.Format("Rechnungsmenge ist gleich 0: {0}", recognitionRow.Count.Value);
                            orderCheckStatus.SetValue("AMOUNT_NOK");
                        }
                        else if (recognitionRow.Count.Value < 0)
                        {
                            recognitionRow.Count.Validity = ValidityContainer.WrongByDatabase;
                            recognitionRow.Count.Validity.Message = string.Format("Rechnungsmenge ist kleiner 0: {0}", recognitionRow.Count.Value);
                            orderCheckStatus.SetValue("AMOUNT_NOK");
                        }
                        else if (recognitionRow.Count.Value < orderPosition.Quantity)
                        {
                            recognitionRow.Count.Validity = ValidityContainer.WrongByDatabase;
                            recognitionRow.Count.Validity.Message = string.Format("Rechnungsmenge: {0} ist kleiner als die Bestellmenge: {1}", recognitionRow.Count.Value, orderPosition.Quantity);
                            orderCheckStatus.SetValue("AMOUNT_NOK");
                        }
                        else if (recognitionRow.Count.Value == orderPosition.Quantity)
                        {
                            recognitionRow.Count.Validity = ValidityContainer.SafeByDatabase;
                            recognitionRow.Count.Validity.Message = string.Format("Rechnungsmenge: {0} ist gleich Bestellmenge: {1}", recognitionRow.Count.Value, orderPosition.Quantity);
                        }
                    }
                    else
                    {
                        // A missing quantity is treated more strictly than the other quantity
                        // failures: it also marks the status field itself as wrong.
                        recognitionRow.Count.Validity = ValidityContainer.WrongByDatabase;
                        recognitionRow.Count.Validity.Message = "Menge ist nicht gesetzt!";

                        orderCheckStatus.SetValue("AMOUNT_NOK");
                        orderCheckStatus.Validity = ValidityContainer.WrongByDatabase;
                    }

                    // TotalPriceNetAfterDiscount
                    if (recognitionRow.TotalPriceNetAfterDiscount.IsEmpty)
                    {
                        // A missing total is computed from the order data, for example 12.50 × 4 =
                        // 50.00, and marked as derived by calculation rather than read.
                        recognitionRow.TotalPriceNetAfterDiscount.Value = orderPosition.UnitPrice * orderPosition.Quantity;
                        recognitionRow.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // assume
                    if (recognitionRow.OrderPositionNumber.Validity == ValidityContainer.SafeByDatabase)
                    {
                        // The price and quantity validities are combined, and a wrong one among
                        // them downgrades the confirmed position number to doubtful.
                        var worstNonSafe = ValidityContainerHelper.GetWorstNonSafeValidity(recognitionRow.SinglePriceNetAfterDiscount.Validity, recognitionRow.Count.Validity);
                        if (worstNonSafe != null && worstNonSafe.IsWrong())
                        {
                            recognitionRow.OrderPositionNumber.Validity = ValidityContainer.UnsafeByDatabase;
                            recognitionRow.OrderPositionNumber.Validity.Message = string.Format("Mindestens eine Teilprüfung ist fehlgeschlagen: {0}", worstNonSafe.Message);
                            // The status is overwritten only when it is still empty, AMOUNT_OK or
                            // NUMBER_EMPTY. For example, an AMOUNT_NOK from the price check leaves
                            // this branch without changing the status, and LOCKED_BY_REFERENCE
                            // also stays.
                            if (!(orderCheckStatus.Value != "AMOUNT_OK" && orderCheckStatus.Value != string.Empty) || orderCheckStatus.Value == "NUMBER_EMPTY")
                            {
                                // nur überschreiben, falls OrderStatus vorher noch nicht gesetzt wurde oder leer ist
                                // sonnst gibt es die gleiche Rechnung in einem anderen Dokument von der ein Betrag angerechnet
                                // würde!
                                orderCheckStatus.SetValue("AMOUNT_NOK");
                                orderCheckStatus.Validity = ValidityContainer.WrongByDatabase;
                            }
                        }
                        else
                        {
                            // With the position number confirmed and neither price nor quantity
                            // wrong, the position counts as fully matching.
                            orderCheckStatus.SetValue("AMOUNT_OK");
                            orderCheckStatus.Validity = ValidityContainer.SafeByDatabase;
                        }
                    }
                    else
                    {
                        // Validierungsergebnis wird durch Feldvalidierungen festgelegt
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged instead of rethrown, so one faulty position leaves its row
                    // as far as it was updated and processing continues.
                    _log.Error(ex);
                }
            }

            // Rows of this order that no position claimed are dropped from the table. This happens
            // only when new rows may be added, so update-only runs keep every existing row.
            if (!updateOnly)
            {
                // rest rows remove, die Zeilen von besserwissern
                foreach (ValidationInputRow validationInputRow in recognitionRows)
                {
                    validationInputTable.Rows.Remove(validationInputRow);
                }
            }
        }

        /// <inheritDoc/>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Without an initialized repository no order positions can be loaded, so the
            // validation does not run.
            if (Config.ValidationRepository == null || !Config.ValidationRepository.Initialized)
            {
                return false;
            }

            // Lieferscheine ohne Positionen können vorkommen und sollen nicht verarbeitet werden
            if (container.Doctype.Value == "Lieferschein") return false;

            // The validation needs recognized invoice line items to compare with the order; a
            // missing or empty table stops it.
            ValidationInputTable invoiceTable = container.GetLineItemTable("Invoice Line Items");
            if (invoiceTable == null || !(invoiceTable.Rows.Count > 0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The after order check action.
        /// </summary>
        /// <param name="externalClientNumber">The external client number.</param>
        /// <param name="orderNo">The order no.</param>
        /// <param name="checkOrderNoSuccessful">if set to <c>true</c> [check order no successful].</param>
        /// <param name="validationInputTable">The validation input table.</param>
        protected override void AfterOrderCheckAction(string externalClientNumber, IValueRow orderNo, bool checkOrderNoSuccessful, ValidationInputTable validationInputTable)
        {
            // The positions are loaded before the branch, so both outcomes of the order number
            // check work on the same database data.
            IValidationRepository repository = Config.ValidationRepository;
            // The order number's key is used for the repository lookup, while the full value row
            // is passed on for matching the table rows.
            List<OrderPositionData> orderPositions = repository.GetOrderPositionDataByOrderNo(orderNo.Key);
            if (checkOrderNoSuccessful)
            {
                bool updateOnly = CurrentValidationEnvironment == ValidationEnvironment.Completion ? true : true;
                FillValidationInputTable(externalClientNumber, orderNo, validationInputTable, orderPositions, updateOnly);
            }
            else
            {
                // After a failed order number check the existing rows are still updated, but in
                // update-only mode, so no rows are added or removed.
                FillValidationInputTable(externalClientNumber, orderNo, validationInputTable, orderPositions, true);
            }
        }
        #endregion
    }
}
