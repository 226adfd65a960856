/*
 * Checks a delivery note's stated net total weight against the sum of its line items' net weights,
 * using the same steps as the gross weight check. The comparison sets one shared validity on the
 * total and on each line's NetWeight field. It also stores the computed sum as the total's
 * CalculatedValue.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
    public class ValidateNetWeight : NonAmountValidationBase
    {
        public ValidateNetWeight()
        {
            Name = "ValidateNetWeight";
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Fails when the line-item table is absent or the net total was left empty.
            return container.ContainsTable("Delivery note Line Items") && !container.NetTotalWeight.ValueIsEmpty;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            ValidationInputTable lineItems = container.GetLineItemTable("Delivery note Line Items");
            bool isValid = true;

            if (lineItems.Rows.Any())
            {
                List<ValidationInputField<decimal?>> totalValues = lineItems.Rows.Select(x => x.NetWeight).ToList();
                // Null net weights are skipped; for example, 10, null and 5 sum to 15.
                decimal? sumTotalValues = totalValues.Sum(x => x.Value);
                container.NetTotalWeight.CalculatedValue = sumTotalValues;

                // Compare sum of line items with sum of total net weight
                var validity = container.NetTotalWeight.Value.IsSimilar(sumTotalValues, Config.SumTolerance)
                                   ? ValidityContainer.SafeByCalculation
                                   : ValidityContainer.WrongByCalculation;
                // All line fields share the verdict of the total comparison.
                foreach(var total in totalValues)
                {
                    total.Validity = validity;
                }
                container.NetTotalWeight.Validity = validity;
            }
            else
            {
                // An empty table makes the check fail without touching any validity.
                isValid = false;
            }

            return isValid;
        }
    }
}
