using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations.TotalAmounts.NoTotalNet.TotalVat
{
    /// <summary>
    /// The validation checks the assumption of a simple SFB (based on total amounts)
    /// containing ONE TAX LINES Vat1 with tax used expense not included in vat but in 
    /// expense net amount. In this use case, only amounts for one tax line has been 
    /// recognized. The goal is to populate recognition field VatTotal. NetTotal will
    /// be set as a sum of Net1 and Net3. The expense net amount must be part of NetTotal. 
    /// Assumption corresponds to formulas:
    /// Net1 + VatTotal + Net0 = Gross
    /// Net1 * BaseTaxRate1 + Net0 = Gross
    /// THEN
    /// Net1 = NetTotal - Net0 
    /// AND
    /// Vat1 = VatTotal
    /// </summary>
    public class NoTotalNetTax19ExpTotalVat : ValidationBase
    {
        /// <summary>
        /// This rule is mandatory, so when it fails, the fields in SetMandatoryFieldsFailed are
        /// flagged.
        /// </summary>
        public NoTotalNetTax19ExpTotalVat()
        {
            Name = nameof(NoTotalNetTax19ExpTotalVat);
            IsMandatory = true;
        }
        #region Extensions

        /// <summary>
        /// The pre-check verifies that all relevant recognized fields have 
        /// existing recognized content
        /// with exception of fields NetTotal, Vat1, UsedPartTax which must not exist
        /// ![NetTotal] [VatTotal] [Gross] [Net1] ![Vat1] ![UsedPartTax] [Net0]
        /// </summary>
        [PreConditionDescription("![NetTotal] [VatTotal] [Gross] [Net1] ![Vat1] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // NetTotal and Vat1 must be empty, since this rule is what fills them.
            if ((container.Net1.IsEmpty ||
                container.VatTotal.IsEmpty ||
                container.Gross.IsEmpty ||
                container.Net3.IsEmpty ||
                !container.NetTotal.IsEmpty ||
                !container.Vat1.IsEmpty))
                return false;
            // UsedPartTax must be empty, so only Net1, VatTotal and Net3 make up Gross.
            if (!container.UsedPartTax.IsEmpty)
                return false;
            return true;
        }

        /// <summary>
        /// Check if the invoice amounts comply with the assumed formulas. 
        /// AND
        /// [Net1] + [Net0] is set as [NetTotal]
        /// AND
        /// Vat1 = VatTotal; VatTotal validity will be set as SAFEBYCALCULATION, no change for TaxRate2 and TaxRateNot ; 
        /// Net1 and Net0 validity will be set as SAFEBYCALCULATION
        /// such that object references structure can be build
        /// Net1 + VatTotal + Net0 = Gross
        /// AND 
        /// Net1 * BaseTaxRate1 + Net0 = Gross
        /// THEN
        /// Net1 + Net0 = NetTotal
        /// </summary>
        [ValidationDescription("[Net1] + [VatTotal] + [Net0] = [Gross] [AND] [Net1] * [BaseTaxRate1] + [Net0] = [Gross] [THEN] [Net1] + [Net0] = [NetTotal] [AND] [VatTotal] = [Vat1]")]
        [CellExampleHeadlineDescription("[Net1] [VatTotal] [Net0] [Gross] [Net1] [BaseTaxRate1] [Net0] [Net1] [Net0] [NetTotal] [VatTotal] [Vat1]")]
        [CellExampleDescription("[SAFE] 100 +19 +5 =124= 100 *1.19 +5 100 +5 =105 19 =19; [WRONG] 100 +50 +5 =155= 100 *1.19 +5 100 +5 =0 50 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Gross must equal VatTotal + Net1 + Net3 within SumTolerance, for example 19 + 100 +
            // 5 = 124.
            var sumCandidates2 = new List<decimal?>
                {
                    container.VatTotal.Value,
                    container.Net1.Value,
                    container.Net3.Value
                };

            if (container.Gross.Value.IsSum(sumCandidates2, Config.SumTolerance))
            {

                // Net1 is tried with the standard BaseTaxRate1 factor and then with the
                // alternative one, with Net3 added untaxed each time: 100 * 1.19 + 5 = 124. There
                // is no separate VatTotal check; VatTotal has to fit through the sum above.
                if (container.Gross.Value.HasVatRatio(container.Net1.Value,
                       Config.BaseTaxRate1AsFactor,
                       container.Net3.Value,
                       Config.RoundProduct,
                       Config.RoundProductDecimals,
                       RoundingMode.Normal,
                        Config.ProductTolerance) || container.Gross.Value.HasVatRatio(container.Net1.Value,
                       Config.BaseTaxRate1AlternativeAsFactor,
                       container.Net3.Value,
                       Config.RoundProduct,
                       Config.RoundProductDecimals,
                       RoundingMode.Normal,
                        Config.ProductTolerance))
                {
                    // update value container
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;


                    // NetTotal becomes Net1 + Net3, for example 100 + 5 = 105, unless the user
                    // entered it.
                    if (!container.NetTotal.IsUserInput)
                    {
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                        container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
                        container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
                    }

                    // Vat1 takes over VatTotal, since VatTotal is the only tax line here, unless
                    // the user entered it.
                    if (!container.Vat1.IsUserInput)
                    {
                        container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                        container.Vat1.Value = container.VatTotal.Value;
                        container.Vat1.CalculatedValue = container.VatTotal.Value;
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
            output.VatTotal.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
        }



        #endregion
    }
}
