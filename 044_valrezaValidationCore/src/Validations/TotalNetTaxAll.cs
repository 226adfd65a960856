/*
 * Confirms a two-rate invoice whose net total, both VAT amounts and the used-part tax add up to
 * the gross, and sets VatTotal to the sum of the two VAT amounts. PreValidationCheck requires
 * those five amounts, with Net1, Net2 and Net3 empty. Validate repeats the emptiness test, runs
 * one sum check, and on success marks the summed fields safe. The check is mandatory, and
 * SetMandatoryFieldsFailed flags its inputs together with VatTotal.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Checks 16 %, 7 % NetTotals Sum UsedPartsExpenditureTax 
    /// <para>
    /// Has high positive impact on certainty
    /// </para>
    /// </summary>
    public class TotalNetTaxAll : AmountValidationBase
    {
        public TotalNetTaxAll()
        {
            Name = "TotalNetTaxAll";
            IsMandatory = true;
        }

        [PreConditionDescription("[NetTotal] [Gross] ![Net1] [Vat1] ![Net2] [Vat2] [UsedPartTax] ![Net0]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Net3 must be empty here, the reverse of the single-rate used-part checks, which
            // require it.
            if (!(!container.NetTotal.IsEmpty && !container.Vat2.IsEmpty && !container.Vat1.IsEmpty
                  && !container.UsedPartTax.IsEmpty
                  && !container.Gross.IsEmpty && container.Net1.IsEmpty && container.Net2.IsEmpty) ||
                !container.Net3.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription(
            "[NetTotal] + [Vat1] + [Vat2] + [UsedPartTax] = [Gross] [THEN] [Vat1] + [Vat2] = [VatTotal]")]
        [CellExampleHeadlineDescription("[NetTotal] [Vat1] [Vat2] [UsedPartTax] [Gross] [VatTotal]")]
        [CellExampleDescription("[SAFE] 200 +19 +7 +20 =246 =26; [WRONG] 200 +19 +7 +20 =149 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Validate returns false on its own when a required amount is empty, so its result
            // does not depend on PreValidationCheck having run first.
            if (container.NetTotal.IsEmpty || container.Vat2.IsEmpty || container.Vat1.IsEmpty
                || container.UsedPartTax.IsEmpty || container.Gross.IsEmpty)
            {
                return false;
            }

            //Identified values: NetTotal, Gross, Vat1 = !Vat2 = !UsedPartTax = !NoDecimalPlaceDiffValue = !VatTotal
            var sum = new List<decimal?>()
            {
                container.Vat1.Value, container.Vat2.Value,
                container.UsedPartTax.Value, container.NoDecimalPlaceDiffValue.Value,
                container.NetTotal.Value,
            };

            // NoDecimalPlaceDiffValue joins the sum although the precondition does not require it;
            // with it at zero, 200 + 19 + 7 + 20 = 246 passes.
            if (container.Gross.Value.IsSum(sum, Config.SumTolerance))
            {
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
                // NoDecimalPlaceDiffValue is marked safe along with the five required amounts.
                container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;

                // Unless user-entered, VatTotal is overwritten with Vat1 + Vat2 (26 for 19 + 7),
                // with no tolerance comparison.
                if (!container.VatTotal.IsUserInput)
                {
                    container.VatTotal.Value = container.Vat1.Value + container.Vat2.Value;
                    container.VatTotal.CalculatedValue = container.Vat1.Value + container.Vat2.Value;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Flags the five required inputs and also VatTotal, which this check derives.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Vat2.MandatoryValidationFailed = true;
            output.NetTotal.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Gross.MandatoryValidationFailed = true;
            output.UsedPartTax.MandatoryValidationFailed = true;
            output.VatTotal.MandatoryValidationFailed = true;
        }
    }
}
