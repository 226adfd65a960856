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
    /// NetTotal - Net0 + Net0 + Vat2 + UsedPartTax = Gross
    /// ( NetTotal - Net0 ) * BaseTaxRate2 + Net0 + UsedPartTax = Gross
    /// Vat2 = VatTotal
    /// </summary>
    public class TotalNetTax7TaxUsedExpNotInclVatVall : ValidationBase
    {
        public TotalNetTax7TaxUsedExpNotInclVatVall() => Name = nameof(TotalNetTax7TaxUsedExpNotInclVatVall);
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
                !container.Net1.IsEmpty ||
                !container.Vat1.IsEmpty ||
                container.VatTotal.IsEmpty))
                return false;
            return true;
        }

        /// <summary>
        /// Check if the invoice amounts fulfill the specified formulas 
        /// with the recognized amounts and the decided tax rates.
        /// [NetTotal] - [Net0] + [Net0] + [Vat2] + [UsedPartTax] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate2] + [Net0] + [UsedPartTax] = [Gross] [AND] [Vat2] = [VatTotal]
        /// </summary>
        [ValidationDescription("[NetTotal] - [Net0] + [Net0] + [Vat2] + [UsedPartTax] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate2] + [Net0] + [UsedPartTax] = [Gross] [AND] [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Net0] [Net0] [Vat2] [UsedPartTax] [Gross] [NetTotal] [Net0] [BaseTaxRate2] [Net0] [UsedPartTax] [Vat2] [VatTotal]")]
        [CellExampleDescription("[SAFE] 105 -5 +5 +7 +20 =132= (105 -5) *1.07 +5 +20 7 =7; [WRONG] 100 -5 +5 +19 +20 =149= (100 -5) *1.07 +5 +20 7 =24")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Net2 is derived as the part of NetTotal that is not Net3, for example 105 - 5 = 100;
            // a zero or negative remainder leaves no taxable base, so the rule stops here.
            var net2 = container.NetTotal.Value - container.Net3.Value;
            if (net2 <= 0)
                return false;
            // Gross must equal the sum of Vat2, the derived net, UsedPartTax and Net3 within
            // SumTolerance, for example 7 + 100 + 20 + 5 = 132.
            var sumCandidates2 = new List<decimal?>
                {
                    container.Vat2.Value,
                    net2,
                    container.UsedPartTax.Value,
                    container.Net3.Value
                };
            // Net3 and UsedPartTax are handed to HasVatRatio as extra amounts besides the taxed
            // net, so the rate check becomes (NetTotal - Net3) * BaseTaxRate2 + Net3 + UsedPartTax
            // = Gross.
            if (container.Gross.Value.IsSum(sumCandidates2, Config.SumTolerance))
            {
                var raiseCandidates = new List<decimal?>
                    {
                        container.Net3.Value,
                        container.UsedPartTax.Value
                    };
                // Vat2 must match VatTotal exactly, with no tolerance, because this rule expects
                // the recognised tax line to carry the whole tax.
                if (container.Vat2.Value == container.VatTotal.Value)
                {

                    // Only the standard BaseTaxRate2 factor is tried here; a gross that fits some
                    // other rate fails the rule even when the sum above matched.
                    if (container.Gross.Value.HasVatRatio(net2,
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

                        // A value the user entered in Net2 is never overwritten; the other fields
                        // are still marked as confirmed.
                        if (!container.Net2.IsUserInput)
                        {
                            container.Net2.Value = net2;
                            container.Net2.CalculatedValue = net2;
                            container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        }
                        // VatTotal is marked confirmed without being changed, since it already
                        // equals Vat2.
                        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }
            // Any failed step ends up here, and then no validity on the container has been
            // changed.
            return false;
        }


        /// <summary>
        /// This rule is not mandatory, so a failure flags no fields.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
        #endregion
    }
}
