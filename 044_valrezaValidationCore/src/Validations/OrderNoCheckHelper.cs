/*
 * Checks an order number against the ERP repository and reports the outcome both as a boolean and
 * on the passed fields. The number is looked up as given and, if not found, again in normalized
 * form. A found order must match the document sender and then either the net or the gross invoice
 * amount within a tolerance. A match stores the ERP spelling of the number and marks the matched
 * amount field safe. It can still be locked when goods receipt is required but not booked, and
 * only otherwise does PackagingAndDeliveryNetCheckHelper.Check run.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;
using valreza.Validation.Core.Input;
using valreza.Validation.IRepositories;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    public class OrderNoCheckHelper : ERPCheckHelperBase
    {
        /// <summary>
        /// Returns true when the check is disabled or the order fully matched. It returns false for
        /// an empty or unknown number, a wrong sender, an amount mismatch or unbooked goods.
        /// </summary>
        public bool CheckOrderNo(ValidationInputContainer container, ValidationInputField<string> orderNo, ValidationInputField<string> checkStatus, ValidationInputField<decimal?> totalPriceNet, ValidationInputField<decimal?> totalPriceGross, ValidationConfigContainer config)
        {
            var fieldName = TranslationService.Translate(TranslationKeys.Bestellnummer, "Bestellnummer");
            var repository = config.ValidationRepository;
            if (!repository.CanCheckOrderNo)
            {
                return true;
            }

            // Only null or empty counts as empty here. A whitespace-only number is sent to the
            // repository and, if not found, normalizes to an empty string, so the retry is skipped
            // and the status becomes NUMBER_NOK.
            if (string.IsNullOrEmpty(orderNo.Value))
            {
                orderNo.Validity = ValidityContainer.WrongByDatabase;
                var message = string.Format(TranslationService.Translate(TranslationKeys.ERP_p0_leer, "{0} ist leer"), fieldName);
                orderNo.Validity.Message = message;
                checkStatus.Value = "NUMBER_EMPTY";
                return false;
            }

            // Execute the check and normalize the order number when no result was found
            var orderData = repository.GetByOrderNo(orderNo.Value);
            if (orderData == null)
            {
                var normalizedNumber = SimpleTextNormalizer.Normalize(orderNo.Value);
                // The retry runs only when normalizing changed the text and left something over.
                // For example, 'Nr:1234.' becomes '1234'.
                if (!orderNo.Value.Equals(normalizedNumber)
                    && !string.IsNullOrWhiteSpace(normalizedNumber))
                {
			        orderData = repository.GetByOrderNo(normalizedNumber);
                }
            }

            if (orderData == null)
            {
                orderNo.Validity = ValidityContainer.WrongByDatabase;
                var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_ERP_wrong, "{0} '{1}' wurde nicht im ERP gefunden");
                orderNo.Validity.Message = string.Format(message, fieldName, orderNo.Value);
                checkStatus.Value = "NUMBER_NOK";
                return false;
            }
            else
            {
                checkStatus.Value = "NUMBER_OK";
                // A sender mismatch returns before any amount is compared. Apart from its
                // validity, the number field stays unchanged.
                if (!IsSenderEqual(container, orderData))
                {
                    checkStatus.Value = "WRONG_SENDER";
                    orderNo.Validity = ValidityContainer.UnsafeByDatabase;
                    var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_Absender_p2_unsafe, "{0} '{1}' im ERP gefunden, konnte aber nicht mit der Absendernummer {2} abgeglichen werden");
                    orderNo.Validity.Message = string.Format(message, fieldName, orderData.OrderNumber, orderData.SenderNumber);
                    return false;
                }
                // The tolerance is based on TotalAmountNet and applies to both the net and the
                // gross comparison. The net comparison itself uses GetNonZeroValue over the goods
                // amount and the total amount.
                var allowedTolerance = GetAllowedTolerance(config, orderData);
                var netAmountFromDatabase = GetNonZeroValue(orderData.AmountOfGoodsNet, orderData.TotalAmountNet);
                var diff = (totalPriceNet.Value ?? 0) - netAmountFromDatabase;
                var diffAsPositiv = Math.Abs(diff);
                // A zero invoice net never passes. Example with a tolerance of 0.01 and an invoice
                // net of 250.00: an ERP net of 250.01 gives a diff of -0.01 and passes, while
                // 250.02 fails.
                var netCheckResult = (diffAsPositiv <= allowedTolerance) && (Math.Abs(totalPriceNet.Value ?? 0) > 0);

                // A null database gross amount never passes the gross check; the non-zero invoice
                // gross check still applies.
                decimal diffGross = Math.Abs(((totalPriceGross.Value ?? 0) - orderData.TotalAmountGross) ?? 0);
                var grossCheckResult = orderData.TotalAmountGross.HasValue && (diffGross <= allowedTolerance) && (Math.Abs(totalPriceGross.Value ?? 0) > 0);
                // Either amount is enough. When both pass, the net branch decides which field is
                // updated and which message is written.
                if (netCheckResult || grossCheckResult)
                {
                    // Store the normalized number
                    orderNo.Value = orderData.OrderNumber;
                    orderNo.CalculatedValue = orderData.OrderNumber;
                    if (netCheckResult)
                    {
                        // An amount field that is already safe from an exact database comparison
                        // keeps that validity; any other validity is raised to SafeByDatabase.
                        if (!(totalPriceNet.Validity.IsSafe()
                                && (totalPriceNet.Validity.Source == ValiditySource.DataBaseComparisonExact)))
                        {
                            totalPriceNet.Validity = ValidityContainer.SafeByDatabase;
                        }
                        orderNo.Validity = ValidityContainer.SafeByDatabase;
                        var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_Absender_p2_Net_p3_safe, "{0} '{1}' mit dem Nettobetrag '{2:0.00}' und Absendernummer '{3}' im ERP gefunden!");
                        orderNo.Validity.Message = string.Format(message, fieldName,
                            orderNo.Value,
                            totalPriceNet.Value,
                            container.SenderNo.Value);
                        checkStatus.Value = "AMOUNT_OK";
                    }
                    else if (grossCheckResult)
                    {
                        // The same rule as for the net amount, applied to the gross field.
                        if (!(totalPriceGross.Validity.IsSafe()
                                && (totalPriceGross.Validity.Source == ValiditySource.DataBaseComparisonExact)))
                        {
                            totalPriceGross.Validity = ValidityContainer.SafeByDatabase;
                        }
                        orderNo.Validity = ValidityContainer.SafeByDatabase;
                        var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_Absender_p2_Gross_p3_safe, "{0} '{1}' mit dem Bruttobetrag '{2:0.00}' und Absendernummer '{3}' im ERP gefunden!");
                        orderNo.Validity.Message = string.Format(message, fieldName,
                            orderNo.Value,
                            totalPriceGross.Value,
                            container.SenderNo.Value);
                        checkStatus.Value = "AMOUNT_OK";
                    }

                    // Runs after the safe result has been written and overrides it. A null
                    // GoodsBooked counts as booked, so only an explicit false locks the order, and
                    // the packaging check is then skipped.
                    if ((config.OrderNoCheckGoodsBooked)
                        && (!(orderData.GoodsBooked??true)))
                    {
                        orderNo.Validity = ValidityContainer.UnsafeByDatabase;
                        var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_kein_Wareneingang_unsafe, "{0} '{1}' gefunden aber Wareneingang ist noch nicht gebucht!");
                        orderNo.Validity.Message = string.Format(message, fieldName, orderNo.Value);
                        checkStatus.Value = "LOCKED_BY_REFERENCE";
                        return false;
                    }

                    // Reached only for an order that matched and is not locked.
                    PackagingAndDeliveryNetCheckHelper.Check(container, config, orderData, checkStatus);
                }
                else
                {
                    if (diff > 0)
                    {
                        checkStatus.Value = "AMOUNT_TO_HIGH";
                    }
                    else
                    {
                        checkStatus.Value = "AMOUNT_TO_LOW";
                    }
                    checkStatus.Value = "AMOUNT_NOK";
                    orderNo.Validity = ValidityContainer.UnsafeByDatabase;
                    // The message shows the ERP net and gross totals, not the invoice amounts that
                    // failed to match.
                    var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_Net_p2_Gross_p3_unsafe, "{0} '{1}' im ERP gefunden, konnte aber nicht mit dem Netto:{2:0.00} oder Brutto:{3:0.00} abgeglichen werden");
                    orderNo.Validity.Message = string.Format(message, fieldName,
                        orderData.OrderNumber,
                        orderData.TotalAmountNet,
                        orderData.TotalAmountGross);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Same tolerance rule as the delivery note check, but always based on the order's
        /// TotalAmountNet. The configured percentage divided by 100 and that amount go to
        /// CalculateProduct with the rounding settings. A null or zero result, or any exception,
        /// yields 0.01.
        /// </summary>
        private static decimal? GetAllowedTolerance(ValidationConfigContainer config, OrderData orderData)
        {
            try
            {
                var listOfProductElements = new List<decimal?>()
                {
                    config.OrderCheckAmountToleranceInPercent / 100M,
                    orderData.TotalAmountNet
                };

                var tolerance = listOfProductElements.CalculateProduct(config.RoundProduct, config.RoundProductDecimals);
                tolerance = tolerance ?? 0;
                if (tolerance == 0)
                {
                    tolerance = 0.01M;
                }
                return tolerance;
            }
            catch (Exception)
            {
                return 0.01M;
            }
        }
    }
}
