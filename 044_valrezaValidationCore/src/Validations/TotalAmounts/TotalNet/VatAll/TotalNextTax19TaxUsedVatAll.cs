using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatAll
{
    /// <summary>
    /// The validation checks the assumption of a simple SFB (based on total amounts)
    /// containing ONE TAX LINES Vat1 with tax used expense. In this use case, only amounts for one tax
    /// line has been recognized. The goal is to populate recognition fields Net1 and VatTotal 
    /// respectively set Vat1 = VatTotal if not other validation won so far.
    /// Assumption corresponds to formulas:
    /// NetTotal + Vat1 + UsedPartTax = Gross
    /// NetTotal * BaseTaxRate1 + UsedPartTax = Gross
    /// Vat1 = VatTotal
    /// and Vat2 = Net0 = Net2 = 0
    /// </summary>
    public class TotalNextTax19TaxUsedVatAll : ValidationBase
    {
        /// <summary>
        /// This rule is mandatory, so when it fails, its fields are flagged through
        /// SetMandatoryFieldsFailed.
        /// </summary>
        public TotalNextTax19TaxUsedVatAll()
        {
            Name = nameof(TotalNextTax19TaxUsedVatAll);
            IsMandatory = true;
        }
        #region Extensions

        /// <summary>
        /// The pre-check verifies that all relevant recognized fields have 
        /// existing recognized content
        /// with exception of fields Vat2, Net2, Net0 which must not exist
        /// [NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] ![Net0]
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Net1 is not checked here, but Net2 and Vat2 must be empty, which keeps this rule on
            // a single tax line Vat1.
            if ((container.NetTotal.IsEmpty ||
                container.Vat1.IsEmpty ||
                container.UsedPartTax.IsEmpty ||
                container.Gross.IsEmpty ||
                !container.Net1.IsEmpty ||
                container.VatTotal.IsEmpty ||
                !container.Net2.IsEmpty ||
                !container.Vat2.IsEmpty))
                return false;

            // Net3 must be empty, so no tax-free net enters the sums.
            if (!container.Net3.IsEmpty)
                return false;
            return true;
        }

        /// <summary>
        /// Check if the invoice amounts fulfill the specified formulas 
        /// with the recognized amounts and the decided tax rates.
        /// NetTotal + [Vat1] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [UsedPartTax] = [Gross] [AND] [Vat1] = [VatTotal]
        /// </summary>
        [ValidationDescription("[NetTotal] + [Vat1] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [UsedPartTax] = [Gross] [AND] [Vat1] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Vat1] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate1] [UsedPartTax] [Vat1] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +19 +20 =139= 100 *1.19 +20 19 =19; [WRONG] 100 +19 +20 =149= 100 *1.19 +20 19 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Gross must equal Vat1 + UsedPartTax + NetTotal within SumTolerance, for example 19 +
            // 20 + 100 = 139.
            var sumCandidates1 = new List<decimal?>
                {
                    container.Vat1.Value,
                    container.UsedPartTax.Value,
                    container.NetTotal.Value
                };
            if (container.Gross.Value.IsSum(sumCandidates1, Config.SumTolerance))
            {

                // VatTotal must equal Vat1 exactly.
                if (container.VatTotal.Value == container.Vat1.Value)
                {


                    // The standard rate is tried first and the alternative BaseTaxRate1 factor
                    // second; a match with either one is enough. UsedPartTax is the extra amount
                    // in both checks.
                    if (container.Gross.Value.HasVatRatio(container.NetTotal.Value,
                        Config.BaseTaxRate1AsFactor,
                        container.UsedPartTax.Value,
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal,
                        Config.ProductTolerance) || container.Gross.Value.HasVatRatio(container.NetTotal.Value,
                        Config.BaseTaxRate1AlternativeAsFactor,
                        container.UsedPartTax.Value,
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal,
                        Config.ProductTolerance))
                    {
                        // update value container
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

                        // The condition looks at Net2 being user input, but what gets written is
                        // Net1.
                        if (!container.Net2.IsUserInput)
                        {
                            container.Net1.Value = container.NetTotal.Value;
                            container.Net1.CalculatedValue = container.Net1.Value;
                            container.Net1.Validity = ValidityContainer.SafeByCalculation;
                        }
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }

            }

            return false;

        }

        /// <summary>
        /// These fields are flagged when this mandatory rule fails.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
