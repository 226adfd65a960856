/*
 * Handles the Net2/Vat2 case where both UsedPartTax and Net3 are present, and derives NetTotal =
 * Net2 + Net3. PreValidationCheck requires all five input fields to be filled and NetTotal to be
 * empty. Validate runs a four-part sum check, then a tax-factor check with Net3 and UsedPartTax as
 * added amounts. Only when both pass does it mark the five inputs SafeByCalculation and fill
 * NetTotal unless the user entered it. Unlike NoTotalNetTax19TaxUsedPartsExpenditures, it tries
 * only one factor.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Calculate Net Total = Line1 Net7 + UsedPartsTax + Net3 from Gross when VAT and Tax for Used Parts is written
    /// </summary>
    public class NoTotalNetTax7TaxUsedPartsExpenditures : ValidationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoTotalNetTax7TaxUsedPartsExpenditures()
        {
            Name = "NoTotalNetTax7TaxUsedPartsExpenditures";
            IsMandatory = true;
        }

        /// <summary>
        /// All fields must be free
        /// </summary>
        [PreConditionDescription("![NetTotal] [Gross] [Net2] [Vat2] [UsedPartTax] ![Net0]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // safety perhaps incorrect because of tolerance missing
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || !container.NetTotal.IsEmpty)
                return false;

            // The code requires Net3 to be filled, so on any container either this rule or
            // NoTotalNetTax7TaxUsedParts can pass its precondition, never both.
            return true;
        }

        /// <summary>
        /// Check if Net2 + Vat2 + Net0 + UsedPartTax = Gross and Net2 * 1.07 + Net0 + UsedPartTax = Gross. 
        /// If yes, calculate Net Total = Net2 + Net0
        /// </summary>
        [ValidationDescription("[Net2] + [Vat2] + [Net0] + [UsedPartTax] = [Gross] [AND] [Net2] * [BaseTaxRate2] + [Net0] + [UsedPartTax] = [Gross] [THEN] [Net2] + [Net0] = [NetTotal]", false)]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [Net0] [UsedPartTax] [Gross] [Net2] [BaseTaxRate2] [Net0] [UsedPartTax] [Net2] [Net0] [NetTotal]", false)]
        [CellExampleDescription("[SAFE] 100 +7 +5 +10 =122= 100 *1.07 +5 +10 100 +5 =105; [WRONG] 100 +10 +5 +10 =115= 100 *1.07 +5 +10 100 +5 =0", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: 100 + 7 + 5 + 10 = 122 must match Gross within Config.SumTolerance.
            var od = container.Gross.Value.IsSum(new List<decimal?> { container.Vat2.Value, container.Net2.Value, container.UsedPartTax.Value, container.Net3.Value }, Config.SumTolerance);
            if (od)
            {
                // The list overload adds Net3 and UsedPartTax to Net2 times
                // Config.BaseTaxRate2AsFactor: 100 * 1.07 + 5 + 10 = 122. No alternative factor is
                // tried, so a mismatch here returns false.
                if (container.Gross.Value.HasVatRatio(container.Net2.Value, Config.BaseTaxRate2AsFactor, new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value }, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    // All five inputs are marked after both gates pass, even if NetTotal stays
                    // user-entered.
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    if (!container.NetTotal.IsUserInput)
                    {
                        // UsedPartTax is again left out: 100 + 5 = 105 in the example.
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
            // Flags the same five inputs that the precondition requires, plus NetTotal.
            output.Vat2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
        }
    }
}
