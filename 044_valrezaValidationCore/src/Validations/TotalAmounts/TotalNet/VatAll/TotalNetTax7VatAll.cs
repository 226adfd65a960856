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
    /// The goal is to populate recognition fields Net2 and VatTotal. 
    /// Assumption corresponds to formulas:
    /// NetTotal + Vat2 = Gross
    /// NetTotal * BaseTaxRate2 = Gross
    /// Vat2 = VatTotal
    /// </summary>
    public class TotalNetTax7VatAll : ValidationBase
    {
        /// <summary>
        /// This rule is mandatory, so when it fails, the fields flagged in SetMandatoryFieldsFailed
        /// are marked.
        /// </summary>
        public TotalNetTax7VatAll()
        {
            Name = nameof(TotalNetTax7VatAll);
            IsMandatory = true;
        }
        #region Extensions

        /// <summary>
        /// The pre-check verifies that all relevant recognized fields have 
        /// recognized content. [NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] ![UsedPartTax] ![Net0]
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if ((container.NetTotal.IsEmpty ||
                container.Vat2.IsEmpty ||
                container.Gross.IsEmpty ||
                !container.Net2.IsEmpty ||
                !container.Net1.IsEmpty ||
                !container.Vat1.IsEmpty ||
                container.VatTotal.IsEmpty))
                return false;
            // UsedPartTax and Net3 must both be empty, so only a plain net plus tax remains to be
            // checked.
            if ((!container.UsedPartTax.IsEmpty) ||
                 !container.Net3.IsEmpty)
                return false;
            return true;
        }

        /// <summary>
        /// Check if the invoice amounts fulfill the specified formulas 
        /// with the recognized amounts and the decided tax rates.
        /// [NetTotal] + [Vat2] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] = [Gross] [AND] [Vat2] = [VatTotal]
        /// </summary>
        [ValidationDescription("[NetTotal] + [Vat2] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] = [Gross] [AND] [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Vat2] [Gross] [NetTotal] [BaseTaxRate2] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +7 =107= 100 *1.07 7 =7; [WRONG] 100 +7 =149= 100 *1.07 7 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {

            // Gross must equal NetTotal + Vat2 within SumTolerance, for example 100 + 7 = 107.
            var sumCandidates2 = new List<decimal?>
                {
                    container.Vat2.Value,
                    container.NetTotal.Value
                };
            if (container.Gross.Value.IsSum(sumCandidates2, Config.SumTolerance))
            {

                // Vat2 must equal VatTotal exactly.
                if (container.Vat2.Value == container.VatTotal.Value)
                {

                    // This overload takes no extra amounts, so the check is simply NetTotal *
                    // BaseTaxRate2 against Gross within ProductTolerance, for example 100 * 1.07 =
                    // 107.
                    if (container.Gross.Value.HasVatRatio(container.NetTotal.Value,
                        Config.BaseTaxRate2AsFactor,
                        Config.RoundProduct,
                        Config.RoundProductDecimals,
                        RoundingMode.Normal,
                        Config.ProductTolerance))
                    {
                        // update value container
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                        // Net2 is filled from NetTotal unless the user entered it.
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
        /// These fields are flagged when this mandatory rule fails.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {

            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }


        #endregion
    }
}
