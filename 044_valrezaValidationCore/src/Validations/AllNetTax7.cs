/*
 * Applies a mandatory check to documents whose only taxed block is Net2 with Vat2, with no Net1,
 * Vat1, UsedPartTax or Net3 present. PreValidationCheck enforces that field pattern. Validate
 * compares Gross with a sum and a BaseTaxRate2 ratio on the shared container.
 * SetMandatoryFieldsFailed flags the four fields the rule needs.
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
    public class AllNetTax7 : ValidationBase
    {
        #region Constructors
        public AllNetTax7 () : base ()
        {
            Name = "AllNetTax7";
            IsMandatory = true;
        }
        #endregion

        #region Methods
        [PreConditionDescription("[NetTotal] [Gross] ![Net1] ![Vat1] [Net2] [Vat2] ![UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net2.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.NetTotal.IsEmpty)
                return false;
            // If any of the four fields that must stay empty is filled, the rule does not apply.
            if (!container.UsedPartTax.IsEmpty || container.Net3.IsEmpty == false || container.Net1.IsEmpty == false || container.Vat1.IsEmpty == false)
                return false;
            return true;
        }
        [ValidationDescription("[Net2] + [Vat2] = [Gross] [AND] [Net2] * [BaseTaxRate2] = [Gross] [AND] [Net2] = [NetTotal]")]
        [CellExampleHeadlineDescription("[Net2] [Vat2] [Gross] [Net2] [BaseTaxRate2] [Net2] [NetTotal]")]
        [CellExampleDescription("[SAFE] 100 +7 =107= 100 *1.07 100 =100; [WRONG] 100 +30 =150= 100 *1.07 100 =150")]
        protected override bool Validate(ValidationInputContainer container)
        {
            List<decimal?> sum = new List<decimal?>() { container.Vat2.Value, container.Net2.Value };
            // Gross must equal Vat2 + Net2 within SumTolerance. With 100 and 7 the sum is 107, so
            // a Gross of 150 fails here.
            if (container.Gross.Value.IsSum(sum, Config.SumTolerance))
            {
                var product0 = container.Gross.Value;
                var factor0 = Config.BaseTaxRate2AsFactor;
                // Net2 must equal NetTotal exactly, and HasVatRatio must accept Gross for Net2
                // under BaseTaxRate2AsFactor. Only this main factor is tried; no alternative
                // factor is used, unlike the BaseTaxRate1 rules.
                if (container.Net2.Value == container.NetTotal.Value &&
                    product0.HasVatRatio(container.Net2.Value, factor0, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
                {
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                    // On a pass, the four fields the precondition requires to be empty are also
                    // marked SafeByCalculation, although SetMandatoryFieldsFailed does not flag
                    // them.
                    container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                    container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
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
        }

        #endregion
    }
}
