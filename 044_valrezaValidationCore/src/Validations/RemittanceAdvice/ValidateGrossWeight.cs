/*
 * Checks a delivery note's stated gross total weight against the sum of its line items' gross
 * weights. Both the total field and every line weight field are marked SafeByCalculation or
 * WrongByCalculation, depending on whether the two values are similar within Config.SumTolerance.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.RemittanceAdvice
{
    public class ValidateGrossWeight : NonAmountValidationBase
    {
        public ValidateGrossWeight()
        {
            Name = "ValidateGrossWeight";
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Both the named table and a stated gross total are needed, since without a total
            // there is nothing to compare the sum against.
            return container.ContainsTable("Delivery note Line Items") && !container.GrossTotalWeight.ValueIsEmpty;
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
                List<ValidationInputField<decimal?>> totalValues = lineItems.Rows.Select(x => x.GrossWeight).ToList();
                // LINQ's nullable Sum skips nulls, so line weights of 2.5, null and 1.5 give 4.0,
                // and all-null weights give 0 rather than null.
                decimal? sumTotalValues = totalValues.Sum(x => x.Value);
                container.GrossTotalWeight.CalculatedValue = sumTotalValues;

                // Compare sum of line items with sum of total gross weight
                var validity = container.GrossTotalWeight.Value.IsSimilar(sumTotalValues, Config.SumTolerance)
                                   ? ValidityContainer.SafeByCalculation
                                   : ValidityContainer.WrongByCalculation;
                // Every line weight gets the same verdict as the total, because the comparison
                // cannot tell which row is off.
                foreach (var total in totalValues)
                {
                    total.Validity = validity;
                }
                container.GrossTotalWeight.Validity = validity;
            }
            else
            {
                // With no rows there is no sum to check, so the method reports failure and sets no
                // validity.
                isValid = false;
            }

            return isValid;
        }
    }
}
