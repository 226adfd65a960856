/*
 * Applies a mandatory check to documents with a Net2/Vat2 taxed block plus a UsedPartTax amount
 * and no Net3. PreValidationCheck enforces that pattern. Validate tests a sum, an exact NetTotal
 * match and a BaseTaxRate2 ratio on the shared container before marking five fields
 * SafeByCalculation. SetMandatoryFieldsFailed flags the same five.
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
    public class AllNetTax7TaxUsedParts : ValidationBase
    {
        #region Constructors
        public AllNetTax7TaxUsedParts () : base ()
        {
            Name = "AllNetTax7TaxUsedParts";
            IsMandatory = true;
        }
        #endregion

        #region Methods
        [PreConditionDescription("[Gross] [NetTotal] [Net2] [Vat2] ![Net0] [UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty || container.NetTotal.IsEmpty)
                return false;
            // Only Net3 is forbidden; Net1 and Vat1 are not inspected.
            if (!container.Net3.IsEmpty)
                return false;
            return true;
        }
        [ValidationDescription("[Net2] + [Vat2] + [UsedPartTax] = [Gross] [AND] [Net2] * [BaseTaxRate2] +  [UsedPartTax] = [Gross] [AND] [Net2] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [UsedPartTax] [Gross] [Net2] [BaseTaxRate2] [UsedPartTax] [Net2] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +7 +5 =112= 100 *1.07 +5 100 =100; [WRONG] 100 +30 +5 =150= 100 *1.07 +5 100 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            List<decimal?> summ = new List<decimal?>() { container.Vat2.Value, container.Net2.Value, container.UsedPartTax.Value };
            // Gross must equal Vat2 + Net2 + UsedPartTax within SumTolerance. For example, 7 + 100
            // + 5 = 112 passes, while 30 + 100 + 5 = 135 against a Gross of 150 fails.
            if (container.Gross.Value.IsSum(summ, Config.SumTolerance))
            {
                var product0 = container.Gross.Value;
                var factor0 = Config.BaseTaxRate2AsFactor;
                // NetTotal must equal Net2 exactly, with no tolerance, and HasVatRatio must accept
                // Gross for Net2 under BaseTaxRate2AsFactor with UsedPartTax added. Only the main
                // factor is tried.
                if (container.Net2.Value == container.NetTotal.Value &&
                    product0.HasVatRatio(container.Net2.Value, factor0, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    // The method writes Validity only on a full pass; any failing test leaves
                    // every field as it was.
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    return true;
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
            output.UsedPartTax.MandatoryValidationFailed = true;
        }

        #endregion
    }
}
