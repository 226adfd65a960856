/*
 * Compares three document amounts with the order data from the ERP when config enables the check:
 * packaging net, delivery net, and their combined net. Each amount present on the document is
 * compared, ignoring sign, within a tolerance. That tolerance is the fixed SumTolerance, or a
 * percentage of the order value when one is configured. A matching field is marked safe by
 * database unless it is already safe. A mismatch gets a translated message, sets the status fields
 * to "NOK" and "AMOUNT_NOK" with a wrong-by-database validity, and makes the method return false.
 * The three blocks share the status fields, so a later mismatch overwrites an earlier one's
 * message.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Domain.Validation;
using valreza.Translation;
using Ninject;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations
{
    public static class PackagingAndDeliveryNetCheckHelper
    {
        /// <summary>
        /// checkStatus and checkStatusContainer are written only on a mismatch and never set back
        /// to a positive state, so values they held before the call remain when every compared
        /// field matches.
        /// </summary>
        public static bool Check(ValidationInputContainer container, ValidationConfigContainer config, 
            Learning.Domain.Validation.FactualCheck.IOrderDeliveryData orderData, ValidationInputField<string> checkStatus, ERPCheckStatusValidationContainer checkStatusContainer)
        {
            // Starts true and is only ever set to false, so one mismatching field out of three is
            // enough to return false.
            bool allFine = true;
            // With the option off nothing is read or changed and the method returns true.
            if (config.CheckPackagingAndDeliveryNetVsDataFromERP)
            {
                var translationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<Translation.Service.ITranslationService>();
                // deviation is shared by all three blocks: without a percentage option every block
                // uses SumTolerance, and with one each block recomputes it from its own order
                // value.
                decimal deviation = config.SumTolerance;

                // A field with neither a read nor a calculated value is not compared; only its
                // message is cleared.
                if (container.PackagingNet.ValueOrCalculatedValue.HasValue)
                {
                    // A missing order value becomes 0, so the document value is then compared
                    // against zero.
                    var valueFromOrder = orderData.PackagingNet.GetValueOrDefault();
                    if (config.OrderCheckAmountToleranceInPercent.HasValue)
                    {
                        // Example: order value 200 with a 5 percent option gives a tolerance of
                        // 200 * 0.05 = 10. An order value of 0 always gives a tolerance of 0.
                        deviation = valueFromOrder * (config.OrderCheckAmountToleranceInPercent.Value / 100.0m);
                    }

                    if (container.PackagingNet.ValueOrCalculatedValue.IsSimilarWithoutSign(valueFromOrder, deviation))
                    {
                        // An already safe validity is left as it is, so its source is not replaced
                        // by the database one.
                        if (!container.PackagingNet.Validity.IsSafe())
                        {
                            container.PackagingNet.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                        }
                    }
                    else
                    {
                        // The key doubles as the fallback text. The format receives four
                        // arguments: field name, document value plus document currency, field name
                        // again, and order value plus order currency code.
                        var translation = translationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
                        var txt = string.Format(translation,
                            container.PackagingNet.DisplayName, container.PackagingNet.ValueOrCalculatedValue + " " + container.Currency.Value,
                            container.PackagingNet.DisplayName, valueFromOrder + " " + orderData.CurrencyCode);
                        // Only the message of the existing validity object is changed here; its
                        // state is left as it was.
                        container.PackagingNet.Validity.Message = txt;
                        checkStatusContainer.AmountStatus.Value = "NOK";
                        checkStatus.Value = "AMOUNT_NOK";
                        allFine = false;
                        checkStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
                        checkStatus.Validity.Message = container.PackagingNet.Validity.Message;
                        // AmountStatus receives a copy rather than the same object, and the
                        // message is then set on that copy.
                        checkStatusContainer.AmountStatus.Validity = checkStatus.Validity.Copy();
                        checkStatusContainer.AmountStatus.Validity.Message = checkStatus.Validity.Message;
                    }
                }
                else
                {
                    container.PackagingNet.Validity.Message = "";
                }

                // Same comparison as for packaging net, applied to the delivery net amount and its
                // order value.
                if (container.DeliveryNet.ValueOrCalculatedValue.HasValue)
                {
                    var valueFromOrder = orderData.DeliveryNet.GetValueOrDefault();
                    if (config.OrderCheckAmountToleranceInPercent.HasValue)
                    {
                        deviation = valueFromOrder * (config.OrderCheckAmountToleranceInPercent.Value / 100.0m);
                    }

                    if (container.DeliveryNet.ValueOrCalculatedValue.IsSimilarWithoutSign(valueFromOrder, deviation))
                    {
                        if (!container.DeliveryNet.Validity.IsSafe())
                        {
                            container.DeliveryNet.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                        }
                    }
                    else
                    {
                        var translation = translationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
                        var txt = string.Format(translation,
                            container.DeliveryNet.DisplayName, container.DeliveryNet.ValueOrCalculatedValue + " " + container.Currency.Value,
                            container.DeliveryNet.DisplayName, valueFromOrder + " " + orderData.CurrencyCode);
                        container.DeliveryNet.Validity.Message = txt;
                        checkStatusContainer.AmountStatus.Value = "NOK";
                        allFine = false;
                        checkStatus.Value = "AMOUNT_NOK";
                        checkStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
                        checkStatus.Validity.Message = container.DeliveryNet.Validity.Message;
                        checkStatusContainer.AmountStatus.Validity = checkStatus.Validity.Copy();
                        checkStatusContainer.AmountStatus.Validity.Message = checkStatus.Validity.Message;
                    }
                }
                else
                {
                    container.DeliveryNet.Validity.Message = "";
                }

                // Same comparison again for the combined packaging and delivery net amount.
                if (container.PackagingAndDeliveryNet.ValueOrCalculatedValue.HasValue)
                {
                    var valueFromOrder = orderData.PackagingAndDeliveryNet.GetValueOrDefault();
                    if (config.OrderCheckAmountToleranceInPercent.HasValue)
                    {
                        deviation = valueFromOrder * (config.OrderCheckAmountToleranceInPercent.Value / 100.0m);
                    }

                    if (container.PackagingAndDeliveryNet.ValueOrCalculatedValue.IsSimilarWithoutSign(valueFromOrder, deviation))
                    {
                        if (!container.PackagingAndDeliveryNet.Validity.IsSafe())
                        {
                            container.PackagingAndDeliveryNet.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                        }
                    }
                    else
                    {
                        var translation = translationService.Translate(TranslationKeys.FIELD_NOK, TranslationKeys.FIELD_NOK);
                        var txt = string.Format(translation,
                            container.PackagingAndDeliveryNet.DisplayName, container.PackagingAndDeliveryNet.ValueOrCalculatedValue + " " + container.Currency.Value,
                            container.PackagingAndDeliveryNet.DisplayName, valueFromOrder + " " + orderData.CurrencyCode);
                        container.PackagingAndDeliveryNet.Validity.Message = txt;
                        checkStatusContainer.AmountStatus.Value = "NOK";
                        checkStatus.Value = "AMOUNT_NOK";
                        allFine = false;
                        checkStatus.Validity = CaptureThis.Common.Recognition.ValidityContainer.WrongByDatabase;
                        checkStatus.Validity.Message = container.PackagingAndDeliveryNet.Validity.Message;
                        checkStatusContainer.AmountStatus.Validity = checkStatus.Validity.Copy();
                        checkStatusContainer.AmountStatus.Validity.Message = checkStatus.Validity.Message;
                    }
                }
                else
                {
                    container.PackagingAndDeliveryNet.Validity.Message = "";
                }
            }
            // True when the check is off, when no field was compared, or when all compared fields
            // matched.
            return allFine;
        }
    }
}
