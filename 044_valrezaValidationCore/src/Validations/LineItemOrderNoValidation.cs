/*
 * Validates order numbers per line item. Rows of the invoice line item table are grouped by order
 * number, and each group is checked once with OrderNoCheckHelper against its summed net and gross
 * prices after discount. The group's validity, calculated value and check status are then copied
 * to each row of that group. PreValidationCheck rejects a missing or uninitialized repository and
 * a missing or empty table, both of which Validate relies on.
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
    public class LineItemOrderNoValidation : ERPValidationBase
    {
        private const string LineItemsSection = "Invoice Line Items";


        public LineItemOrderNoValidation()
        {
            Name = "LineItemOrderNoValidation";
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
            // Group Items by OrderNo
            Dictionary<string, List<ValidationInputRow>> orderNoGroups = new Dictionary<string, List<ValidationInputRow>>();

            foreach (var lineItem in lineItemTable.Rows)
            {
                // Rows with a null order number fall into the empty-string group, which
                // OrderNoCheckHelper marks NUMBER_EMPTY and fails.
                var orderNo = lineItem.OrderNo.Value ?? string.Empty;
                if (!orderNoGroups.ContainsKey(orderNo))
                {
                    orderNoGroups[orderNo] = new List<ValidationInputRow>();
                }
                orderNoGroups[orderNo].Add(lineItem);
            }

            OrderNoCheckHelper helper = new OrderNoCheckHelper();
            foreach (var group in orderNoGroups)
            {
                var orderNo = new ValidationInputField<string>("OrderNo", group.Key, false, lineItemTable.RecognitionSource);
                var orderCheckStatus = new ValidationInputField<string>("OrderCheckStatus", "NUMBER_EMPTY", false, lineItemTable.RecognitionSource);
                // Sum skips null prices. A group whose prices are all null is therefore checked
                // against 0, which the helper never accepts as a match.
                var totalPriceNet = new ValidationInputField<decimal?>("TotalPriceNet", group.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value), false, lineItemTable.RecognitionSource);
                var totalPriceGross = new ValidationInputField<decimal?>("TotalPriceGross", group.Value.Sum(x => x.TotalPriceGrossAfterDiscount.Value), false, lineItemTable.RecognitionSource);
                // The boolean result is ignored. A repository that cannot check order numbers
                // leaves the status at NUMBER_EMPTY.
                helper.CheckOrderNo(container, orderNo, orderCheckStatus, totalPriceNet, totalPriceGross, Config);

                foreach (var lineItem in group.Value)
                {
                    // Only the validity and the calculated value reach the rows. Each row's
                    // OrderNo keeps its recognized text, even when the helper replaced the group
                    // field's value with the ERP spelling.
                    lineItem.OrderNo.Validity = orderNo.Validity;
                    lineItem.OrderNo.CalculatedValue = orderNo.CalculatedValue;
                    lineItem.OrderCheckStatus = orderCheckStatus;
                }
            }

            return true;
        }
    }
}
