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
    /// The goal is to populate recognition fields  Net2 and VatTotal.
    /// Assumption corresponds to formulas:
    /// NetTotal + Net0 + Vat2 + UsedPartTax = Gross
    /// NetTotal * BaseTaxRate2 + Net0 + UsedPartTax = Gross
    /// Vat2 = VatTotal
    /// </summary>
    public class TotalNetTax7TaxUsedExpVatAll : ValidationBase
    {
        public TotalNetTax7TaxUsedExpVatAll() => Name = nameof(TotalNetTax7TaxUsedExpVatAll);
        #region Extensions

        /// <summary>
        /// The pre-check verifies that all relevant recognized fields have 
        /// recognized content. [NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] [UsedPartTax] [Net0]
        /// </summary>
        [PreConditionDescription("[NetTotal] [VatTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] [UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if ((container.NetTotal.IsEmpty ||
                container.Vat2.IsEmpty ||
                container.UsedPartTax.IsEmpty ||
                container.Gross.IsEmpty ||
                container.Net3.IsEmpty ||
                !container.Net2.IsEmpty ||
                !container.Vat1.IsEmpty ||
                !container.Net1.IsEmpty ||
                container.VatTotal.IsEmpty))
                return false;
            return true;
        }

        /// <summary>
        /// Check if the invoice amounts fulfill the specified formulas 
        /// with the recognized amounts and the decided tax rates.
        /// [NetTotal] + [Net0] + [Vat2] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] + [UsedPartTax] = [Gross] [AND] [Vat2] = [VatTotal]
        /// </summary>
        [ValidationDescription("[NetTotal] + [Net0] + [Vat2] + [UsedPartTax] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] + [Net0] + [UsedPartTax] = [Gross] [AND] [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Vat2] [UsedPartTax] [Gross] [NetTotal] [BaseTaxRate2] [Net0] [UsedPartTax] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 100 +5 +7 +20 =144= 100 *1.07 +5 +20 7 =7; [WRONG] 100 +5 +19 +20 =149= 100 *1.07 +5 +20 7 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Here NetTotal is taken as the taxed net by itself, and Net3 is added on top of it,
            // not subtracted from it: 100 + 5 + 7 + 20 = 132 would match.
            var sumCandidates2 = new List<decimal?>
                {
                    container.Vat2.Value,
                    container.NetTotal.Value,
                    container.UsedPartTax.Value,
                    container.Net3.Value
                };
            if (container.Gross.Value.IsSum(sumCandidates2, Config.SumTolerance))
            {
                // Net3 and UsedPartTax are passed as extra amounts, so the rate check reads
                // NetTotal * BaseTaxRate2 + Net3 + UsedPartTax = Gross.
                var raiseCandidates = new List<decimal?>
                    {
                        container.Net3.Value,
                        container.UsedPartTax.Value
                    };
                // Vat2 and VatTotal must be equal exactly; SumTolerance is not used for this
                // comparison.
                if (container.Vat2.Value == container.VatTotal.Value)
                {

                    // Only BaseTaxRate2 is tried, with the rounding and ProductTolerance taken
                    // from Config.
                    if (container.Gross.Value.HasVatRatio(container.NetTotal.Value,
                        Config.BaseTaxRate2AsFactor,
                        raiseCandidates,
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
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;

                        // Net2 gets the whole NetTotal, because NetTotal holds only the taxed net
                        // in this rule; a Net2 entered by the user is left as it is.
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
            // Nothing on the container is changed unless every check passes.
            return false;
        }


        /// <summary>
        /// This rule is not mandatory, so failed fields are not flagged.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
        #endregion
    }
}
