/*
 * Accepts an invoice whose whole amount is Net3 with no Vat1, marking Net3, Gross and NetTotal
 * SafeByCalculation. PreValidationCheck requires Net1, Gross, NetTotal and Net3, and needs
 * SumDiscount, Net2, Vat2, Vat1 and UsedPartTax to be empty. After a pass, Validate rewrites Net1
 * and Vat1 unless the user entered them: Net1 is cleared and Vat1 becomes a calculated zero.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class AllNetTax19ExpendituresOnly : ValidationBase
    {
        public AllNetTax19ExpendituresOnly()
        {
            Name = "AllNetTax19ExpendituresOnly";
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [Gross] [Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] ![SumDiscount] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.Net1.IsEmpty
                || container.Gross.IsEmpty
                || container.NetTotal.IsEmpty
                || container.Net3.IsEmpty)
            {
                return false;
            }
            // Vat1 must be empty here, so Validate can later fill it with zero without overwriting
            // a recognised amount.
            if (!container.SumDiscount.IsEmpty || !container.Net2.IsEmpty || !container.Vat2.IsEmpty || !container.Vat1.IsEmpty || !container.UsedPartTax.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Net0] = [Gross] [AND] [Net0] = [NetTotal] [AND] [Net1] = [NetTotal]", true)]
        [CellExampleHeadlineDescription("[Gross] [Net0] [NetTotal] [Net1] [Vat1]")]
        [CellExampleDescription("[SAFE] 10 =10= 10 =0 =0; [WRONG]  20 =10= 12 =5 =99")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var net0AsList = new List<decimal?> { container.Net3.Value };
            // Gross and NetTotal must each equal Net3 within SumTolerance, and NetTotal must
            // exactly equal Net1. For example, Net3 10, Gross 10, NetTotal 10 and Net1 10 pass,
            // while Net1 10.01 fails.
            if (container.Gross.Value.IsSum(net0AsList, Config.SumTolerance) && container.NetTotal.Value.IsSum(net0AsList, Config.SumTolerance)
                && container.NetTotal.Value == container.Net1.Value)
            {
                container.Net3.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                // Net1 has matched NetTotal, so unless the user typed it, its value is dropped
                // rather than marked safe; Net1 never receives a validity here.
                if (!container.Net1.IsUserInput)
                {
                    container.Net1.Value = null;
                }
                // Only a Vat1 not entered by the user is set to zero and marked safe.
                if (!container.Vat1.IsUserInput)
                {
                    container.Vat1.Value = decimal.Zero;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }
                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Like the other mandatory checks, this one sets the failure flags of its fields.
            output.NetTotal.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
        }
    }
}
