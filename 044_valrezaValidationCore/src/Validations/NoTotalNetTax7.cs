/*
 * Tests the plainest Net2/Vat2 case, where no UsedPartTax or Net3 is present, and copies Net2 into
 * an empty NetTotal when both checks hold. PreValidationCheck requires Net2, Vat2 and Gross to be
 * filled and NetTotal, UsedPartTax and Net3 to be empty. Validate runs a sum check, then a
 * tax-factor check, and only then changes validities and NetTotal.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Calculate Net Total from Gross when VAT is written 
    /// </summary>
    public class NoTotalNetTax7 : ValidationBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NoTotalNetTax7()
        {
            Name = "NoTotalNetTax7";
            IsMandatory = true;
        }

        /// <summary>
        /// All fields must be free
        /// </summary>
        [PreConditionDescription("![NetTotal] [Gross] [Net2] [Vat2] ![UsedPartTax] ![Net0]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // safety perhaps incorrect because of tolerance missing
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || !container.NetTotal.IsEmpty) 
                return false;

            // these values must be NULL!!
            if (!container.UsedPartTax.IsEmpty)
                return false;

            // Net3 must be empty here, while NoTotalNetTax7Expenditures requires it to be filled,
            // and NoTotalNetTax7TaxUsedParts requires UsedPartTax to be filled. So neither of
            // those rules can pass its precondition on the same container as this one.
            if (!container.Net3.IsEmpty)
                return false;

            return true;
        }

        /// <summary>
        /// Check if Net2 + Vat2 = Gross and Net2 * 1.07 = Gross. 
        /// If yes, calculate Net Total = Net2
        /// </summary>
        [ValidationDescription("[Net2] + [Vat2] = [Gross] [AND] [Net2] * [BaseTaxRate2] = [Gross] [THEN] [Net2] = [NetTotal]", false)]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [Gross] [Net2] [BaseTaxRate2] [Net2] [NetTotal]", false)]
        [CellExampleDescription("[SAFE] 100 +7 =107= 100 *1.07 100 =100; [WRONG] 100 +10 =110= 100 *1.07 100 =0", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Example: Net2 100 and Vat2 7 sum to 107, which matches a Gross of 107 within
            // Config.SumTolerance.
            var od = container.Gross.Value.IsSum(new List<decimal?> { container.Vat2.Value, container.Net2.Value }, Config.SumTolerance);
            if (od)
            {
                // This overload gets no added amounts, so Gross must fit Net2 times
                // Config.BaseTaxRate2AsFactor alone: with 1.07, 100 gives 107. Vat2 10 with Gross
                // 110 passes the sum gate but fails here unless ProductTolerance covers the gap of
                // 3.
                if (container.Gross.Value.HasVatRatio(container.Net2.Value, Config.BaseTaxRate2AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;

                    // NetTotal is written only when the user did not enter it; the validities
                    // above are set either way.
                    if (!container.NetTotal.IsUserInput)
                    {
                        // With no other net amount, NetTotal is just Net2, for example 100.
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
            // Flags exactly the four fields this rule reads or writes.
            output.Vat2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
        }
    }
}
