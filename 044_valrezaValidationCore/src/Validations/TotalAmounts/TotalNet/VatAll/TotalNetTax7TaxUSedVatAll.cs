using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations.TotalAmounts.TotalNet.VatAll
{
    /// <summary>
    /// The validation checks the assumption of a simple SFB (based on total amounts)
    /// containing TWO TAX LINES Vat2 with tax used expense not included in Vat2. 
    /// In this use case, only amounts for one tax line has been recognized. 
    /// The goal is to populate recognition fields Net2 and VatTotal if they have not already been populated by another validaion. 
    /// Assumption corresponds to formulas:
    /// NetTotal + Vat2 + UsedPartTax = Gross
    /// NetTotal * BaseTaxRate2 + Net0 = Gross
    /// Vat2 = VatTotal
    /// </summary>
    public class TotalNetTax7TaxUSedVatAll : ValidationBase
    {
        /// <summary>
        /// Because the rule is mandatory, SetMandatoryFieldsFailed is used to flag its fields when
        /// it fails.
        /// </summary>
        public TotalNetTax7TaxUSedVatAll()
        {
            Name = nameof(TotalNetTax7TaxUSedVatAll);
            IsMandatory = true;
        }
        #region Extensions

        /// <summary>
        /// The pre-check verifies that all relevant recognized fields have 
        /// recognized content. [NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] ![Net0]
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if ((container.NetTotal.IsEmpty ||
                container.Vat2.IsEmpty ||
                container.UsedPartTax.IsEmpty ||
                container.Gross.IsEmpty ||
                !container.Net2.IsEmpty ||
                !container.Net1.IsEmpty ||
                !container.Vat1.IsEmpty ||
                container.VatTotal.IsEmpty))
                return false;

            // Net3 must be empty; the checks below therefore work without a tax-free net amount.
            if (!container.Net3.IsEmpty)
                return false;
            return true;
        }

        /// <summary>
        /// Check if the invoice amounts fulfill the specified formulas 
        /// with the recognized amounts and the decided tax rates.
        /// [NetTotal] + [Vat2] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] = [Gross] [AND] [Vat2] = [VatTotal]
        /// </summary>
        [ValidationDescription("[NetTotal] + [Vat2] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] = [Gross] [AND] [Vat2] = [VatTotal]", true)]
        [CellExampleHeadlineDescription("[NetTotal] [Vat2] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate2] [UsedPartTax] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +7 +20 =144= 100 *1.07 +20 7 =7; [WRONG] 100 +7 +20 =149= 100 *1.07 +20 7 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {

            // Gross must equal NetTotal + Vat2 + UsedPartTax within SumTolerance; Net3 is not part
            // of the sum.
            var sumCandidates2 = new List<decimal?>
                {
                    container.Vat2.Value,
                    container.NetTotal.Value,
                    container.UsedPartTax.Value
                };
            if (container.Gross.Value.IsSum(sumCandidates2, Config.SumTolerance))
            {

                // Vat2 is compared with VatTotal exactly.
                if (container.Vat2.Value == container.VatTotal.Value)
                {

                    // UsedPartTax is passed as the extra amount, so the rate check uses the used
                    // tax part.
                    if (container.Gross.Value.HasVatRatio(container.NetTotal.Value,
                        Config.BaseTaxRate2AsFactor,
                        container.UsedPartTax.Value,
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal,
                        Config.ProductTolerance))
                    {
                        // update value container
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

                        // A Net2 entered by the user stays unchanged, while the remaining fields
                        // are marked as confirmed.
                        if (!container.Net2.IsUserInput)
                        {
                            container.Net2.Value = container.NetTotal.Value;
                            container.Net2.CalculatedValue = container.NetTotal.Value;
                            container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        }
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }


            }

            return false;

        }

        /// <summary>
        /// These flags cover every field the rule reads or fills, but Net3 is not among them.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;

            output.VatTotal.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
