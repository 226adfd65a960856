/*
 * Handles the Net2/Vat2 case with a UsedPartTax amount and no Net3, and sets an empty NetTotal to
 * Net2 alone. PreValidationCheck requires Net2, Vat2, UsedPartTax and Gross to be filled, and Net3
 * and NetTotal to be empty. Validate checks the three-part sum, then the tax factor with
 * UsedPartTax added. Only when both hold does it mark the inputs SafeByCalculation and write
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
    /// Calculate Net Total from Gross when VAT and Tax for Used Parts is written
    /// </summary>
    public class NoTotalNetTax7TaxUsedParts : ValidationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoTotalNetTax7TaxUsedParts()
        {
            Name = "NoTotalNetTax7TaxUsedParts";
            IsMandatory = true;
        }

        /// <summary>
        /// All fields must be free
        /// </summary>
        [PreConditionDescription("![NetTotal] [Gross] [Net2] [Vat2] [UsedPartTax] ![Net0]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // safety perhaps incorrect because of tolerance missing
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || !container.NetTotal.IsEmpty)
                return false;

            // this value must be NULL!!
            if (!container.Net3.IsEmpty)
                return false;

            // UsedPartTax being filled separates this rule from NoTotalNetTax7, and Net3 being
            // empty separates it from NoTotalNetTax7TaxUsedPartsExpenditures.
            return true;
        }

        /// <summary>
        /// Check if Net2 + Vat2 + UsedPartTax = Gross and Net2 * 1.07 + UsedPartTax = Gross. 
        /// If yes, calculate Net Total = Net2
        /// </summary>
        [ValidationDescription("[Net2] + [Vat2] + [UsedPartTax] = [Gross] [AND] [Net2] * [BaseTaxRate2] + [UsedPartTax] = [Gross] [THEN] [Net2] = [NetTotal]", false)]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [UsedPartTax] [Gross] [Net2] [BaseTaxRate2] [UsedPartTax] [Net2] [NetTotal]", false)]
        [CellExampleDescription("[SAFE] 100 +7 +5 =112= 100 *1.07 +5 100 =105; [WRONG] 100 +10 +5 =115= 100 *1.07 +5 100 =0", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: 100 + 7 + 5 = 112 must match Gross within Config.SumTolerance.
            var od = container.Gross.Value.IsSum(new List<decimal?> { container.Vat2.Value, container.Net2.Value, container.UsedPartTax.Value }, Config.SumTolerance);
            if (od)
            {
                // UsedPartTax goes in as the single added amount, so Gross must fit 100 * 1.07 + 5
                // = 112. A Vat2 of 10 with Gross 115 still passes the sum gate but fails here
                // unless ProductTolerance covers the gap.
                if (container.Gross.Value.HasVatRatio(container.Net2.Value, Config.BaseTaxRate2AsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    // UsedPartTax is marked because it took part in both checks, even though it is
                    // left out of NetTotal.
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

                    if (!container.NetTotal.IsUserInput)
                    {
                        // NetTotal is Net2 only: 100 in the example, not 105, because UsedPartTax
                        // is not counted as net.
                        container.NetTotal.Value = container.Net2.Value;
                        container.NetTotal.CalculatedValue = container.Net2.Value;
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
            // UsedPartTax is flagged because the precondition requires it.
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
        }
    }
}
