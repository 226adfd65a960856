/*
 * Handles the Net2/Vat2 case with an extra Net3 amount and no UsedPartTax, and derives NetTotal =
 * Net2 + Net3. PreValidationCheck requires Net2, Vat2, Gross and Net3 to be filled, UsedPartTax to
 * be empty and NetTotal to be empty. Validate then checks the sum, and after it the tax factor
 * with Net3 added. Only when both match does it mark the four inputs SafeByCalculation and fill
 * NetTotal.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Calculate net total = Net2 + Net0 from Gross when VAT is written and Net0 expenditures
    /// </summary>
    public class NoTotalNetTax7Expenditures : ValidationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoTotalNetTax7Expenditures()
        {
            Name = "NoTotalNetTax7Expenditures";
            IsMandatory = true;
        }

        /// <summary>
        /// All fields must be free
        /// </summary>
        [PreConditionDescription("![NetTotal] [Gross] [Net2] [Vat2] ![UsedPartTax] [Net0]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // safety perhaps incorrect because of tolerance missing
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || !container.NetTotal.IsEmpty)
                return false;

            // this value must be NULL!!
            if (!container.UsedPartTax.IsEmpty)
                return false;

            // Reached only with Net3 filled, which keeps this rule from overlapping
            // NoTotalNetTax7, whose precondition demands Net3 to be empty.
            return true;
        }

        /// <summary>
        /// Check if NEt2 + Vat2 + Net0 = Gross and Net2 * 1.07 + Net0 = Gross. 
        /// If yes, calculate Net Total = Net2 + Net0
        /// </summary>
        [ValidationDescription("[Net2] + [Vat2] + [Net0] = [Gross] [AND] [Net2] * [BaseTaxRate2] + [Net0] = [Gross] [THEN] [Net2] + [Net0] = [NetTotal]", false)]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [Net0] [Gross] [Net2] [BaseTaxRate2] [Net0] [Net2] [Net0] [NetTotal]", false)]
        [CellExampleDescription("[SAFE] 100 +7 +5 =112= 100 *1.07 +5 100 +5 =105; [WRONG] 100 +10 +5 =115= 100 *1.07 +5 100 +5 =0", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Net3 is one of the parts, so in the example 100 + 7 + 5 = 112 must match Gross
            // within Config.SumTolerance.
            var od = container.Gross.Value.IsSum(new List<decimal?> { container.Vat2.Value, container.Net2.Value, container.Net3.Value }, Config.SumTolerance);
            if (od)
            {
                // This overload takes a single added amount, Net3, so the check is Net2 * factor +
                // Net3: 100 * 1.07 + 5 = 112. A Vat2 of 10 with Gross 115 fails here unless
                // ProductTolerance covers the gap.
                if (container.Gross.Value.HasVatRatio(container.Net2.Value, Config.BaseTaxRate2AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    // Net3 is marked as well, because it took part in both checks.
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    if (!container.NetTotal.IsUserInput)
                    {
                        // Gives 100 + 5 = 105 in the example. Value and CalculatedValue get the
                        // same sum.
                        container.NetTotal.Value = container.Net2.Value + container.Net3.Value;
                        container.NetTotal.CalculatedValue = container.Net2.Value + container.Net3.Value;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Setting the mandatory fields to failed
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            // Net3 is flagged too, since the precondition requires it.
            output.Net3.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
        }
    }
}
