/*
 * Checks an order number from a captured document against an ERP reference system and records each
 * sub-check as an "OK"/"NOK" value, with a validity and a translated message, on a shared status
 * container. OrderNoValidation passes the container's order fields to
 * OrderCheckHelper.CheckOrderNo. CheckOrderNo first looks the order up by its number and, if that
 * yields nothing, tries to match the validation row instead; it stops early if neither finds order
 * data. With order data in hand, it checks sender, service period, amounts and lock state in that
 * order, and each check writes its own status entry. The amount check can also replace the order
 * number field's value with the reference record's row.
 */
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Validation.IRepositories;
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Translation;
using Ninject;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Runs the order check steps for OrderNoValidation. Each private step writes to its own entry
    /// of the ERPCheckStatusValidationContainer passed in, and some also write to the shared
    /// checkStatus field and the orderNo field.
    /// </summary>
    [ProductManagementCategory("Sachliche Prüfung")]
    [ProductManagementCategory("Validierung")]
    public class OrderCheckHelper:ERPCheckHelperBase
    {
        /// <summary>
        /// Returns true at once, writing no status at all, when the repository reports that order
        /// numbers cannot be checked. On every other path the result is whatever SetOverallResult
        /// returns after the steps have run. validationInputRow defaults to null and is used only
        /// by the row-matching fallback.
        /// </summary>
        public  bool CheckOrderNo(
            ValidationInputContainer container,
            ValidationInputField<IValueRow> orderNo,
            ValidationInputField<string> checkStatus,
            ValidationInputField<decimal?> totalPriceNet,
            ValidationInputField<decimal?> totalPriceOfGoodsNet,
            ValidationInputField<decimal?> totalPriceGross,
            ERPCheckStatusValidationContainer checkStatusContainer,
            ValidationConfigContainer config,
            ValidationInputRow validationInputRow = null
        )
        {
            var fieldToCheckName = FieldToCheckDisplayName(nameof(container.OrderNo), TranslationKeys.Bestellnummer);
            // The repository is resolved from the Ninject kernel on each call rather than passed
            // in, so a kernel without an IValidationRepository binding fails here.
            var validationRepository = IoC_Kernel.Kernel.Instance.Get<IValidationRepository>();
            if (!validationRepository.CanCheckOrderNo)
            {
                return true;
            }
            // The reference lookup only runs when the document carries a number. A missing number
            // gives null here and sends control to row matching below.
            var orderData =
                CheckNumberOnDocument(orderNo, checkStatus, checkStatusContainer, fieldToCheckName)
                    ? NumberInReferenceSystemUnique(orderNo, checkStatus, checkStatusContainer, validationRepository,
                        fieldToCheckName, config)
                    : null;
            // Row matching is the fallback in three cases: no number on the document, no usable
            // reference record, or the profile turning number-based selection off.
            if (orderData == null)
            {
                // CheckRowMatch returns false only when it found no order, and in that case it has
                // already set checkStatus to NOK.
                if (!CheckRowMatch(container, checkStatus, checkStatusContainer, config, validationInputRow, out orderData))
                {
                    return SetOverallResult(checkStatus, checkStatusContainer);
                }
            }

            if (orderData == null)
            {
                return SetOverallResult(checkStatus, checkStatusContainer);
            }                
            // The order of these steps decides which message ends up on orderNo. Sender mismatch,
            // amount and lock each overwrite orderNo.Validity.Message. A matching amount also
            // resets orderNo.Validity to SafeByDatabase after CheckDate may have set it to unsafe.
            CheckSender(container, orderNo, checkStatusContainer, orderData);
            CheckDate(container, orderNo, checkStatusContainer, orderData);
            CheckAmount(container, orderNo, checkStatus, totalPriceNet, totalPriceOfGoodsNet, totalPriceGross, checkStatusContainer, config, orderData);
            CheckLock(container, orderNo, checkStatusContainer, config, orderData, fieldToCheckName);
           

            return SetOverallResult(checkStatus, checkStatusContainer);

        }

        private bool CheckRowMatch(ValidationInputContainer container, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer,
            ValidationConfigContainer config, ValidationInputRow validationInputRow,
            out OrderData orderData)
        {
            // Receives the value the recognizer matched on, used only to build the message text.
            IMatchedValueContainer matchedOnVariabe = null;

            // Looks the order up from the validation row using the profile from config; the result
            // may be null.
            orderData =
                new Recognition4OrderPositionDataByValidationInputRowV2().GetOrderDataByValidationInputRow(
                    validationInputRow, out matchedOnVariabe, container,
                    config.Profile);

            // The message names the matched value's text. If that is blank or "N/A", it uses the
            // row's display text instead, and falls back to "N/A" when there is no row.
            var matchedOnVariableText = matchedOnVariabe != null ? matchedOnVariabe.GetText() : null;
            if (string.IsNullOrWhiteSpace(matchedOnVariableText) || matchedOnVariableText == "N/A")
                matchedOnVariableText = validationInputRow?.RowDisplayText ?? "N/A";
            // On no match, both the row-match entry and the overall checkStatus become NOK with
            // WrongByDatabase.
            if (orderData == null)
            {
                checkStatusContainer.RowmatchStatus.Value = "NOK";
                checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;
                var message = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), matchedOnVariableText);
                checkStatusContainer.RowmatchStatus.Validity.Message = message;

                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";
                return false;
            }

            // On a match, the row-match entry and checkStatus are both set to OK, which overrides
            // any NOK the number checks wrote earlier to checkStatus.
            checkStatusContainer.RowmatchStatus.Value = "OK";
            checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.SafeByDatabase;
            var message2 = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), matchedOnVariableText);
            checkStatusContainer.RowmatchStatus.Validity.Message = message2;
            checkStatus.Validity = ValidityContainer.SafeByDatabase;
            checkStatus.Value = "OK";
            return true;
        }





        private OrderData NumberInReferenceSystemUnique(
            ValidationInputField<IValueRow> orderNo,
            ValidationInputField<string> checkStatus,
            ERPCheckStatusValidationContainer checkStatusContainer,
            IValidationRepository validationRepository,
            string fieldToCheckName,
            ValidationConfigContainer config
            )
        {
            // A key that is empty after normalization returns null without writing any status, so
            // the caller goes straight to row matching.
            var normalizedOrderNo = SimpleTextNormalizer.Normalize(orderNo.Value?.Key);
            if (string.IsNullOrWhiteSpace(normalizedOrderNo))
            {
                return null;
            }
            var order = validationRepository.GetByOrderNo(normalizedOrderNo);
            // A missing record, a record without a value row, or a dummy value row all count as
            // not found. Execution still continues to the profile setting below.
            if (order == null || order.ValueRow == null || order.ValueRow.IsDummy)
            {
                var message =
                    string.Format(
                        TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK),
                        fieldToCheckName,
                        normalizedOrderNo);
                orderNo.Validity = ValidityContainer.WrongByDatabase;
                orderNo.Validity.Message = message;

                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = message;
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "NOK";
                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";                
            }
            else
            {
                // The OK branch only replaces the message on orderNo's existing validity and
                // leaves the validity itself as it was.
                var message =
                    string.Format(
                        TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusOK, TranslationKeys.NumberInReferenceSystemUniqueStatusOK),
                        fieldToCheckName,
                        normalizedOrderNo);
                orderNo.Validity.Message = message;

                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = message;
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "OK";               
            }

            // The setting defaults to true. When it is false, the lookup result is dropped so the
            // caller uses row matching, even though the statuses above have already been written.
            // When it is true, the repository result is returned as found.
            var useOrderNoForUniqueSelection = config.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.UseOrderNoForUniqueSelection, true);
            if (!useOrderNoForUniqueSelection) return null;
            return order;
        }

        private bool CheckNumberOnDocument(
            ValidationInputField<IValueRow> orderNo,
            ValidationInputField<string> checkStatus,
            ERPCheckStatusValidationContainer checkStatusContainer,
            string fieldToCheckName)
        {
            // A null value or an empty key fails here. A key of only whitespace passes, and is
            // then caught by the normalized-empty check in NumberInReferenceSystemUnique.
            if (orderNo.Value == null || string.IsNullOrEmpty(orderNo.Value.Key))
            {
                orderNo.Validity = ValidityContainer.WrongByDatabase;
                var message =
                    string.Format(
                        TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusNOK, TranslationKeys.NumberOnDocumentStatusNOK),
                        fieldToCheckName);
                orderNo.Validity.Message = message;
                // The status entry gets WrongByDefault, while orderNo and checkStatus get
                // WrongByDatabase.
                checkStatusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.WrongByDefault;
                checkStatusContainer.NumberOnDocumentStatus.Validity.Message = message;
                checkStatusContainer.NumberOnDocumentStatus.Value = "NOK";

                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";

                return false;
            }
            else
            {
                var message =
                    string.Format(
                        TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusOK, TranslationKeys.NumberOnDocumentStatusOK),
                        fieldToCheckName);
                orderNo.Validity.Message = message;
                checkStatusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.NumberOnDocumentStatus.Validity.Message = message;
                checkStatusContainer.NumberOnDocumentStatus.Value = "OK";                
            }
            return true;
        }

        private void CheckSender(
            ValidationInputContainer container,
            ValidationInputField<IValueRow> orderNo,
            ERPCheckStatusValidationContainer checkStatusContainer,
            OrderData orderData)
        {

            // The message shows the sender field's DisplayName, not its value.
            var senderNo = container.SenderNumber.DisplayName;
            string foundText;
            string foundOn;
            // IsSenderEqual reports which text it found and where it found it, and both the OK and
            // NOK messages include them.
            if (!SenderNoEqualityCheck.IsSenderEqual(container, orderData, out foundText, out foundOn))
            {
                var template = TranslationService.Translate(TranslationKeys.SenderStatusNOK, TranslationKeys.SenderStatusNOK);
                var message =
                    string.Format(template,
                        senderNo,
                        foundText,
                        foundOn);
                // A sender mismatch changes only the message on orderNo, not its validity, and
                // does not touch checkStatus.
                orderNo.Validity.Message = message;
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = message;
                checkStatusContainer.SenderStatus.Value = "NOK";
            }
            else
            {
                var template = TranslationService.Translate(TranslationKeys.SenderStatusOK, TranslationKeys.SenderStatusOK);
                var message =
                    string.Format(template,
                         senderNo,
                        foundText,
                        foundOn);
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = message;
                checkStatusContainer.SenderStatus.Value = "OK";                
            }
        }

        private void CheckAmount(
            ValidationInputContainer container,
            ValidationInputField<IValueRow> orderNo,
            ValidationInputField<string> checkStatus,
            ValidationInputField<decimal?> totalPriceNet,
            ValidationInputField<decimal?> totalPriceOfGoodsNet,
            ValidationInputField<decimal?> totalPriceGross,
            ERPCheckStatusValidationContainer checkStatusContainer,
            ValidationConfigContainer config,
            OrderData orderData)
        {
            // Example: a tolerance of 2 percent on a reference net total of 500 gives 10, so a
            // document net total whose difference from 500 comes out at 5 passes.
            var tolerance = GetAllowedTolerance(config, orderData);
            // Each amount matches only if it is within tolerance and the document amount is
            // nonzero. A null document amount counts as 0 and so never matches.
            var totalAmountNetOk = GetDifference(totalPriceNet.Value, orderData.TotalAmountNet) <= tolerance &&
                                   Math.Abs(totalPriceNet.Value ?? 0) > 0;
            var totalAmountOfGoodsNetOk = GetDifference(totalPriceOfGoodsNet.Value, orderData.AmountOfGoodsNet) <= tolerance && Math.Abs(totalPriceOfGoodsNet.Value ?? 0) > 0; ;
            var amountGrossOk = GetDifference(totalPriceGross.Value,
                                   orderData.TotalAmountGross) <= tolerance && Math.Abs(totalPriceGross.Value ?? 0) > 0;
            // The currency counts as matching unless the checker returns an explicit false, so a
            // null (undecided) result passes.
            var currencyCodeOk = CurrencyCodeChecker.IsEqual(container.Currency.Value, orderData.CurrencyCode) != false;
            // One matching amount out of the three, together with an accepted currency, is enough
            // for AmountStatus OK.
            if ((totalAmountNetOk || amountGrossOk || totalAmountOfGoodsNetOk ) && currencyCodeOk)
            {
                // On a match, the recognized order number is replaced by the reference record's
                // value row, both as Value and as CalculatedValue.
                orderNo.Value = orderData.ValueRow;
                orderNo.CalculatedValue = orderData.ValueRow;

                checkStatusContainer.AmountStatus.Value = "OK";
                checkStatusContainer.AmountStatus.Validity = ValidityContainer.SafeByDatabase;
                // Only one message is written, chosen by priority: net total first, then gross,
                // then goods net.
                if (totalAmountNetOk)
                {
                    // The amount field is upgraded to SafeByDatabase unless it is already safe
                    // from an exact database comparison. That keeps the more specific source when
                    // it is present.
                    if (!totalPriceNet.Validity.IsSafe() || !(totalPriceNet.Validity.Source == ValiditySource.DataBaseComparisonExact))
                    {
                        totalPriceNet.Validity = ValidityContainer.SafeByDatabase;
                    }
                    orderNo.Validity = ValidityContainer.SafeByDatabase;
                    var template = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);
                    var message =
                        string.Format(
                            template,
                            totalPriceNet.DisplayName,
                            totalPriceNet.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
                            totalPriceNet.DisplayName,
                            orderData.TotalAmountNetWithCurrencyCode);
                    checkStatusContainer.AmountStatus.Validity.Message = message;
                    orderNo.Validity.Message = message;
                }
                else if (amountGrossOk)
                {
                    if (!totalPriceGross.Validity.IsSafe() || !(totalPriceGross.Validity.Source == ValiditySource.DataBaseComparisonExact))
                    {
                        totalPriceGross.Validity = ValidityContainer.SafeByDatabase;
                    }
                    orderNo.Validity = ValidityContainer.SafeByDatabase;
                    var message =
                        string.Format(
                            TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK),
                            totalPriceGross.DisplayName,
                            totalPriceGross.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
                            totalPriceGross.DisplayName,
                            orderData.TotalAmountGross.ToString() + " " + orderData.CurrencyCode);
                    checkStatusContainer.AmountStatus.Validity.Message = message;
                    orderNo.Validity.Message = message;
                }
                else if (totalAmountOfGoodsNetOk)
                {
                    // Unlike the net and gross branches, this branch leaves the goods-net field's
                    // own validity unchanged.
                    orderNo.Validity = ValidityContainer.SafeByDatabase;
                    var message =
                        string.Format(
                            TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK), 
                            totalPriceOfGoodsNet.DisplayName,
                            totalPriceOfGoodsNet.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
                            totalPriceOfGoodsNet.DisplayName,
                            orderData.AmountOfGoodsNet.ToString() + " " + orderData.CurrencyCode);
                    checkStatusContainer.AmountStatus.Validity.Message = message;
                    orderNo.Validity.Message = message;
                }
                // The packaging and delivery check runs only after an amount has matched.
                PackagingAndDeliveryNetCheckHelper.Check(container, config, orderData, checkStatus, checkStatusContainer);
            }
            else
            {
                // The NOK message always quotes the net total, whichever amounts were present.
                // orderNo keeps its validity here and only its message changes.
                checkStatusContainer.AmountStatus.Value = "NOK";
                var message =
                        string.Format(
                            TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK),
                            totalPriceNet.DisplayName,
                            totalPriceNet.Value.ToStringByDefaultFormat() + " " + container.Currency.Value,
                            totalPriceNet.DisplayName,
                            orderData.TotalAmountNet.ToString() + " " + orderData.CurrencyCode);

                orderNo.Validity.Message = message;

                checkStatusContainer.AmountStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.AmountStatus.Validity.Message = message;
            }
        }

        private void CheckDate(
            ValidationInputContainer container,
            ValidationInputField<IValueRow> orderNo,
            ERPCheckStatusValidationContainer checkStatusContainer,
            OrderData orderData)
        {
            // The service period is checked only for the document type with this exact literal
            // value. For any other type, ServicePeriodStatus is left untouched.
            if ("Auftragsbestätigung" == container.Doctype.Value)
            {
                var checkDateIsInRange = new CheckDateIsInRange();
                // Compares the order's service period (LeistungVon to LeistungBis) with the
                // document's performance start and end dates.
                if (checkDateIsInRange.CheckDate(orderData.LeistungVon, orderData.LeistungBis,
                    container.PerformanceDate, container.PerformanceDateEnd))
                {
                    var message = new ServicePeriodStatusFormatter(TranslationService)
                        .CreateMessage(orderData.LeistungVon, orderData.LeistungBis,
                            container.PerformanceDate.Value, container.PerformanceDateEnd.Value, true);
                    checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.SafeByDatabase;
                    checkStatusContainer.ServicePeriodStatus.Validity.Message = message;
                    checkStatusContainer.ServicePeriodStatus.Value = "OK";
                    return;
                }
                else
                {
                    // A period mismatch marks the order number unsafe, but a later successful
                    // amount match sets it back to SafeByDatabase.
                    orderNo.Validity = ValidityContainer.UnsafeByDatabase;
                    var message =
                        new ServicePeriodStatusFormatter(TranslationService)
                            .CreateMessage(orderData.LeistungVon, orderData.LeistungBis,
                                container.PerformanceDate.Value, container.PerformanceDateEnd.Value, false);
                    checkStatusContainer.ServicePeriodStatus.Validity = ValidityContainer.WrongByDatabase;
                    checkStatusContainer.ServicePeriodStatus.Validity.Message = message;
                    checkStatusContainer.ServicePeriodStatus.Value = "NOK";                    
                }
            }
        }

        private void CheckLock(
            ValidationInputContainer container,
            ValidationInputField<IValueRow> orderNo,
            ERPCheckStatusValidationContainer checkStatusContainer,
            ValidationConfigContainer config,
            OrderData orderData,
            string fieldToCheckName)
        {
            // IsLocked is compared with true, so a null value counts as not locked. The lock
            // matters only when OrderNoCheckGoodsBooked is set in config.
            if (config.OrderNoCheckGoodsBooked && true == orderData.IsLocked)
            {
                var message = string.Format(TranslationService.Translate(TranslationKeys.LockedStatusNOK, TranslationKeys.LockedStatusNOK), fieldToCheckName, orderData.OrderNumber);
                orderNo.Validity.Message = message;
                // LockedStatus gets SafeByDatabase in both branches; only its Value and message
                // differ.
                checkStatusContainer.LockedStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.LockedStatus.Validity.Message = message;
                checkStatusContainer.LockedStatus.Value = "NOK";                
                return;
            }
            var messageOk = string.Format(TranslationService.Translate(TranslationKeys.LockedStatusOK, TranslationKeys.LockedStatusOK), fieldToCheckName, orderData.OrderNumber);
            checkStatusContainer.LockedStatus.Validity = ValidityContainer.SafeByDatabase;
            checkStatusContainer.LockedStatus.Validity.Message = messageOk;
            checkStatusContainer.LockedStatus.Value = "OK";            
            return;            
        }

        /// <summary>
        /// The tolerance is OrderCheckAmountToleranceInPercent applied to the reference net total,
        /// rounded according to RoundProduct and RoundProductDecimals.
        /// </summary>
        private static decimal? GetAllowedTolerance(ValidationConfigContainer config, OrderData orderData)
        {
            try
            {
                var toleranceProduct = new List<decimal?> { config.OrderCheckAmountToleranceInPercent / 100M, orderData.TotalAmountNet }.CalculateProduct(config.RoundProduct, config.RoundProductDecimals) ?? 0;
                // A null or zero product, for example when the percentage is 0, falls back to
                // 0.01, so amounts must then agree to within one hundredth.
                if (toleranceProduct == 0)
                {
                    toleranceProduct = 0.01M;
                }
                return toleranceProduct;
            }
            catch (Exception)
            {
                // Any exception while computing the product also gives the 0.01 fallback.
                return 0.01M;
            }
        }

        /// <summary>
        /// Default row-match rule text: entries are separated by semicolons and field names are
        /// joined with "&amp;". Line breaks in the verbatim literal become spaces, and the
        /// indentation runs are then shortened by ReplaceDoubleSpaceWithSingleSpaceCharacters.
        /// </summary>
        public static string GET_ROWMATCH_ORDER_DEFAULT()
        {
            return @"OrderNo;
                    OrderNo&SupplierRefId".Replace(Environment.NewLine, " ").ReplaceDoubleSpaceWithSingleSpaceCharacters();
        }

        /// <summary>
        /// Same treatment for the order position rules, which list four field combinations, each
        /// ending in a semicolon.
        /// </summary>
        public static string GET_ROWMATCH_ORDERPOSITIONS_DEFAULT()
        {
            return @"OrderNo&OrderPositionNumber&ArticleNo;
                      OrderNo&ArticleNo;
                      OrderNo&ArticleNo2;
                      OrderNo&ArticleNo3;".Replace(Environment.NewLine, " ").ReplaceDoubleSpaceWithSingleSpaceCharacters();
        }
    }

    /// <summary>
    /// Validation entry point that runs the order number check on a validation input container.
    /// </summary>
    [ProductManagementCategory("Sachliche Prüfung")]
    [ProductManagementCategory("Validierung")]
    public class OrderNoValidation : ERPValidationBase
    {
        public OrderNoValidation()
        {
            // The fixed name under which this validation is identified.
            Name = "OrderNoValidation";
        }

        /// <summary>
        /// Maps the container's fields onto CheckOrderNo's parameters: OrderCheckStatus as the
        /// overall check status, CostOfGoodsNet as the goods-net amount, and OrderCheck as the
        /// status container. No validation row is passed, so row matching receives null.
        /// </summary>
        protected override bool Validate(ValidationInputContainer container)
        {
            var orderCheckHelper = new OrderCheckHelper();
            var result = orderCheckHelper.CheckOrderNo(container,
                    container.OrderNo,
                    container.OrderCheckStatus,
                    container.NetTotal,
                    container.CostOfGoodsNet,
                    container.GrossTotal,
                    container.OrderCheck,
                    Config);
            return result;
        }
    }
}
