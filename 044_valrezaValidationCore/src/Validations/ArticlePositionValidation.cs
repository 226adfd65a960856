/*
 * Validates the line items of an invoice against article data looked up for each row, and then
 * rolls the row results up into a document-level article status. Validate reads the "Invoice Line
 * Items" table and handles each row in turn. For each row it flags whether an article number is
 * present, looks up position data and sets the row match status. Matched rows then go through a
 * sender check and a unit price check, and their empty fields are filled from the looked-up data.
 * A failure in one row is logged and does not stop the others. After the loop,
 * SetArticleCheckStatusForDocumentByRows merges the rows' ArticleCheckStatus values into the
 * container's status, message and validity.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Translation;
using valreza.Validation.IRepositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    [ProductManagementCategory("Sachliche Prüfung")]
    [ProductManagementCategory("Validierung")]
    public class ArticlePositionValidation : ERPValidationBase
    {
        #region Fields
        /// <summary>
        /// Records exceptions thrown while a single row is processed, so one bad row does not abort
        /// the whole table.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ArticlePositionValidation));
        #endregion

        #region PreValidation
        /// <summary>
        /// Returns true only when the repository exists and reports Initialized, and the line item
        /// table exists with at least one row.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (ValidationRepository == null || !ValidationRepository.Initialized)
                return false;

            var table = container.GetLineItemTable("Invoice Line Items", RecognitionSource.Unknown);
            return table != null && table.Rows.Count > 0;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Returns false only for the early skip below. In every other case it returns true, even
        /// when some rows threw and were only logged.
        /// </summary>
        protected override bool Validate(ValidationInputContainer container)
        {
            var table = container.GetLineItemTable("Invoice Line Items", RecognitionSource.Unknown);

            // Skips the whole table when the document's article check is already OK and the table
            // comes from sender training with rows. Comparing with true means a null result from
            // IsOK does not trigger the skip.
            if (InternalNameCheckStatusMapper.IsOK(container.ArticleCheckStatus.Value) == true
                && table.RecognitionSource == RecognitionSource.SenderTraining
                && table.Rows.Any())
                return false;

            var validationRepository = ValidationRepository;
            // This throws outside the per-row try block, so the exception reaches the caller
            // instead of being logged.
            if (!Initialized)
                throw new OperationCanceledException("Initialize first!");

            // A single lookup helper is created and reused for every row of the table.
            var recognition4ArticlePositionDataByValidationInputRow = new Recognition4ArticlePositionDataByValidationInputRow();

            foreach (var validationInputRow in table.Rows)
            {
                // Any exception from the steps below is logged, and the loop moves on to the next
                // row. That row keeps whatever statuses were set before the failure.
                try
                {
                    // The boolean result is ignored. The call only records NumberOnDocumentStatus,
                    // and the row continues to the lookup either way.
                    CheckArticleNumberOnDocument(validationInputRow);

                    var statusContainer = validationInputRow.ArticleRowCheck;

                    IMatchedValueContainer articleNumberMatchContainer;

                    // The out container can be null, which is why the text read from it below uses
                    // a null-conditional call.
                    var positionData = recognition4ArticlePositionDataByValidationInputRow.GetArticleDataByValidationInputRow(
                        validationInputRow, out articleNumberMatchContainer, container, Config.Profile);

                    string articleNr = articleNumberMatchContainer?.GetText();
                    // Picks the label used in the messages. If the matched text is blank or "N/A",
                    // the row's display text is used instead, and "N/A" if that is null too.
                    if (string.IsNullOrWhiteSpace(articleNr) || articleNr == "N/A")
                        articleNr = validationInputRow?.RowDisplayText ?? "N/A";

                    if (positionData != null)
                    {
                        string articleMsg =
                            string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), articleNr);
                        statusContainer.RowmatchStatus.Validity = ValidityContainer.SafeByDatabase;
                        statusContainer.RowmatchStatus.Validity.Message = articleMsg;
                        statusContainer.RowmatchStatus.Value = "OK";
                    }
                    else
                    {
                        string articleMsg =
                            string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), articleNr);
                        statusContainer.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
                        statusContainer.RowmatchStatus.Validity.Message = articleMsg;
                        statusContainer.RowmatchStatus.Value = "NOK";
                        // An unmatched row skips the sender check, the price check and the field
                        // fill, so those statuses stay as they were.
                        continue;
                    }

                    // Both checks look at the row as recognized, before UpdateRowFromERP fills any
                    // empty fields from the position data.
                    CheckSender(container, positionData, statusContainer);
                    CheckUnitPriceAmountState(positionData, validationInputRow, statusContainer);

                    UpdateRowFromERP(validationInputRow, positionData);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            // Runs after all rows, including rows that threw, and uses whatever ArticleCheckStatus
            // values the rows hold at this point.
            SetArticleCheckStatusForDocumentByRows(container, table);

            return true;
        }

        /// <summary>
        /// Merges the rows' distinct ArticleCheckStatus values into the document status. A single
        /// distinct value is taken over directly, with Safe validity only when IsOK returns true.
        /// Several values collapse to GetWorst's choice and always get Unsafe validity. In both
        /// cases the message is copied from the first row that carries the chosen status.
        /// </summary>
        private void SetArticleCheckStatusForDocumentByRows(ValidationInputContainer container, ValidationInputTable validationInputTable)
        {
            var relevantLines = validationInputTable.Rows;

            var articleCheckStatusesOfRelevantLines = relevantLines.Select(x => x.ArticleCheckStatus.Value).Distinct().ToList();

            // Each row adds one value, null included, so the list is empty only when the table has
            // no rows. In that case the changed flags at the end are not set.
            if (articleCheckStatusesOfRelevantLines.Count == 0)
            {
                return;
            }
            else if (articleCheckStatusesOfRelevantLines.Count == 1)
            {
                var status = articleCheckStatusesOfRelevantLines.FirstOrDefault();

                container.ArticleCheckStatus.Value = status;
                container.ArticleCheckStatus.Validity =
                    InternalNameSimpleCheckStatusMapper.IsOK(status) == true ? ValidityContainer.SafeByDatabase : ValidityContainer.UnsafeByDatabase;
                var articleCheckStatusMessage = GetValidityMessageForStatus(relevantLines, status);
                container.ArticleCheckStatus.Validity.Message = articleCheckStatusMessage;
                // ArticleCheck is copied from the first row only in the single-status case. When
                // statuses are mixed it is left unchanged.
                container.ArticleCheck = relevantLines.FirstOrDefault()?.ArticleRowCheck;
            }
            else if (articleCheckStatusesOfRelevantLines.Count > 1)
            {
                var worstStatus = InternalNameSimpleCheckStatusMapper.GetWorst(articleCheckStatusesOfRelevantLines);

                container.ArticleCheckStatus.Value = worstStatus;

                container.ArticleCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;
                var articleCheckStatusMessage = GetValidityMessageForStatus(relevantLines, worstStatus);
                container.ArticleCheckStatus.Validity.Message = articleCheckStatusMessage;
            }

            // Set for both the single-status and the mixed-status outcome, which marks the
            // document status as updated.
            container.ArticleCheckStatus.ValueChanged = true;
            container.ArticleCheckStatus.StateChanged = true;
        }

        /// <summary>
        /// Finds the first row whose status equals the given one and returns that row's validity
        /// message. It returns an empty string when no row matches or the message is null. A null
        /// status matches rows whose status value is null.
        /// </summary>
        private static string GetValidityMessageForStatus(IEnumerable<ValidationInputRow> relevantLines, string status)
        {
            var validationInputRow = relevantLines.FirstOrDefault(x => x.ArticleCheckStatus?.Value == status);

            string message = "";
            if (validationInputRow != null)
            {
                message = validationInputRow?.ArticleCheckStatus?.Validity?.Message ?? string.Empty;
            }

            return message;
        }

        /// <summary> Checks if the article number on the invoice has values </summary>
        protected bool CheckArticleNumberOnDocument(ValidationInputRow validationInputRow)
        {
            var displayName = FieldToCheckDisplayName("ArticleNo", TranslationKeys.ArticleNumber);
            var statusContainer = validationInputRow.ArticleRowCheck;
            // A single filled article number out of the three is enough for OK. For example, only
            // ArticleNumber3 being set still passes.
            if (validationInputRow.ArticleNumber.HasValue || validationInputRow.ArticleNumber2.HasValue || validationInputRow.ArticleNumber3.HasValue)
            {
                string okMsg = string.Format(TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusOK, TranslationKeys.NumberOnDocumentStatusOK), displayName);
                statusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.SafeByDatabase;
                statusContainer.NumberOnDocumentStatus.Validity.Message = okMsg;
                statusContainer.NumberOnDocumentStatus.Value = "OK";
                return true;
            }

            string nokMsg = string.Format(TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusNOK, TranslationKeys.NumberOnDocumentStatusNOK), displayName);
            // The NOK case here uses WrongByDefault, whereas the NOK results of the other checks
            // in this class use WrongByDatabase.
            statusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.WrongByDefault;
            statusContainer.NumberOnDocumentStatus.Validity.Message = nokMsg;
            statusContainer.NumberOnDocumentStatus.Value = "NOK";
            return false;
        }

        /// <summary>
        /// Compares the sender number from the position data with the document's sender. A mismatch
        /// is reported only when the position data actually carries a sender number; a blank one
        /// falls into the OK branch.
        /// </summary>
        private void CheckSender(ValidationInputContainer container, ArticleData positionData, ERPCheckStatusValidationContainer checkStatusContainer)
        {
            string senderDisplayText = container.SenderNo.DisplayName;

            // Trim removes every leading and trailing 'K' from the document value before an exact,
            // case-sensitive comparison. For example, "K4711" becomes "4711" and matches "4711",
            // but "k4711" does not match. A 'K' in the middle of the value is kept.
            if (!string.IsNullOrWhiteSpace(positionData.SenderNumber) && positionData.SenderNumber != container.SenderNo.Value.Trim(new char[] { 'K' }))
            {
                var nokMsg = TranslationService.Translate(TranslationKeys.SenderStatusNOK, TranslationKeys.SenderStatusNOK);
                // The format arguments are the display name, the untrimmed document sender and the
                // position data sender, in that order.
                var valMsg = string.Format(nokMsg, senderDisplayText, container.SenderNo.Value, positionData.SenderNumber);
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = valMsg;
                checkStatusContainer.SenderStatus.Value = "NOK";
            }
            else
            {
                var okMsg = TranslationService.Translate(TranslationKeys.SenderStatusOK, TranslationKeys.SenderStatusOK);
                var valMsg = string.Format(okMsg, senderDisplayText, container.SenderNo.Value, positionData.SenderNumber);
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = valMsg;
                checkStatusContainer.SenderStatus.Value = "OK";
            }
        }

        /// <summary>
        /// Fills a row field only when it is empty and the position data has a non-blank value,
        /// marking it SafeByDatabase. Values that were recognized on the document are never
        /// overwritten.
        /// </summary>
        private void UpdateRowFromERP(ValidationInputRow validationInputRow, ArticleData positionDataFromReferenceSystem)
        {
            if (validationInputRow.Description.IsEmpty && !string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.Description))
            {
                validationInputRow.Description.Value = positionDataFromReferenceSystem.Description;
                validationInputRow.Description.Validity = ValidityContainer.SafeByDatabase;
            }

            if (validationInputRow.ArticleNumber.IsEmpty && !string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.ArticleNumber1))
            {
                validationInputRow.ArticleNumber.Value = positionDataFromReferenceSystem.ArticleNumber1;
                validationInputRow.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;
            }

            if (validationInputRow.ArticleNumber2.IsEmpty && !string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.ArticleNumber2))
            {
                validationInputRow.ArticleNumber2.Value = positionDataFromReferenceSystem.ArticleNumber2;
                validationInputRow.ArticleNumber2.Validity = ValidityContainer.SafeByDatabase;
            }

            if (validationInputRow.ArticleNumber3.IsEmpty && !string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.ArticleNumber3))
            {
                validationInputRow.ArticleNumber3.Value = positionDataFromReferenceSystem.ArticleNumber3;
                validationInputRow.ArticleNumber3.Validity = ValidityContainer.SafeByDatabase;
            }

            // UserDefined1 to UserDefined5 follow the same rule: only empty fields receive a
            // non-blank value from the position data.
            if (validationInputRow.UserDefined1.IsEmpty)
            {
                if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined1))
                {
                    validationInputRow.UserDefined1.Value = positionDataFromReferenceSystem.UserDefined1;
                    validationInputRow.UserDefined1.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            if (validationInputRow.UserDefined2.IsEmpty)
            {
                if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined2))
                {
                    validationInputRow.UserDefined2.Value = positionDataFromReferenceSystem.UserDefined2;
                    validationInputRow.UserDefined2.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            if (validationInputRow.UserDefined3.IsEmpty)
            {
                if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined3))
                {
                    validationInputRow.UserDefined3.Value = positionDataFromReferenceSystem.UserDefined3;
                    validationInputRow.UserDefined3.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            if (validationInputRow.UserDefined4.IsEmpty)
            {
                if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined4))
                {
                    validationInputRow.UserDefined4.Value = positionDataFromReferenceSystem.UserDefined4;
                    validationInputRow.UserDefined4.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            if (validationInputRow.UserDefined5.IsEmpty)
            {
                if (!string.IsNullOrWhiteSpace(positionDataFromReferenceSystem.UserDefined5))
                {
                    validationInputRow.UserDefined5.Value = positionDataFromReferenceSystem.UserDefined5;
                    validationInputRow.UserDefined5.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            // Runs after the individual fields have been filled, and only when the position data
            // includes a value row.
            if (positionDataFromReferenceSystem.ValueRow != null)
            {
                FillValidationInputRowByValueRow(validationInputRow, positionDataFromReferenceSystem.ValueRow);
            }
        }

        /// <summary>
        /// Sets UnitPriceAmountStatus and the row's price validity in one of three ways. With no
        /// reference price the result is OK. With a reference price but no document price it is
        /// NOK. With both, the result depends on whether the two prices are similar within the
        /// tolerance.
        /// </summary>
        private void CheckUnitPriceAmountState(ArticleData positionData, ValidationInputRow validationInputRow, ERPCheckStatusValidationContainer checkStatusContainer)
        {
            decimal? tolerance = default(decimal?);
            if (Config.UnitPriceAmountToleranceInPercent != null)
            {
                // The tolerance is the configured percentage of the reference price. For example,
                // 2 percent of 10.00 gives 0.20. When the reference price is null, the product is
                // null as well.
                var tmpTolerance = Config.UnitPriceAmountToleranceInPercent / 100m;
                tolerance = tmpTolerance * positionData.UnitPrice;
            }
            // The tolerance is raised to at least 0.00999. For example, 0.05 percent of 10.00
            // gives 0.005, which is raised to 0.00999. A null tolerance, or a negative one from a
            // negative price, is raised the same way.
            if (tolerance == null || tolerance < 0.00999m)
                tolerance = 0.00999m;

            if (positionData.UnitPrice == null)
            {
                // The format arguments are the display name, the document value, the display name
                // again and the reference price, which is null in this branch.
                var valMsg = string.Format(TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat(), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPrice);
                validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
                validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = valMsg;
                checkStatusContainer.UnitPriceAmountStatus.Value = "OK";
                checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.UnitPriceAmountStatus.Validity.Message = valMsg;
            }
            else if (validationInputRow.SinglePriceNetAfterDiscount.IsEmpty)
            {
                var valMsg = string.Format(TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.Value.ToStringByDefaultFormat(), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPrice);
                validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
                validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = valMsg;
                checkStatusContainer.UnitPriceAmountStatus.Value = "NOK";
                checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.UnitPriceAmountStatus.Validity.Message = valMsg;
            }
            else
            {
                // The document side uses ValueOrCalculatedValue rather than Value, and
                // tolerance.Value is never null here because of the floor set above.
                if (validationInputRow.SinglePriceNetAfterDiscount.ValueOrCalculatedValue.IsSimilar(positionData.UnitPrice, tolerance.Value))
                {
                    var valMsg = string.Format(TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.ValueOrCalculatedValue.ToStringByDefaultFormat(), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPrice);
                    validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByDatabase;
                    validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = valMsg;
                    checkStatusContainer.UnitPriceAmountStatus.Value = "OK";
                    checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.SafeByDatabase;
                    checkStatusContainer.UnitPriceAmountStatus.Validity.Message = valMsg;
                }
                else
                {
                    var valMsg = string.Format(TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, validationInputRow.SinglePriceNetAfterDiscount.ValueOrCalculatedValue.ToStringByDefaultFormat(), validationInputRow.SinglePriceNetAfterDiscount.DisplayName, positionData.UnitPrice);
                    validationInputRow.SinglePriceNetAfterDiscount.Validity = ValidityContainer.WrongByDatabase;
                    validationInputRow.SinglePriceNetAfterDiscount.Validity.Message = valMsg;
                    checkStatusContainer.UnitPriceAmountStatus.Value = "NOK";
                    checkStatusContainer.UnitPriceAmountStatus.Validity = ValidityContainer.WrongByDatabase;
                    checkStatusContainer.UnitPriceAmountStatus.Validity.Message = valMsg;
                }
            }
        }
        #endregion
    }
}
