/*
 * Checks a delivery note number against the ERP repository and writes the outcome onto the passed
 * fields rather than into the return value. The number is looked up as given and, if nothing is
 * found, once more in normalized form. A found note is matched against the document sender and
 * then against the net amount within a tolerance, and a configured complaint check can downgrade a
 * match. PackagingAndDeliveryNetCheckHelper.Check then runs for every found note.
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
    public class DeliveryNoteCheckHelper : ERPCheckHelperBase
    {
        /// <summary>
        /// Returns false only for an empty number. A disabled check, an unknown number and a sender
        /// or amount mismatch all return true, so callers must read checkStatus and the number
        /// field's Validity to learn the result.
        /// </summary>
        public bool CheckDeliveryNote(ValidationInputContainer container, ValidationInputField<string> deliveryNoteNumber, ValidationInputField<string> checkStatus, ValidationInputField<decimal?> netTotal, ValidationInputField<decimal?> amountOfGoodsNet, ValidationConfigContainer config)
        {
            var fieldName = TranslationService.Translate(TranslationKeys.Lieferscheinnummer, "Lieferscheinnummer");
            var repository = config.ValidationRepository;
            // When the repository cannot check delivery note numbers, no field is touched and the
            // check counts as passed.
            if (!repository.CanCheckDeliveryNoteNumber)
            {
                return true;
            }

            // Whitespace-only numbers count as empty, which also keeps null away from the
            // normalizer below.
            if (string.IsNullOrWhiteSpace(deliveryNoteNumber.Value))
            {
                checkStatus.Value = "NUMBER_EMPTY";
                deliveryNoteNumber.Validity = ValidityContainer.WrongByDatabase;
                var message = string.Format(TranslationService.Translate(TranslationKeys.ERP_p0_leer, "{0} ist leer"), fieldName);
                deliveryNoteNumber.Validity.Message = message;
                return false;
            }

            // Execute the check and normalize the delivery note number when no result was found
            var deliveryNoteData = repository.GetByDeliveryNoteNumber(deliveryNoteNumber.Value);
            if (deliveryNoteData == null)
            {
                var normalizedNumber = SimpleTextNormalizer.Normalize(deliveryNoteNumber.Value);
                // The retry runs only when normalizing changed the text and left something over.
                // For example, 'Nr. 4711/' becomes '4711' and is looked up again, while '4711'
                // would only repeat the failed query.
                if (!deliveryNoteNumber.Value.Equals(normalizedNumber)
                    && !string.IsNullOrWhiteSpace(normalizedNumber))
                {
                    deliveryNoteData = repository.GetByDeliveryNoteNumber(normalizedNumber);
                }
            }
            
            if (deliveryNoteData == null)
            {
                deliveryNoteNumber.Validity = ValidityContainer.WrongByDatabase;
                var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_ERP_wrong, "{0} '{1}' wurde nicht im ERP gefunden");
                deliveryNoteNumber.Validity.Message = string.Format(message, fieldName, deliveryNoteNumber.Value);
                checkStatus.Value = "NUMBER_NOK";
            }
            else
            {
                checkStatus.Value = "NUMBER_OK";
                // A sender mismatch skips the amount check and leaves the entered number
                // unchanged, but the packaging check at the end still runs.
                if (!IsSenderEqual(container, deliveryNoteData))
                {
                    deliveryNoteNumber.Validity = ValidityContainer.UnsafeByDatabase;
                    var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_Absender_p2_unsafe, "{0} '{1}' im ERP gefunden, konnte aber nicht mit der Absendernummer {2} abgeglichen werden");
                    deliveryNoteNumber.Validity.Message = string.Format(message, fieldName, deliveryNoteData.DeliveryNoteNumber, deliveryNoteData.SenderNumber);
                    checkStatus.Value = "WRONG_SENDER";
                }
                else
                {
                    // With a matching sender, the field takes the ERP spelling of the number, for
                    // example after a normalized lookup, even if the amount check below then
                    // fails.
                    deliveryNoteNumber.Value = deliveryNoteData.DeliveryNoteNumber;
                    deliveryNoteNumber.CalculatedValue = deliveryNoteData.DeliveryNoteNumber;

                    // Both the database side and the invoice side are reduced with GetNonZeroValue
                    // over the goods amount and the total amount. The tolerance is derived from
                    // the database side only.
                    var netAmountFromDatabase = GetNonZeroValue(deliveryNoteData.AmountOfGoodsNet, deliveryNoteData.TotalAmountNet);
                    var allowedTolerance = GetAllowedTolerance(config, netAmountFromDatabase);
                    var netAmountFromContainer = GetNonZeroValue(amountOfGoodsNet.Value, netTotal.Value);
                    var diff = netAmountFromContainer - netAmountFromDatabase;
                    var diffAsPositiv = Math.Abs(diff);
                    // A zero invoice amount never matches, even when the ERP amount is zero too.
                    // Example with a tolerance of 0.01: 100.00 against 100.01 passes, and 100.00
                    // against 100.02 fails.
                    if ((netAmountFromContainer != 0) && (diffAsPositiv <= allowedTolerance))
                    {
                        // A complaint downgrades a matching note only when complaint checking is
                        // configured. A null HasComplaint counts as no complaint.
                        if (config.DeliveryNoteCheckComplaint
                            && (deliveryNoteData.HasComplaint??false))
                        {
                            deliveryNoteNumber.Validity = ValidityContainer.UnsafeByDatabase;
                            var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_unsafe, "{0} '{1}' gefunden, aber es ist eine Reklamation vorhanden!");
                            deliveryNoteNumber.Validity.Message = string.Format(message, fieldName, deliveryNoteData.DeliveryNoteNumber);
                            checkStatus.Value = "LOCKED_BY_REFERENCE";
                        }
                        else
                        {
                            deliveryNoteNumber.Validity = ValidityContainer.SafeByDatabase;
                            var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_Absender_p2_safe, "{0} '{1}' für die Absendernummer '{2}' im ERP gefunden");
                            deliveryNoteNumber.Validity.Message = string.Format(message, fieldName, deliveryNoteData.DeliveryNoteNumber, container.SenderNo.Value);
                            checkStatus.Value = "AMOUNT_OK";
                        }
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
                        deliveryNoteNumber.Validity = ValidityContainer.UnsafeByDatabase;

                        var message = TranslationService.Translate(TranslationKeys.ERP_p0_p1_Betrag_p2_unsafe, "{0} '{1}' im ERP gefunden, konnte aber nicht mit Betrag {2} abgeglichen werden");
                        deliveryNoteNumber.Validity.Message = string.Format(message, fieldName, deliveryNoteData.DeliveryNoteNumber, deliveryNoteData.TotalAmountNet);
                        checkStatus.Value = "AMOUNT_NOK";
                    }
                }

                // Runs for every found note, whether or not sender and amount matched, and
                // receives the status set above.
                PackagingAndDeliveryNetCheckHelper.Check(container, config, deliveryNoteData, checkStatus);
            }

            return true;
        }

        /// <summary>
        /// Hands the configured percentage divided by 100 and the database net amount to
        /// CalculateProduct, using the configured rounding. A null or zero result, or any
        /// exception, falls back to 0.01.
        /// </summary>
        private static decimal? GetAllowedTolerance(ValidationConfigContainer config, decimal? netAmountFromDatabase)
        {
            try
            {
                var listOfProductElements = new List<decimal?>()
                {
                    config.OrderCheckAmountToleranceInPercent / 100M,
                    netAmountFromDatabase
                };

                var tolerance = listOfProductElements.CalculateProduct(config.RoundProduct, config.RoundProductDecimals);
                // Mapping null to 0 lets the fallback below treat a missing result the same as a
                // zero one.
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
