using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.DeliveryNote
{
    /// <summary>
    /// Validation ID: 7090
    /// Rule ID: 4881, 4869, 4880
    /// </summary>
    public class ValidateGrossWeight : NonAmountValidationBase
    {
        #region Constructor

        public ValidateGrossWeight()
        {
            this.Name = "ValidateGrossWeight";
            this.IsMandatory = false;
        }

        #endregion

        /// <summary>
        /// Checks whether all preconditions of the validation are met.
        /// </summary>
        /// <returns>True if all preconditions are met, false otherwise</returns>
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // The table must exist and the stated gross total must be filled; otherwise no
            // comparison is made.
            return container.ContainsTable("Delivery note Line Items") && !container.GrossTotalWeight.ValueIsEmpty;
        }

        /// <summary>
        /// Checks whether the document should be manually validated independent from all other criteria.
        /// </summary>
        /// <returns>True if the document should be manually validated, false otherwise</returns>
        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            return false;
        }

        /// <summary>
        /// Method that is used to execute the actual validation.
        /// No exceptions are expected to be thrown from this method, hence it should never fail!
        /// <remarks>Clean up resource allocation etc. is mandatory.</remarks>
        /// </summary>
        /// <returns>True if successful; otherwise false.</returns>
        protected override bool Validate(ValidationInputContainer container)
        {
            ValidationInputTable lineItems = container.GetLineItemTable("Delivery note Line Items");

            bool successful = true;

            // An empty table cannot confirm the stated total, so that case is marked unsafe and
            // reported as failed.
            if (lineItems.Rows.Any())
            {
                List<ValidationInputField<decimal?>> grossWeightList =
                    lineItems.Rows.Select(x => x.GrossWeight).ToList();
                decimal? grossWeightSum = grossWeightList.Sum(x => x.Value);
                // The computed sum is stored next to the read value so both can be shown, whether
                // or not they match.
                container.GrossTotalWeight.CalculatedValue = grossWeightSum;

                // One verdict is applied to the stated total and to every line weight alike; a
                // mismatch marks all of them wrong, since the sum cannot tell which line is off.
                ValidityContainer validity = container.GrossTotalWeight.Value.IsSimilar(grossWeightSum, Config.SumTolerance)
                    ? ValidityContainer.SafeByCalculation
                    : ValidityContainer.WrongByCalculation;

                foreach (ValidationInputField<decimal?> weight in grossWeightList)
                {
                    weight.Validity = validity;
                }

                container.GrossTotalWeight.Validity = validity;
            }
            else
            {
                container.GrossTotalWeight.CalculatedValue = null;
                container.GrossTotalWeight.Validity = ValidityContainer.UnsafeByCalculation;
                successful = false;
            }

            return successful;
        }
    }
}
