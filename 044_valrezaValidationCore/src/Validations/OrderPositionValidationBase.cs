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
    /// Base for validations that run the order check per order number over the invoice line items
    /// and then derive the document's order check status and order number from the rows.
    /// </summary>
    public abstract class OrderPositionValidationBase : ERPValidationBase
    {
        #region Logging

        private static readonly ILog _log = LogManager.GetLogger(typeof(OrderPositionValidationBase));

        #endregion

        #region Validation internal

        /// <summary>
        /// Returns false only when the check is skipped because the status is already OK for
        /// AI-recognized rows; otherwise true, whatever the order check results were.
        /// </summary>
        protected override bool Validate(ValidationInputContainer container)
        {
            ValidationInputTable orderItemTable = container.GetLineItemTable("Invoice Line Items");

            if (InternalNameCheckStatusMapper.IsOK(container.OrderCheckStatus.Value)
                && orderItemTable.RecognitionSource == RecognitionSource.Ai
                && orderItemTable.Rows.Any())
            {
                // Rows are present and the check status is already OK.
                // Checking again in a situation like this removed the Order check status. (Platsch #50531)
                return false;
            }

            // Despite the name, the dictionary holds the rows per order number; the net and gross
            // sums are built below from those rows.
            var totalPricesGrossPerOrderNo = GetTotalPriceNetPerOrderNo(orderItemTable);
            var orderCheckHelper = new OrderCheckHelper();
            foreach (var totalPrice in totalPricesGrossPerOrderNo)
            {
                var orderNo = totalPrice.Key;
                // Rows without an order number get no order check and keep their own status.
                if (orderNo == null)
                {
                    continue;
                }

                // Create fields for order check.
                var orderNoField = new ValidationInputField<IValueRow>("OrderNo", orderNo, false, orderItemTable.RecognitionSource);
                // Starts as "NUMBER_EMPTY" so that a failed or partial check still leaves a
                // defined status to copy into empty rows.
                var orderCheckStatusField = new ValidationInputField<string>("OrderCheckStatus", "NUMBER_EMPTY", false, orderItemTable.RecognitionSource);
                // Value of TotalPriceNetAfterDiscount is read directly on every grouped row, so
                // each row is expected to carry it; the sum is what the order check compares
                // against the stored order.
                var totalPriceNetSum = new ValidationInputField<decimal?>(
                    "TotalPriceNet",
                    totalPrice.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value),
                    false,
                    orderItemTable.RecognitionSource);
                var totalPriceGrossSum = new ValidationInputField<decimal?>(
                    "TotalPriceGross",
                    totalPrice.Value.Sum(x => x.TotalPriceGrossAfterDiscount.Value),
                    false,
                    orderItemTable.RecognitionSource);

                // The helper writes its result into orderNoField and orderCheckStatusField; the
                // row updates below depend on that, so they must run after this call.
                bool success = orderCheckHelper.CheckOrderNo(container, orderNoField, orderCheckStatusField, totalPriceNetSum, totalPriceGrossSum, this.Config);

                // Hook for derived classes, called once per order number before the rows are
                // updated.
                AfterOrderCheckAction(container.ExternalClientNumber.Value, orderNo, success, orderItemTable);

                // Save validity etc to line items.
                foreach (var item in totalPrice.Value)
                {
                    item.OrderNo.Validity = orderNoField.Validity;
                    item.OrderNo.CalculatedValue = orderNoField.CalculatedValue;

                    // A failed check only fills rows that had no status yet, so a status set
                    // earlier is not overwritten by a worse one.
                    if (success || item.OrderCheckStatus.IsEmpty)
                    {
                        // Save updated check status
                        item.OrderCheckStatus = orderCheckStatusField;
                    }
                }
            }

            // Runs after all order numbers are processed, because the document status is derived
            // from the final row statuses.
            SetOrderCheckStatusForDocumentByRows(container, orderItemTable);

            return true;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Tries the criteria from most to least specific and returns the first single match;
        /// SingleOrDefaultSilent is used so that a criterion hitting several rows gives no match
        /// and the next, looser criterion is tried. Returns null when no criterion yields exactly
        /// one row.
        /// </summary>
        protected static ValidationInputRow MatchRecognitionRowByDatabaseValues(List<ValidationInputRow> recognizedRows, OrderPositionData orderPositionData)
        {
            ValidationInputRow matchingRowByOrderPosAndArticle = null;

            //1. Order Position Number (exact) AND ArticleNo1 (exakt) AND Quantity (exacty, but == 0 means no quantity match needed)
            if (matchingRowByOrderPosAndArticle == null)
            {
                // Quantity is compared with ==, so a stored quantity of 0 only matches recognized
                // rows with a count of 0.
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(
                    x =>
                    x.OrderPositionNumber.Value == orderPositionData.PositionNumber && IsArticelNumberMatch(x, orderPositionData) && x.Count.Value == orderPositionData.Quantity);

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by PositionNumber, Article No and Quantity", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                    // Count is marked safe only for steps that compared the quantity or tied the
                    // row to its position number.
                    matchingRowByOrderPosAndArticle.Count.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            //2. OrderPositionNumber (exakt) AND ArticleNo1 (exakt)
            if (matchingRowByOrderPosAndArticle == null)
            {
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(x => x.OrderPositionNumber.Value == orderPositionData.PositionNumber && IsArticelNumberMatch(x, orderPositionData));

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by PositionNumber and Article No", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                    matchingRowByOrderPosAndArticle.Count.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            // 3. ArticleNo1 (exakt) AND Quantity (exacty, but == 0 means no quantity match needed) AND UnitPrice1 (eraxt == already net per position)
            if (matchingRowByOrderPosAndArticle == null)
            {
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(
                    x =>
                    IsArticelNumberMatch(x, orderPositionData) && x.Count.Value == orderPositionData.Quantity && x.SinglePriceNetAfterDiscount.Value == orderPositionData.UnitPrice);

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by Article No and Quantity and Unitprice", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                    matchingRowByOrderPosAndArticle.Count.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            // 4. ArticleNo1 (exakt) AND UnitPrice1 (eraxt)
            if (matchingRowByOrderPosAndArticle == null)
            {
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(x => IsArticelNumberMatch(x, orderPositionData) && x.SinglePriceNetAfterDiscount.Value == orderPositionData.UnitPrice);

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by Article No and Unitprice", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                }
            }

            //5. ArticleNo1 (exakt) AND Quantity (exacty, but == 0 means no quantity match needed)
            if (matchingRowByOrderPosAndArticle == null)
            {
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(
                    x =>
                    IsArticelNumberMatch(x, orderPositionData) && x.Count.Value == orderPositionData.Quantity);

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by Article No and Quantity", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                    matchingRowByOrderPosAndArticle.Count.Validity = ValidityContainer.SafeByDatabase;
                }
            }

            //6. ArticleNo1 (exakt)
            if (matchingRowByOrderPosAndArticle == null)
            {
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(x => IsArticelNumberMatch(x, orderPositionData));

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by Article No", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                }
            }

            //7. Description (wie Leerzeichen und Groß- und Kleinschreibung) {(Text 1)(Text 2)(Text 3)}
            // Bei Mehrfachtreffer: Textfelder sortieren (2->1->3), im Zweifel wer am weiteste oben steht (Platsch #48644)
            if (matchingRowByOrderPosAndArticle == null)
            {
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(
                    x =>
                    IsDescriptionMatch(x, orderPositionData));

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by Description", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                }
            }

            //8. ArticleNo enthalten in Description oder Posting Text
            //gefunden wird, dann wird für diesen LI gematcht, ansonsten geht es mit den anderen Schritten weitern. (Platsch #48644)
            if (matchingRowByOrderPosAndArticle == null)
            {
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(
                    x =>
                    DescriptionContainsArticleNo(x, orderPositionData));

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by DescriptionContainsArticleNo", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                }
            }

            //9. OrderPositionNumber (exakt)
            if (matchingRowByOrderPosAndArticle == null)
            {
                // Last resort: the position number alone, so only that field is marked safe.
                matchingRowByOrderPosAndArticle = recognizedRows.SingleOrDefaultSilent(x => x.OrderPositionNumber.Value == orderPositionData.PositionNumber);

                if (matchingRowByOrderPosAndArticle != null)
                {
                    _log.InfoFormat("Row {0} matched by PositionNumber", matchingRowByOrderPosAndArticle.OrderPositionNumber);
                    matchingRowByOrderPosAndArticle.OrderPositionNumber.Validity = ValidityContainer.SafeByDatabase;
                }
            }
            return matchingRowByOrderPosAndArticle;
        }

        /// <summary>
        /// Tries each recognized article number against all three stored article numbers; blank
        /// recognized numbers are skipped. Only the pairs 1-1, 2-2 and 3-3 set ArticleNumber's
        /// validity to SafeByDatabase; cross matches still return true without marking it.
        /// </summary>
        protected static bool IsArticelNumberMatch(ValidationInputRow row, OrderPositionData orderPositionData)
        {
            // Called inside match predicates, so validity may be set on rows that are later
            // rejected because another row also matched.
            if (!string.IsNullOrWhiteSpace(row.ArticleNumber.Value))
            {
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber.Value, orderPositionData.ArticleNumber1))
                {
                    row.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;
                    return true;
                }
                else if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber.Value, orderPositionData.ArticleNumber2))
                {
                    return true;
                }
                else if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber.Value, orderPositionData.ArticleNumber3))
                {
                    return true;
                }
            }

            if (!string.IsNullOrWhiteSpace(row.ArticleNumber2.Value))
            {
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber2.Value, orderPositionData.ArticleNumber1))
                {
                    return true;
                }
                else if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber2.Value, orderPositionData.ArticleNumber2))
                {
                    row.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;
                    return true;
                }
                else if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber2.Value, orderPositionData.ArticleNumber3))
                {
                    return true;
                }
            }

            if (!string.IsNullOrWhiteSpace(row.ArticleNumber3.Value))
            {
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber3.Value, orderPositionData.ArticleNumber1))
                {
                    return true;
                }
                else if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber3.Value, orderPositionData.ArticleNumber2))
                {
                    return true;
                }
                else if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber3.Value, orderPositionData.ArticleNumber3))
                {
                    row.ArticleNumber.Validity = ValidityContainer.SafeByDatabase;
                    return true;
                }
            }

            return false;
        }

        protected static bool DescriptionContainsArticleNo(ValidationInputRow row, OrderPositionData orderPositionData)
        {
            return TextContainsArticleNo(orderPositionData, row.Description.Value) || TextContainsArticleNo(orderPositionData, row.PostingText.Value);
        }

        /// <summary>
        /// Lower-cases and strips spaces and special characters on both sides before the substring
        /// test, e.g. "Art. No 12-34" contains the stored "1234". Blank stored article numbers are
        /// skipped, as any text would otherwise contain them.
        /// </summary>
        private static bool TextContainsArticleNo(OrderPositionData orderPositionData, string descriptionValue)
        {
            if (!string.IsNullOrWhiteSpace(descriptionValue))
            {
                string normalizedOrderPositionDescription = descriptionValue.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces();

                if (!string.IsNullOrWhiteSpace(orderPositionData.ArticleNumber1))
                {
                    if (normalizedOrderPositionDescription.Contains(orderPositionData.ArticleNumber1.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces()))
                        return true;
                }

                if (!string.IsNullOrWhiteSpace(orderPositionData.ArticleNumber2))
                {
                    if (normalizedOrderPositionDescription.Contains(orderPositionData.ArticleNumber2.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces()))
                        return true;
                }

                if (!string.IsNullOrWhiteSpace(orderPositionData.ArticleNumber3))
                {
                    if (normalizedOrderPositionDescription.Contains(orderPositionData.ArticleNumber3.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces()))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Equality after the same normalization, so "Steel Bolt M8" matches "steel-bolt m8". A
        /// description that normalizes to blank never matches.
        /// </summary>
        protected static bool IsDescriptionMatch(ValidationInputRow row, OrderPositionData orderPositionData)
        {
            if (!string.IsNullOrWhiteSpace(row.Description.Value) && !string.IsNullOrWhiteSpace(orderPositionData.Description))
            {
                var normalizedDes = row.Description.Value.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces();

                if (!string.IsNullOrWhiteSpace(normalizedDes))
                {
                    var normalizedOrderPositionDescription = orderPositionData.Description.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces();

                    if (normalizedDes == normalizedOrderPositionDescription)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Rows with no check status are ignored; if none has one the container stays untouched and
        /// the change flags are not set.
        /// </summary>
        protected void SetOrderCheckStatusForDocumentByRows(ValidationInputContainer container, ValidationInputTable validationInputTable)
        {
            // Current implementation: Simply use the worst check status that was previously determined in the rows ...
            IEnumerable<ValidationInputRow> linesToCheck = validationInputTable.Rows;
            if (!this.Config.CheckPackagingAndDeliveryNetVsDataFromERP)
            {
                // Same category filter as in GetTotalPriceNetPerOrderNo, so status and order
                // number are derived from the same rows that were checked.
                linesToCheck = linesToCheck.Where(row => string.IsNullOrWhiteSpace(row.Category.Value) || row.Category.Value == "AmountOfGoods");
            }

            var validationInputRows = linesToCheck.Where(x => !string.IsNullOrWhiteSpace(x.OrderCheckStatus.Value));
            var statusOfRows = validationInputRows.Select(x => x.OrderCheckStatus.Value).Distinct().ToList();

            if (statusOfRows.Count == 0)
            {
                // No order check was performed. Do nothing ...
                return;
            }

            // Preferred result if unique.
            // If not unique and current Environment is Completion we take the value of the container,
            // because in completion the OrderNo could be corrected manually.
            // Platsch #57419
            IValueRow preferedValue = null;
            // Outside Completion preferedValue stays null, so a non-unique order number clears
            // container.OrderNo.
            if (CurrentValidationEnvironment == ValidationEnvironment.Completion)
                preferedValue = container.OrderNo.Value;

            if (statusOfRows.Count == 1)
            {
                string uniqueCheckStatus = statusOfRows.Single();

                // Set resulting status
                container.OrderCheckStatus.Value = uniqueCheckStatus;

                if (InternalNameCheckStatusMapper.IsOK(uniqueCheckStatus))
                {
                    // Successful for all rows ...
                    container.OrderCheckStatus.Validity = ValidityContainer.SafeByDatabase;
                }
                else
                {
                    // Not succeful for anything ...
                    container.OrderCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;
                }

                // Try to identify the OrderNo: Assumption is that all lines have the same OrderNo since they belong to the same order details, so we can simply use the OrderNo of the rows if it is unique.
                var definitiveValidationMessage = GetValidityMessageForStatus(linesToCheck, uniqueCheckStatus);

                container.OrderNo.Validity.Message = definitiveValidationMessage;
                container.OrderCheckStatus.Validity.Message = definitiveValidationMessage;

                // Every relevant row counts, including those without a status, so one row with
                // another order number makes the result fall back to preferedValue.
                container.OrderNo.Value = GetUniqeOrDefault(linesToCheck, preferedValue);
            }
            else if (statusOfRows.Count > 1)
            {
                // Multiple states = bad !!
                var worstRowStatus = InternalNameCheckStatusMapper.GetWorst(statusOfRows);

                // Set resulting status
                container.OrderCheckStatus.Value = worstRowStatus;
                // Differing row statuses are always unsafe, even if the worst of them is OK.
                container.OrderCheckStatus.Validity = ValidityContainer.UnsafeByDatabase;

                container.OrderNo.Value = GetUniqeOrDefault(linesToCheck, preferedValue);

                // Get message from row
                var definitiveValidationMessage = GetValidityMessageForStatus(linesToCheck, worstRowStatus);

                container.OrderNo.Validity.Message = definitiveValidationMessage;
                container.OrderCheckStatus.Validity.Message = definitiveValidationMessage;
            }

            // Set in both branches so that consumers pick up the new status.
            container.OrderCheckStatus.ValueChanged = true;
            container.OrderCheckStatus.StateChanged = true;
        }

        /// <summary>
        /// Returns the single distinct OrderNo of the rows; with several distinct values, or no
        /// rows at all, defaultValue is returned. A single null key also yields defaultValue.
        /// </summary>
        private static IValueRow GetUniqeOrDefault(IEnumerable<ValidationInputRow> relevantLines, IValueRow defaultValue = null)
        {
            var groupByResult = relevantLines.GroupBy(x => x.OrderNo.Value);

            if (groupByResult.Count() == 1)
            {
                return groupByResult.FirstOrDefault()?.Key ?? defaultValue;
            }

            return defaultValue;
        }

        private static string GetValidityMessageForStatus(IEnumerable<ValidationInputRow> relevantLines, string status)
        {
            // The message comes from the first row carrying the status, preferring its status
            // message over its order number message, otherwise empty.
            var row = relevantLines.FirstOrDefault(x => x.OrderCheckStatus?.Value == status);

            string definitiveValidationMessage = string.Empty;
            if (row != null)
            {
                definitiveValidationMessage = row?.OrderCheckStatus?.Validity?.Message ?? row?.OrderNo?.Validity?.Message ?? string.Empty;
            }

            return definitiveValidationMessage;
        }

        protected virtual void AfterOrderCheckAction(string externalClientNumber, IValueRow orderNo, bool checkOrderNoSuccessful, ValidationInputTable validationInputTable)
        {
            // To be overridded
        }

        /// <summary>
        /// Groups rows by order number in first-seen order; rows with a null order number are left
        /// out. Without CheckPackagingAndDeliveryNetVsDataFromERP only rows with a blank category
        /// or "AmountOfGoods" are taken.
        /// </summary>
        protected Dictionary<IValueRow, List<ValidationInputRow>> GetTotalPriceNetPerOrderNo(ValidationInputTable validationInputTable)
        {
            var totalPricePerOrderNo = new Dictionary<IValueRow, List<ValidationInputRow>>();

            IEnumerable<ValidationInputRow> linesToCheck = validationInputTable.Rows;
            if (!this.Config.CheckPackagingAndDeliveryNetVsDataFromERP)
            {
                foreach (var row in linesToCheck)
                {
                    if (!string.IsNullOrWhiteSpace(row.Category.Value) && row.Category.Value != "AmountOfGoods")
                    {
                        continue;
                    }

                    var orderNo = row.OrderNo.Value;

                    if (orderNo != null)
                    {
                        if (!totalPricePerOrderNo.ContainsKey(orderNo))
                        {
                            totalPricePerOrderNo[orderNo] = new List<ValidationInputRow>();
                        }

                        totalPricePerOrderNo[orderNo].Add(row);
                    }
                }
            }
            else
            {

                foreach (var row in linesToCheck)
                {
                    var orderNo = row.OrderNo.Value;

                    if (orderNo != null)
                    {
                        if (!totalPricePerOrderNo.ContainsKey(orderNo))
                        {
                            totalPricePerOrderNo[orderNo] = new List<ValidationInputRow>();
                        }

                        totalPricePerOrderNo[orderNo].Add(row);
                    }
                }
            }

            return totalPricePerOrderNo;
        }
        #endregion
    }
}
