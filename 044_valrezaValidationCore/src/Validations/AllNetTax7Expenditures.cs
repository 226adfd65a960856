/*
 * Applies a mandatory check to documents with a Net2/Vat2 taxed block plus an untaxed amount in
 * Net3, labelled [Net0] in the descriptions. PreValidationCheck requires five fields and forbids
 * UsedPartTax. Validate runs three nested tests on the shared container and marks the five fields
 * SafeByCalculation only when all pass. SetMandatoryFieldsFailed flags the same five.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.Validation.Core.Helper;
using valreza.Translation.Domain;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax7Expenditures : ValidationBase
    {
        #region Constructors
        public AllNetTax7Expenditures () : base ()
        {
            Name = "AllNetTax7Expenditures";
            IsMandatory = true;
        }
        #endregion

        #region Methods
        [PreConditionDescription("[NetTotal] [Gross] [Net2] [Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || container.NetTotal.IsEmpty)
                return false;
            // Only UsedPartTax is forbidden; Net1 and Vat1 are not inspected, so values in them do
            // not stop the rule.
            if (!container.UsedPartTax.IsEmpty)
                return false;
            return true;
        }
        [ValidationDescription("[Net2] + [Vat2] + [Net0] = [Gross] [AND] [Net2] * [BaseTaxRate2] + [Net0] = [Gross] [AND] [Net2] + [Net0] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [Net0] [Gross] [Net2] [BaseTaxRate2] [Net0] [Net2] [Net0] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +7 +10 =117= 100 *1.07 +10 100 +10 =110; [WRONG] 100 +30 +10 =150= 100 *1.07 +10 100 +10 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            List<decimal?> sum = new List<decimal?>() { container.Vat2.Value, container.Net2.Value, container.Net3.Value };
            // Gross must equal Vat2 + Net2 + Net3 within SumTolerance; the example 7 + 100 + 10
            // gives 117.
            if (container.Gross.Value.IsSum(sum, Config.SumTolerance))
            {
                // The same list variable is reused for the net sum: NetTotal must equal Net2 +
                // Net3 within SumTolerance, 100 + 10 = 110 in the example.
                sum = new List<decimal?>() { container.Net2.Value, container.Net3.Value };
                if (container.NetTotal.Value.IsSum(sum, Config.SumTolerance))
                {
                    var product0 = container.Gross.Value;
                    var factor0 = Config.BaseTaxRate2AsFactor;
                    // HasVatRatio receives Net2, the BaseTaxRate2 factor and Net3 as a single
                    // extra amount, along with Config's rounding and ProductTolerance. Only the
                    // main factor is tried.
                    if (product0.HasVatRatio(container.Net2.Value, factor0, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                    {
                        container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                        container.Gross.Validity = ValidityContainer.SafeByCalculation;
                        container.Net2.Validity = ValidityContainer.SafeByCalculation;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;
                        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
        }
        #endregion
    }
}
