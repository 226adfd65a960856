/*
 * Detects a Net1/Vat1 or Net2/Vat2 pair that was read into the wrong slot and moves it across.
 * Exactly one pair must be complete. That pair must add up to Gross, its net must equal NetTotal,
 * and Gross must fit that net at the other slot's tax rate. When all of these hold, the contents
 * of both slots are exchanged, with missing values becoming zero, and every touched field is
 * marked SafeByCalculation.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class Net1Net2Switch : ValidationBase
    {
        public Net1Net2Switch()
        {
            Name = "Net1Net2Switch";
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty) { return false; }
            if (container.Gross.IsEmpty) { return false; }

            // XOR is true only when one pair is complete and the other is not, so nothing is
            // swapped when both pairs or neither pair are filled.
            return (!container.Net1.IsEmpty && !container.Vat1.IsEmpty) ^
                   (!container.Net2.IsEmpty && !container.Vat2.IsEmpty);
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            ValidationInputField<decimal?> vatInputField;
            ValidationInputField<decimal?> netTaxedInputField;
            decimal? taxRate;

            // The rate comes from the opposite slot: a filled Net1 pair is tested against
            // BaseTaxRate2AsFactor, because passing that test means it belongs in slot 2.
            if (!container.Vat1.IsEmpty && !container.Net1.IsEmpty)
            {
                vatInputField = container.Vat1;
                netTaxedInputField = container.Net1;
                taxRate = Config.BaseTaxRate2AsFactor;
            }
            else if (!container.Vat2.IsEmpty && !container.Net2.IsEmpty)
            {
                vatInputField = container.Vat2;
                netTaxedInputField = container.Net2;
                taxRate = Config.BaseTaxRate1AsFactor;
            }
            else
            {
                return false;
            }

            var lNetVatValue = new List<decimal?> { vatInputField.Value, netTaxedInputField.Value };
            // Example: Vat1 7, Net1 100, Gross 107 and NetTotal 100, with a factor of 1.07, passes
            // the sum, the NetTotal equality and the ratio check, so 100 and 7 move into Net2 and
            // Vat2.
            if (container.Gross.Value.IsSum(lNetVatValue, Config.SumTolerance))
            {
                // Die Summe der Mehrwersteuer sollte mit der Bruttosumme identisch sein.
                if (    netTaxedInputField.Value == container.NetTotal.Value
                    &&  container.Gross.Value.HasVatRatio(netTaxedInputField.Value, taxRate, Config.RoundProduct, Config.RoundProductDecimals, default(RoundingMode), Config.ProductTolerance))
                {
                    // The old slot 2 values are saved first because slot 2 is overwritten before
                    // slot 1 is set. An empty slot turns into 0 rather than null.
                    var previousVat2 = container.Vat2.Value ?? 0.0m;
                    var previousNet2 = container.Net2.Value ?? 0.0m;

                    // Value and CalculatedValue are set together on each of the four swapped
                    // fields.
                    container.Vat2.Value = container.Vat1.Value ?? 0.0m;
                    container.Vat2.CalculatedValue = container.Vat1.Value ?? 0.0m;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;

                    container.Net2.Value = container.Net1.Value ?? 0.0m;
                    container.Net2.CalculatedValue = container.Net1.Value ?? 0.0m;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;

                    container.Vat1.Value = previousVat2;
                    container.Vat1.CalculatedValue = previousVat2;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;

                    container.Net1.Value = previousNet2;
                    container.Net1.CalculatedValue = previousNet2;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;

                    // Gross and NetTotal keep their values and are only confirmed.
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                    return true;
                }
            }
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
