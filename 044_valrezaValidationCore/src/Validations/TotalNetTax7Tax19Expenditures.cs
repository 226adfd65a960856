/*
 * Checks an invoice with two VAT amounts and a Net3 part: Gross must equal Vat1 + Vat2 + NetTotal
 * + Net3 within Config.SumTolerance. There is no rate test, only the sum, so a pass does not show
 * that each VAT amount fits its own rate. On success the five inputs become SafeByCalculation, and
 * VatTotal is set to Vat1 + Vat2 unless the user entered it. The constructor sets IsMandatory, and
 * SetMandatoryFieldsFailed lists the fields to flag for this rule.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation.Core.Input;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class TotalNetTax7Tax19Expenditures : ValidationBase
    {
        public TotalNetTax7Tax19Expenditures()
        {
            Name = "TotalNetTax7Tax19Expenditures";
            IsMandatory = true;
        }

        [PreConditionDescription(
                "[NetTotal] [Gross] ![Net1] [Vat1] [Net2] [Vat2] ![UsedPartTax] [Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // NetTotal, Vat1, Vat2, Gross and Net3 must be filled, and Net1 and Net2 must be
            // empty; a filled UsedPartTax is rejected just below.
            if (container.NetTotal.IsEmpty || container.Vat1.IsEmpty || container.Vat2.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty ||
                !container.Net1.IsEmpty || !container.Net2.IsEmpty)
            {
                return false;
            }

            if (!container.UsedPartTax.IsEmpty)
            {
                return false;
            }
            
            return true;
        }

        [ValidationDescription(
                "[NetTotal] + [Vat1] + [Vat2] + [Net0] = [Gross] [THEN] [Vat1] + [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription(
                "[NetTotal] [Vat1] [Vat2] [Net0] [Gross] [VatTotal]")]
        [CellExampleDescription(
                "[SAFE] 200 +19 +7 +5 =231 =26; [WRONG] 200 +19 +7 +5 =149 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // SAFE example: 200 + 19 + 7 + 5 = 231 equals Gross, so VatTotal becomes 19 + 7 = 26.
            // With a Gross of 149 the sum fails and the method returns false.
            if (container.Gross.Value.IsSum(new List<decimal?>
            {
                container.Vat1.Value,
                container.Vat2.Value,
                container.NetTotal.Value,
                container.Net3.Value
            }, Config.SumTolerance))
            {
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;

                // A VatTotal the user entered keeps its typed value and its own validity.
                if (container.VatTotal.IsUserInput == false)
                {
                    container.VatTotal.Value = container.Vat1.Value + container.Vat2.Value;
                    container.VatTotal.CalculatedValue = container.Vat1.Value + container.Vat2.Value;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Flags the summed inputs plus Net1 and Net2; VatTotal is not flagged.
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.Net3.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
        }
    }
}
