/*
 * Validates an invoice's delivery data against a delivery-note repository and records each
 * sub-check in an ERPCheckStatusValidationContainer. CheckDeliveryData first checks the
 * repository's capability and the document type. It then normalizes the delivery note number and
 * looks it up, and falls back to matching by validation input row when no unique record results.
 * With a record in hand it compares order numbers, may fill the delivery note field from the
 * database, then runs the sender, amount and lock checks in that order. Every step writes into the
 * shared checkStatus field and sub-statuses, so a later step can overwrite an earlier one before
 * SetOverallResult produces the returned value.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using FactualCheck = valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Translation;
using valreza.Validation.IRepositories;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Encoding = System.Text.Encoding;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// GetNonZeroValue, GetDifference and SetOverallResult are called unqualified here and come
    /// from ERPCheckHelperBase.
    /// </summary>
    public class DeliveryCheckHelper : ERPCheckHelperBase
    {
        /// <summary>
        /// Shared static logger; every use below only logs and never changes a status.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DeliveryCheckHelper));

        public bool CheckDeliveryData(ValidationInputContainer container,
                              ValidationInputField<IValueRow> deliveryNoteNumberField, ValidationInputField<IValueRow> orderNoField, ValidationInputField<string> checkStatus, ValidationInputField<decimal?> netTotal, ValidationInputField<decimal?> amountOfGoodsNet, ERPCheckStatusValidationContainer checkStatusContainer, ValidationConfigContainer config, ValidationInputRow validationInputRow = null)
        {
            // The repository is resolved from the Ninject kernel on each call; when it cannot
            // check delivery note numbers the method returns true before any status is written.
            var validationRepository = IoC_Kernel.Kernel.Instance.Get<IValidationRepository>();
            if (!validationRepository.CanCheckDeliveryNoteNumber)
                return true;

            //Ignore al validations not in invoices
            if (InternalNameDoctypeMapper.IsInvoice(container.Doctype.Value) == false)
            {
                // Non-invoice documents only get a log entry and pass; no sub-status is set for
                // them.
                IoC_Kernel.Kernel.Instance.Get<ILogService>().WriteLog(container, $"Lieferabgleich wird nicht für {container.Doctype.Value} geprüft", "Info");
                return true;
            }

            // Translated names, with the literal as fallback, identify the reported field in the
            // lock message only.
            var deliveryNumberDisplayName = TranslationService.Translate(TranslationKeys.Lieferscheinnummer, "Lieferscheinnummer");
            var orderNoDisplayName = TranslationService.Translate(TranslationKeys.Bestellnummer, "Bestellnummer");

            // Null field values become empty strings, so the normalizer and the equality checks
            // below never see null.
            var orderNoValue = orderNoField.Value?.ToString() ?? "";
            var deliveryNoteNumberValue = deliveryNoteNumberField.Value?.ToString() ?? "";

            if (deliveryNoteNumberValue.Contains(";"))
            {
                //Var deliveryNoteNumberValue ist ein MultipleKey
                //Fall "Lieferscheinnummer;;Versandnummer;8966344531;;ArticleNo;"
                MultipleKey multipleKey = new MultipleKey();
                // Only the value under the Lieferscheinnummer key is kept; the other parts of the
                // combined key play no role in the lookup or the comparisons.
                multipleKey.ReadFromString(deliveryNoteNumberValue);
                deliveryNoteNumberValue = multipleKey.GetKeyValue("Lieferscheinnummer");
            }

            // This normalized text is what gets looked up and compared with the record's number;
            // the order number is normalized the same way further down.
            deliveryNoteNumberValue = SimpleTextNormalizer.Normalize(deliveryNoteNumberValue);

            // Only tests that the field holds a row with a non-empty key; the result decides
            // whether the database lookup runs at all and, later, whether the field may be filled
            // from the database.
            var isDeliveryNoteNumberContainsValue = CheckNumberOnDocument(deliveryNoteNumberField, checkStatus,
                checkStatusContainer);
            // Null here means no number on the document, no record found, or a profile that turns
            // off the delivery note for unique selection.
            var deliveryData =
                isDeliveryNoteNumberContainsValue 
                ? CheckNumberInReferenceSystemUnique(deliveryNoteNumberField, checkStatus, checkStatusContainer,
                    validationRepository, deliveryNoteNumberValue, config)
                : null;

            if (deliveryData == null)
            {
                // Row matching is the fallback; when it fails, CheckRowMatch has already set
                // checkStatus to NOK, and the sender, amount and lock checks are skipped.
                if (!CheckRowMatch(container, checkStatus, checkStatusContainer, config, validationInputRow,
                        out deliveryData))
                {
                    return SetOverallResult(checkStatus, checkStatusContainer);
                }
            }

            if (deliveryData == null)
            {
                return SetOverallResult(checkStatus, checkStatusContainer);
            }

            // An empty database number is only logged; the checks continue, and the comparison
            // below then reports on the order number field.
            if (string.IsNullOrWhiteSpace(deliveryData.DeliveryNoteNumber))
            {
                _log.Warn($"Lieferscheinnummer für {deliveryData} ist leer");
            }

            orderNoValue = SimpleTextNormalizer.Normalize(orderNoValue);
            // A differing order number only logs a warning and changes no status; for example
            // document 4711 against database 4712 still continues with the same record.
            if (!string.IsNullOrWhiteSpace(deliveryData.OrderNo) && orderNoValue != deliveryData.OrderNo)//Bestellnummer vorhanden aber nicht genau gleich
            {
                _log.WarnFormat("Lieferdaten stimmen wahrscheinlich nicht überein {0} da Bestellnummer abweicht", deliveryData, orderNoValue);
            }

            string fieldToCheckName;
            ValidationInputField<IValueRow> fieldToCheck;
            string validationValue;

            // Example: document LS100 and database LS100 make the delivery note field the reported
            // field, which receives the sender, amount and lock results; any mismatch, or an empty
            // document number, reports on the order number field instead.
            if (deliveryData.DeliveryNoteNumber == deliveryNoteNumberValue && !string.IsNullOrWhiteSpace(deliveryNoteNumberValue))
            {
                fieldToCheckName = deliveryNumberDisplayName;
                fieldToCheck = deliveryNoteNumberField;
                validationValue = deliveryNoteNumberValue;
            }
            else
            {
                fieldToCheckName = orderNoDisplayName;
                fieldToCheck = orderNoField;
                validationValue = orderNoValue;
            }

            //Get profile configuration if using key (delivery note number). Default is true.
            var customSetting = config.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.FactualCheckFillDeliveryNoteNumberByDataBase, true);

            // Reached only when the document row's key differs from the record's key. A read,
            // non-dummy number that differs from the database number makes the check NOK; an equal
            // number with a different key is only logged; an empty or dummy value is replaced by
            // the database row when allowed.
            if (deliveryNoteNumberField.Value != null && deliveryNoteNumberField.Value.Key != deliveryData.Key)
            {
                if (!string.IsNullOrWhiteSpace(deliveryNoteNumberValue) &&
                    !deliveryNoteNumberField.Value.IsDummy)//Nummer gelesen Nummer vorhanden aber falsch 
                {
                    if (deliveryNoteNumberValue != deliveryData.DeliveryNoteNumber)
                    {
                        var message =
                            $"Achtung Lieferscheinnummer würde von {deliveryNoteNumberField.Value} zu {deliveryData.Key} geändert!";
                        
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                        _log.WarnFormat(message);

                        //Bei Nummer nicht gleich, Prüfung nicht ok
                        checkStatus.Validity = ValidityContainer.WrongByDatabase;
                        // CheckAmount below always replaces checkStatus.Value with AMOUNT_OK or
                        // AMOUNT_NOK and may replace its Validity too, so this value does not
                        // reach the end unchanged.
                        checkStatus.Value = "NOK";
                    }
                    else
                    {
                        _log.WarnFormat($"Key for {deliveryNoteNumberField.Value} is wrong!");
                    }
                }
                else
                {
                    //Use object in deliveryNoteNumberField.Value from database in container
                    if (customSetting && !string.IsNullOrWhiteSpace(deliveryData.DeliveryNoteNumber))
                    {
                        // Runs only when the profile setting, which is true when unset, allows it
                        // and the record has a number; Value and CalculatedValue both take the
                        // database row and the source is marked as Database.
                        deliveryNoteNumberField.Value = deliveryData.ValueRow;
                        deliveryNoteNumberField.CalculatedValue = deliveryData.ValueRow;

                        deliveryNoteNumberField.RecognitionSource = RecognitionSource.Database;
                    }
                }
            }
            else if (!isDeliveryNoteNumberContainsValue)
            {
                //Use object in deliveryNoteNumberField.Value from database in container
                if (customSetting && !string.IsNullOrWhiteSpace(deliveryData.DeliveryNoteNumber))
                {
                    // Reached when the field is null or its key equals the record's key, and acts
                    // only when the document had no usable number; the fill follows the same
                    // conditions as above.
                    deliveryNoteNumberField.Value = deliveryData.ValueRow;
                    deliveryNoteNumberField.CalculatedValue = deliveryData.ValueRow;

                    deliveryNoteNumberField.RecognitionSource = RecognitionSource.Database;
                }
            }

            // CheckAmount always assigns the reported field's Validity afterwards, so a sender
            // mismatch stays recorded in SenderStatus.
            CheckSender(container, checkStatus, checkStatusContainer, deliveryData, fieldToCheck);

            //Amount
            //Defensive:
            var netTotalFromDocument = GetNonZeroValue(netTotal.Value);
            var amountOfGoodsFromDocument = GetNonZeroValue(amountOfGoodsNet.Value, amountOfGoodsNet.CalculatedValue);

            CheckAmount(container, checkStatus, netTotal, amountOfGoodsNet, checkStatusContainer, config, deliveryData,
                netTotalFromDocument, amountOfGoodsFromDocument, fieldToCheck);

            // The lock check runs last, and for a locked record it replaces the reported field's
            // message set by the amount check.
            CheckLock(checkStatusContainer, deliveryData, fieldToCheckName, validationValue, fieldToCheck);

            // SetOverallResult from the base class decides the returned value from what the steps
            // above wrote.
            return SetOverallResult(checkStatus, checkStatusContainer);
        }

        /// <summary>
        /// Asks Recognition4DeliveryDataByValidationInputRow for a record matching the input row
        /// under the profile. It sets RowmatchStatus and checkStatus to OK or NOK, returns whether
        /// a record was found, and hands that record back in the out parameter.
        /// </summary>
        private bool CheckRowMatch(ValidationInputContainer container, ValidationInputField<string> checkStatus,
            ERPCheckStatusValidationContainer checkStatusContainer, ValidationConfigContainer config,
            ValidationInputRow validationInputRow, out FactualCheck.DeliveryNoteData deliveryData)
        {
            var recognition4DeliveryDataByValidationInputRow =
                new Recognition4DeliveryDataByValidationInputRow();
            IMatchedValueContainer matchedValueContainer;
            deliveryData = recognition4DeliveryDataByValidationInputRow
                .GetDeliveryDataByValidationInputRow(validationInputRow, out matchedValueContainer, container, config.Profile);

            var rowDisplayText = matchedValueContainer?.GetText();
            // A matched text of N/A counts as missing; the row's own display text is then used, or
            // N/A again when no row was passed.
            if (string.IsNullOrWhiteSpace(rowDisplayText) || rowDisplayText == "N/A")
                rowDisplayText = validationInputRow?.RowDisplayText ?? "N/A";

            if (deliveryData == null)
            {
                checkStatusContainer.RowmatchStatus.Value = "NOK";
                checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.WrongByDatabase;

                // The translation key doubles as fallback text here and below; placeholder {0}
                // receives the row text.
                var message = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusNOK, TranslationKeys.RowMatchStatusNOK), rowDisplayText);

                checkStatusContainer.RowmatchStatus.Validity.Message = message;
                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";
                return false;
            }

            checkStatusContainer.RowmatchStatus.Value = "OK";
            checkStatusContainer.RowmatchStatus.Validity = ValidityContainer.SafeByDatabase;

            var result = string.Format(TranslationService.Translate(TranslationKeys.RowMatchStatusOK, TranslationKeys.RowMatchStatusOK), rowDisplayText);
            checkStatusContainer.RowmatchStatus.Validity.Message = result;
            checkStatus.Validity = ValidityContainer.SafeByDatabase;
            checkStatus.Value = "OK";
            return true;
        }

        /// <summary>
        /// Blank numbers skip the lookup. Otherwise the repository result is reduced with
        /// SingleOrDefaultSilent. A missing record, a record without ValueRow or one with a dummy
        /// ValueRow is NOK, and the rest is OK.
        /// </summary>
        private FactualCheck.DeliveryNoteData CheckNumberInReferenceSystemUnique(ValidationInputField<IValueRow> deliveryNoteNumberField, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer, IValidationRepository validationRepository, string deliveryNoteNumberValue, ValidationConfigContainer config)
        {
            var deliveryData = string.IsNullOrWhiteSpace(deliveryNoteNumberValue)
                ? null
                : validationRepository.GetByDeliveryNoteNumber(deliveryNoteNumberValue).SingleOrDefaultSilent();

            // A record found with a dummy ValueRow is marked NOK here, yet it is still returned
            // below when the profile setting allows it.
            if (deliveryData?.ValueRow == null || deliveryData.ValueRow.IsDummy)
            {
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "NOK";
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.WrongByDatabase;

                var message = string.Format(TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusNOK, TranslationKeys.NumberInReferenceSystemUniqueStatusNOK), deliveryNoteNumberField.DisplayName, deliveryNoteNumberValue);

                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = message;
                checkStatus.Validity = checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity;
                checkStatus.Value = "NOK";
            }
            else
            {
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Value = "OK";
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity = ValidityContainer.SafeByDatabase;

                var result= string.Format(TranslationService.Translate(TranslationKeys.NumberInReferenceSystemUniqueStatusOK, TranslationKeys.NumberInReferenceSystemUniqueStatusOK), deliveryNoteNumberField.DisplayName, deliveryNoteNumberValue);
                checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Message = result;
                checkStatus.Validity = checkStatusContainer.NumberInReferenceSystemUniqueStatus.Validity.Copy();
                checkStatus.Value = "OK";
            }

            //overgive deliveryData by config (Profile Setting)
            var markCheckStatusAsUnique = config.Profile.GetCustomSettingValue<bool>(
                ProfileCustomSettingConstants.UseDeliveryNoteForUniqueSelection, true);

            // With the setting off (it defaults to on) null is returned even after an OK lookup,
            // so the caller falls back to row matching; the sub-status written above remains.
            if (!markCheckStatusAsUnique)
                return null;
            return deliveryData;
        }

        /// <summary>
        /// Only checks presence: a null value or an empty key marks the field,
        /// NumberOnDocumentStatus and checkStatus NOK and returns false. The OK path leaves
        /// checkStatus alone and only writes the message onto the field's existing Validity.
        /// </summary>
        private bool CheckNumberOnDocument(ValidationInputField<IValueRow> deliveryNoteNumberField, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer)
        {
            if (deliveryNoteNumberField.Value == null || string.IsNullOrEmpty(deliveryNoteNumberField.Value.Key))
            {
                deliveryNoteNumberField.Validity = ValidityContainer.WrongByDatabase;

                var message = string.Format(TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusNOK, TranslationKeys.NumberOnDocumentStatusNOK), deliveryNoteNumberField.DisplayName);

                deliveryNoteNumberField.Validity.Message = message;
                checkStatusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.WrongByDefault;
                checkStatusContainer.NumberOnDocumentStatus.Validity.Message = message;
                checkStatusContainer.NumberOnDocumentStatus.Value = "NOK";
                checkStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatus.Value = "NOK";
                return false;
            }

            var result = string.Format(TranslationService.Translate(TranslationKeys.NumberOnDocumentStatusOK, TranslationKeys.NumberOnDocumentStatusOK), deliveryNoteNumberField.DisplayName);
            deliveryNoteNumberField.Validity.Message = result;
            checkStatusContainer.NumberOnDocumentStatus.Validity = ValidityContainer.SafeByDatabase;
            checkStatusContainer.NumberOnDocumentStatus.Validity.Message = result;
            checkStatusContainer.NumberOnDocumentStatus.Value = "OK";
            return true;
        }

        /// <summary>
        /// Tests the document's net total and amount of goods against the record using one
        /// tolerance derived from the database net total. Either passing, together with a matching
        /// currency, makes the amount OK.
        /// </summary>
        private void CheckAmount(ValidationInputContainer container, ValidationInputField<string> checkStatus, ValidationInputField<decimal?> netTotal, ValidationInputField<decimal?> amountOfGoodsNet, ERPCheckStatusValidationContainer checkStatusContainer, ValidationConfigContainer config, FactualCheck.DeliveryNoteData deliveryData, decimal netTotalFromDocument, decimal amountOfGoodsFromDocument, ValidationInputField<IValueRow> validationTarget)
        {
            var netTotalFromDatabase = GetNonZeroValue(deliveryData.TotalAmountNet);
            var differenceNetTotal = GetDifference(netTotalFromDocument, netTotalFromDatabase);

            // The record's net total is the second candidate for the database amount of goods.
            var amountOfGoodFromDatabase = GetNonZeroValue(deliveryData.AmountOfGoodsNet, deliveryData.TotalAmountNet);
            var differenceAmountOfGoods = GetDifference(amountOfGoodsFromDocument, amountOfGoodFromDatabase);

            // Example: a tolerance of 2 % and a database net total of 500 give 10 before the
            // configured rounding, so a difference whose absolute value is at most 10 passes.
            var maxAllowedDifference = GetAllowedTolerance(config, netTotalFromDatabase);

            // A document amount of 0, or a difference without a value, never passes, whatever the
            // tolerance.
            var netTotalCheckResult = differenceNetTotal.HasValue && netTotalFromDocument != 0 &&
                                      Math.Abs(differenceNetTotal.Value) <= maxAllowedDifference;
            var amountOfGoodsCheckResult = differenceAmountOfGoods.HasValue && amountOfGoodsFromDocument != 0 &&
                                           Math.Abs(differenceAmountOfGoods.Value) <= maxAllowedDifference;

            // Only an explicit false from the currency comparison fails; any other result counts
            // as equal.
            var currencyIsEqual = CurrencyCodeChecker.IsEqual(container.Currency.Value, deliveryData.CurrencyCode) != false;
            var amountCheckResult = (netTotalCheckResult || amountOfGoodsCheckResult) && currencyIsEqual;

            if (amountCheckResult)
            {
                validationTarget.Validity = ValidityContainer.SafeByDatabase;
                var result = TranslationService.Translate(TranslationKeys.FIELD_OK, TranslationKeys.FIELD_OK);

                // The OK message cites the net totals when they matched, otherwise the amounts of
                // goods.
                var amountValidityMessage = netTotalCheckResult ? 
                    string.Format(result, netTotal.DisplayName, netTotal.Value.ToStringByDefaultFormat() + " " + container.Currency.Value, netTotal.DisplayName, netTotalFromDatabase.ToStringByDefaultFormat() + " " + deliveryData.CurrencyCode)
                    : string.Format(result, amountOfGoodsNet.DisplayName, amountOfGoodsNet.Value.ToStringByDefaultFormat() + " " + container.Currency.Value, amountOfGoodsNet.DisplayName, amountOfGoodFromDatabase.ToStringByDefaultFormat() + " " + deliveryData.CurrencyCode);

                checkStatusContainer.AmountStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.AmountStatus.Validity.Message = amountValidityMessage;
                checkStatusContainer.AmountStatus.Value = "OK";
                checkStatus.Value = "AMOUNT_OK";
            }
            else
            {
                checkStatus.Value = "AMOUNT_NOK";
                validationTarget.Validity = ValidityContainer.UnsafeByDatabase;
                var netAmountFromDatabase = GetNonZeroValue(deliveryData.TotalAmountNet, deliveryData.AmountOfGoodsNet);
                var result = TranslationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
                // The NOK message always cites the net totals, even when only the amount of goods
                // was compared.
                var amountValidityMessage = string.Format(result, netTotal.DisplayName,
                            netTotal.Value.ToStringByDefaultFormat() + " " + container.Currency.Value, netTotal.DisplayName, netTotalFromDatabase.ToStringByDefaultFormat() + " " + deliveryData.CurrencyCode);

                checkStatus.Validity.Message = amountValidityMessage;
                checkStatus.Value = "AMOUNT_NOK";
                checkStatusContainer.AmountStatus.Value = "NOK";
                checkStatusContainer.AmountStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.AmountStatus.Validity.Message = amountValidityMessage;
            }

            // A matching net total ends the check and copies the amount message onto the reported
            // field. A match on amount of goods alone runs the packaging and delivery check. That
            // check may change checkStatus.Value, and checkStatus.Validity then follows its
            // outcome.
            if (netTotalCheckResult)
            {
                _log.InfoFormat(
                    "Keine Prüfung auf Bezugskosten mehr notwendig da Gesamtpreis passt!");
                validationTarget.Validity.Message = checkStatusContainer.AmountStatus.Validity.Message;
            }
            else if (checkStatus.Value == "AMOUNT_OK")
            {
                PackagingAndDeliveryNetCheckHelper.Check(container, config, deliveryData, checkStatus, checkStatusContainer);
                if (checkStatus.Value == "AMOUNT_OK")
                {
                    checkStatus.Validity = ValidityContainer.SafeByDatabase;
                }
                else
                {
                    validationTarget.Validity = checkStatusContainer.AmountStatus.Validity.Copy();
                    checkStatus.Validity = ValidityContainer.WrongByDatabase;
                }
            }
        }

        /// <summary>
        /// Compares sender numbers through SenderNoEqualityCheck, and both branches format the
        /// document and database senders into SenderStatus and checkStatus's message. A mismatch
        /// also marks the reported field unsafe but leaves checkStatus.Value unchanged.
        /// </summary>
        private void CheckSender(ValidationInputContainer container, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer, FactualCheck.DeliveryNoteData deliveryData, ValidationInputField<IValueRow> validationTarget)
        {
            var senderFieldName = container.SenderNumber.DisplayName;
            if (!SenderNoEqualityCheck.IsSenderEqual(container, deliveryData, out string senderDocument, out string senderDatabase))
            {
                validationTarget.Validity = ValidityContainer.UnsafeByDatabase;
                string result = TranslationService.Translate(TranslationKeys.SenderStatusNOK, TranslationKeys.SenderStatusNOK);
                string senderValidityMessage = string.Format(result, senderFieldName, senderDocument, senderDatabase);

                checkStatus.Validity.Message = senderValidityMessage;
                checkStatusContainer.SenderStatus.Value = "NOK";
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.WrongByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = senderValidityMessage;
            }
            else
            {
                checkStatusContainer.SenderStatus.Value = "OK";
                string result = TranslationService.Translate(TranslationKeys.SenderStatusOK, TranslationKeys.SenderStatusOK);
                string senderValidityMessage = string.Format(result, senderFieldName, senderDocument, senderDatabase);
                checkStatus.Validity.Message = senderValidityMessage;
                checkStatusContainer.SenderStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.SenderStatus.Validity.Message = senderValidityMessage;
            }
        }
        
        /// <summary>
        /// Reports whether the record is locked; only a value equal to true counts as locked. Both
        /// branches give LockedStatus a SafeByDatabase validity and differ only in value and
        /// message, and only the locked case writes onto the reported field.
        /// </summary>
        private void CheckLock(ERPCheckStatusValidationContainer checkStatusContainer, FactualCheck.DeliveryNoteData deliveryData, string fieldToCheckName, string validationValue, ValidationInputField<IValueRow> validationTarget)
        {
            if (deliveryData.IsLocked == true)
            {
                var result = TranslationService.Translate(TranslationKeys.LockedStatusNOK, TranslationKeys.LockedStatusNOK);

                var lockStatus = string.Format(result, fieldToCheckName, validationValue);

                validationTarget.Validity.Message = lockStatus;
                checkStatusContainer.LockedStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.LockedStatus.Validity.Message = lockStatus;
                checkStatusContainer.LockedStatus.Value = "NOK";
            }
            else
            {
                var result = TranslationService.Translate(TranslationKeys.LockedStatusOK, TranslationKeys.LockedStatusOK);
                var lockStatus = string.Format(result, fieldToCheckName, validationValue);
                checkStatusContainer.LockedStatus.Validity = ValidityContainer.SafeByDatabase;
                checkStatusContainer.LockedStatus.Validity.Message = lockStatus;
                checkStatusContainer.LockedStatus.Value = "OK";
            }
        }

        /// <summary>
        /// Multiplies the tolerance percentage divided by 100 with the database net total through
        /// CalculateProduct, using the configured rounding.
        /// </summary>
        private static decimal? GetAllowedTolerance(ValidationConfigContainer config, decimal? netAmountFromDatabase)
        {
            try
            {
                var multiplyValues = new List<decimal?>
                {
                    config.OrderCheckAmountToleranceInPercent / 100M,
                    netAmountFromDatabase
                };
                decimal? result = multiplyValues.CalculateProduct(config.RoundProduct, config.RoundProductDecimals).GetValueOrDefault();

                // A product of 0, for example from a 0 % tolerance or a database net total of 0,
                // becomes 0.01, so a difference up to 0.01 still passes; any exception above also
                // yields 0.01.
                if (result == 0M)
                    result = 0.01M;
                return result;
            }
            catch (Exception)
            {
                return 0.01M;
            }
        }

        /// <summary>
        /// Default row-match pattern for delivery records: semicolons separate the alternatives,
        /// and &amp; joins the field names inside each. Line breaks become spaces and the result
        /// goes through ReplaceDoubleSpaceWithSingleSpaceCharacters to shrink the indentation.
        /// </summary>
        public static string GET_ROWMATCH_DELIVERY_DEFAULT()
        {
            var rowmatchPattern = $@"OrderNo&DeliveryNoteNumber;
                      DeliveryNoteNumber&SupplierRefId;
                      DeliveryNoteNumber;
                      OrderNo;
                      OrderNo&SupplierRefId;
                      OrderNo&NetTotal
                    ";

            var cleanedPattern = rowmatchPattern.Replace(Environment.NewLine, " ");

            return cleanedPattern.ReplaceDoubleSpaceWithSingleSpaceCharacters();
        }

        /// <summary>
        /// Built the same way for delivery positions; each alternative combines an order or
        /// delivery note number with ArticleNo or ArticleNo2, and the string ends without a
        /// trailing separator.
        /// </summary>
        public static string GET_ROWMATCH_DELIVERYPOSITIONS_DEFAULT()
        {
            var rowmatchPattern = $@"OrderNo&OrderPositionNumber&ArticleNo;
                    DeliveryNoteNumber&SupplierRefId&ArticleNo;
                    DeliveryNoteNumber&SupplierRefId&ArticleNo2;
                    DeliveryNoteNumber&ArticleNo;
                    DeliveryNoteNumber&ArticleNo2;
                    OrderNo&ArticleNo;
                    OrderNo&ArticleNo2";

            var cleanedPattern = rowmatchPattern.Replace(Environment.NewLine, " ");

            return cleanedPattern.ReplaceDoubleSpaceWithSingleSpaceCharacters();
        }
    }
}
