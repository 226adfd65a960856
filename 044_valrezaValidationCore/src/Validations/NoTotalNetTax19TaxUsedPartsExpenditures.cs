/*
 * Checks one combination of amounts, a Net1/Vat1 line plus UsedPartTax and Net3, against Gross,
 * and derives NetTotal when NetTotal was not captured. PreValidationCheck lets the rule go on only
 * when those five fields are filled and NetTotal is empty. Validate then needs a sum check and a
 * tax-factor check both to pass before it marks the fields SafeByCalculation and writes NetTotal =
 * Net1 + Net3 into the shared ValidationInputContainer. SetMandatoryFieldsFailed flags the same
 * fields plus NetTotal.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Calculate Net Total = Line1 Net19 + UsedPartsTax + Net0 from Gross when VAT and Tax for Used Parts is written
    /// </summary>
    public class NoTotalNetTax19TaxUsedPartsExpenditures : ValidationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoTotalNetTax19TaxUsedPartsExpenditures()
        {
            // Name is a plain string that repeats the class name, so renaming the class leaves it
            // unchanged.
            Name = "NoTotalNetTax19TaxUsedPartsExpenditures";
            IsMandatory = true;
        }

        /// <summary>
        /// All fields must be free
        /// </summary>
        [PreConditionDescription("![NetTotal] [Gross] [Net1] [Vat1] [UsedPartTax] [Net0]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // safety perhaps incorrect because of tolerance missing
            if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || !container.NetTotal.IsEmpty)
                return false;


            return true;
        }

        /// <summary>
        /// Check if Net1 + Vat1 + UsedPartTax + Net0 = Gross and Net1 * 1.19 + UsedPartTax + Net0 = Gross. 
        /// If yes, calculate Net Total = Net1 + Net0
        /// </summary>
        [ValidationDescription("[Net1] + [Vat1] + [UsedPartTax] + [Net0] = [Gross] [AND] [Net1] * [BaseTaxRate1] +  [UsedPartTax] + [Net0] = [Gross] [THEN] [Net1] + [Net0] = [NetTotal]", false)]
        [CellExampleHeadlineDescription("[Net1] [Vat1] [UsedPartTax] [Net0] [Gross] [Net1] [BaseTaxRate1] [UsedPartTax] [Net0] [Net1] [Net0] [NetTotal]", false)]
        [CellExampleDescription("[SAFE] 100 +19 +10 +5 =134= 100 *1.19 +10 +5 100 +5 =105; [WRONG] 100 +99 +10 +7 =226= 100 *1.19 +10 +7 100 +10 =0", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The first gate passes Vat1, UsedPartTax, Net1 and Net3 with Config.SumTolerance to
            // IsSum on Gross. In the attribute example, 100 + 19 + 10 + 5 gives 134 against a
            // Gross of 134. If this gate fails, nothing in the container is touched.
            var od = container.Gross.Value.IsSum(new List<decimal?> { container.Vat1.Value, container.UsedPartTax.Value, container.Net1.Value, container.Net3.Value }, Config.SumTolerance);
            if (od)
            {
                // Net1 may match with either configured factor, with Net3 and UsedPartTax passed
                // as added amounts: with 1.19, 100 * 1.19 + 10 + 5 = 134. Because of the
                // short-circuit ||, the alternative factor is tried only when the first one does
                // not match.
                if (container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value }, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)
                 || container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, new List<decimal?> { container.Net3.Value, container.UsedPartTax.Value }, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance)
                 )
                {
                    // Every input field that took part is marked SafeByCalculation, even if
                    // NetTotal is left alone below.
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;

                    // A NetTotal entered by the user is kept, yet the method still returns true.
                    if (!container.NetTotal.IsUserInput)
                    {
                        // UsedPartTax is not counted into NetTotal: the example gives 100 + 5 =
                        // 105, not 115.
                        container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
                        container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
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
            output.Vat1.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
        }
    }
}
