/*
 * Validates delivery note numbers per line item. Rows of the invoice line item table are grouped
 * by their delivery note number, and each group is checked once with DeliveryNoteCheckHelper. Each
 * group gets fresh fields holding its number, an initial NUMBER_EMPTY status and its summed net
 * price after discount. The resulting validity, calculated value and status are copied back to
 * every row. PreValidationCheck rejects a missing or uninitialized repository and a missing or
 * empty table, which Validate itself does not guard against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;
using valreza.Validation.Core.Input;
using valreza.Validation.IRepositories;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    public class LineItemDeliveryNoteNumberValidation : ERPValidationBase
    {
        private const string LineItemsSection = "Invoice Line Items";


        public LineItemDeliveryNoteNumberValidation()
        {
            Name = "LineItemDeliveryNoteNumberValidation";
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if ((Config.ValidationRepository == null) || !Config.ValidationRepository.Initialized)
            {
                return false;
            }
            var lineItemTable = container.GetLineItemTable(LineItemsSection);
            if ((lineItemTable == null) || (lineItemTable.Rows.Count <= 0))
            {
                return false;
            }
            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var lineItemTable = container.GetLineItemTable(LineItemsSection);
            // Group Items by DeliveryNoteNumber
            Dictionary<string, List<ValidationInputRow>> deliveryNoteNumberGroups = new Dictionary<string, List<ValidationInputRow>>();

            foreach (var lineItem in lineItemTable.Rows)
            {
                // Rows without a number share the empty-string group, which the helper marks
                // NUMBER_EMPTY. Keys compare exactly, so '4711' and ' 4711' form separate groups.
                var deliveryNoteNumber = lineItem.DeliveryNoteNumber.Value ?? string.Empty;
                if (!deliveryNoteNumberGroups.ContainsKey(deliveryNoteNumber))
                {
                    deliveryNoteNumberGroups[deliveryNoteNumber] = new List<ValidationInputRow>();
                }
                deliveryNoteNumberGroups[deliveryNoteNumber].Add(lineItem);
            }

            DeliveryNoteCheckHelper helper = new DeliveryNoteCheckHelper();
            foreach (var group in deliveryNoteNumberGroups)
            {
                var deliveryNoteNumber = new ValidationInputField<string>("DeliveryNoteNumber", group.Key, false, lineItemTable.RecognitionSource);
                var deliveryCheckStatus = new ValidationInputField<string>("DeliveryNoteCheckStatus", "NUMBER_EMPTY", false, lineItemTable.RecognitionSource);
                // Sum skips null prices, so 40.00, null and 60.00 give 100.00. The same sum is
                // passed as both amounts.
                var totalPriceNet = new ValidationInputField<decimal?>("TotalPriceNet", group.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value), false, lineItemTable.RecognitionSource);
                var costOfGoodsNet = new ValidationInputField<decimal?>("CostOfGoodsNet", group.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value), false, lineItemTable.RecognitionSource);
                // The boolean result is not used; the outcome is read from the fields. If the
                // repository cannot check delivery notes, the status stays NUMBER_EMPTY.
                helper.CheckDeliveryNote(container, deliveryNoteNumber, deliveryCheckStatus, totalPriceNet, costOfGoodsNet, Config);

                foreach (var lineItem in group.Value)
                {
                    // Every row of a group receives the group's validity and status, so no row is
                    // judged on its own amount.
                    lineItem.DeliveryNoteNumber.Validity = deliveryNoteNumber.Validity;
                    lineItem.DeliveryNoteNumber.CalculatedValue = deliveryNoteNumber.CalculatedValue;
                    lineItem.DeliveryNoteCheckStatus = deliveryCheckStatus;
                }
            }

            return true;
        }
    }
}
