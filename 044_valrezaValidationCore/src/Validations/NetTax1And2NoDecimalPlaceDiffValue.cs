/*
 * Accepts an invoice with two tax rows and a rounding difference using only a sum check. Gross
 * must equal both VAT amounts, both nets and the difference within Config.SumTolerance. No tax
 * ratio is tested. PreValidationCheck needs all six values and turns away invoices with a partial
 * tax.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class NetTax1And2NoDecimalPlaceDiffValue : ValidationBase
    {
        public NetTax1And2NoDecimalPlaceDiffValue()
		{
			Name = "NetTax1And2NoDecimalPlaceDiffValue";
            IsMandatory = true;
		}

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // All six amounts must be present so that the sum below never runs over a missing
            // part.
            if (!(!container.Net1.IsEmpty && !container.Vat1.IsEmpty && !container.Net2.IsEmpty && !container.Vat2.IsEmpty && !container.Gross.IsEmpty) || container.NoDecimalPlaceDiffValue.IsEmpty)
            {
                return false;
            }

            // A filled UsedPartTax turns the invoice away, so this sum-only check leaves those
            // cases to other validations.
            if (!container.UsedPartTax.IsEmpty)
            {
                return false;
            }

            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            var list = new List<decimal?>
            {
                container.Vat1.Value,
                container.Net1.Value,
                container.Vat2.Value,
                container.Net2.Value,
                container.NoDecimalPlaceDiffValue.Value,
            };

            // For example, Gross 176.01 passes with 19 + 100 + 3.50 + 50 + 3.51.
            if (container.Gross.Value.IsSum(list, Config.SumTolerance))
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                container.Net1.Validity = ValidityContainer.SafeByCalculation;
                container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                container.Net2.Validity = ValidityContainer.SafeByCalculation;
                container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Flags the same six fields that a successful Validate marks as safe.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            output.Gross.MandatoryValidationFailed = true;
            output.Vat1.MandatoryValidationFailed = true;
            output.Net1.MandatoryValidationFailed = true;
            output.Vat2.MandatoryValidationFailed = true;
            output.Net2.MandatoryValidationFailed = true;
            output.NoDecimalPlaceDiffValue.MandatoryValidationFailed = true;
        }
    }
}
