using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations.TotalAmounts.NoTotalNet.TotalVat
{
    /// <summary>
    /// The validation checks the assumption of a simple SFB (based on total amounts)
    /// containing ONE TAX LINES Vat1. In this use case, only amounts 
    /// for one tax line has been recognized. The goal is to populate recognition field VatTotal. NetTotal will
    /// be set to Net1. 
    /// Assumption corresponds to formulas:
    /// Net1 + VatTotal = Gross
    /// Net1 * BaseTaxRate1 = Gross
    /// THEN
    /// Net1 = NetTotal 
    /// AND
    /// Vat1 = VatTotal
    /// AND
    /// Net0 = UsedPartTax = 0
    /// </summary>
    public class NoTotalNetTax19TotalVat : ValidationBase
    {
        /// <summary>
        /// This rule is mandatory, so when it fails, the fields in SetMandatoryFieldsFailed are
        /// flagged.
        /// </summary>
        public NoTotalNetTax19TotalVat()
        {
            Name = nameof(NoTotalNetTax19TotalVat);
            IsMandatory = true;
        }
        #region Extensions

        /// <summary>
        /// The pre-check verifies that all relevant recognized fields have 
        /// existing recognized content
        /// with exception of fields NetTotal, Vat1, UsedPartTax, Net0 which must not exist
        /// ![NetTotal] [VatTotal] [Gross] [Net1] ![Vat1] ![UsedPartTax] ![Net0]
        /// </summary>
        [PreConditionDescription("![NetTotal] [VatTotal] [Gross] [Net1] ![Vat1] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // NetTotal and Vat1 must be empty, since this rule fills them from Net1 and VatTotal.
            if ((container.Net1.IsEmpty ||
                container.VatTotal.IsEmpty ||
                container.Gross.IsEmpty ||
                !container.NetTotal.IsEmpty ||
                !container.Vat1.IsEmpty))
                return false;
            // UsedPartTax and Net3 must be empty, which leaves Net1 and VatTotal as the only parts
            // of Gross.
            if ((!container.UsedPartTax.IsEmpty) ||
                 !container.Net3.IsEmpty)
                return false;
            return true;
        }

        /// <summary>
        /// Check if the invoice amounts comply with the assumed formulas. 
        /// AND
        /// [Net1] is set as [NetTotal]
        /// AND
        /// Vat1 = VatTotal; VatTotal validity will be set as SAFEBYCALCULATION, no change for TaxRate2 and TaxRateNot ; 
        /// Net1 validity will be set as
        /// SAFEBYCALCULATION such that object references structure can be build
        /// Net1 + VatTotal = Gross
        /// AND 
        /// Net1 * BaseTaxRate1 = Gross
        /// THEN
        /// Net1 = NetTotal
        /// </summary>
        [ValidationDescription("[Net1] + [VatTotal] = [Gross] [AND] [Net1] * [BaseTaxRate1] = [Gross] [THEN] [Net1] = [NetTotal] [AND] [VatTotal] = [Vat1]")]
        [CellExampleHeadlineDescription("[Net1] [VatTotal] [Gross] [Net1] [BaseTaxRate1] [Net1] [NetTotal] [VatTotal] [Vat1]")]
        [CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19 100 =100 19 =19; [WRONG] 100 +50 =150= 100 *1.19 100 =0 50 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Gross must equal VatTotal + Net1 within SumTolerance, for example 19 + 100 = 119.
            var sumCandidates2 = new List<decimal?>
                {
                    container.VatTotal.Value,
                    container.Net1.Value
                };
            if (container.Gross.Value.IsSum(sumCandidates2, Config.SumTolerance))
            {
                // Net1 is checked with the standard BaseTaxRate1 factor and then with the
                // alternative one, with no extra amounts: 100 * 1.19 = 119.
                if (container.Gross.Value.HasVatRatio(container.Net1.Value,
                      Config.BaseTaxRate1AsFactor,
                      Config.RoundProduct,
                      Config.RoundProductDecimals,
                      RoundingMode.Normal,
                       Config.ProductTolerance) || container.Gross.Value.HasVatRatio(container.Net1.Value,
                      Config.BaseTaxRate1AlternativeAsFactor,
                      Config.RoundProduct,
                      Config.RoundProductDecimals,
                      RoundingMode.Normal,
                       Config.ProductTolerance))
                {
                    // update value container
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;

                    // NetTotal is set to Net1 unless the user entered it, since this rule has only
                    // one net amount.
                    if (!container.NetTotal.IsUserInput)
                    {
                        container.NetTotal.Value = container.Net1.Value;
                        container.NetTotal.CalculatedValue = container.Net1.Value;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    }

                    // Vat1 takes over VatTotal unless the user entered it.
                    if (!container.Vat1.IsUserInput)
                    {
                        container.Vat1.Value = container.VatTotal.Value;
                        container.Vat1.CalculatedValue = container.VatTotal.Value;
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                    }
                    return true;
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
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }
        #endregion
    }
}
