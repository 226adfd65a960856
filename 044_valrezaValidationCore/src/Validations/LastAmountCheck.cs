/*
 * Checks whether the learned gross amount is really the last net amount (Net3) or the net total,
 * which would mean no tax applies. PreValidationCheck admits only a non-empty Gross that comes
 * from learning. Validate tries two exact-equality cases in turn. In the first, every tax row and
 * the VAT total are reset to zero unless the user typed them. The validation is not mandatory, so
 * a failure here flags no fields.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations
{
    public class LastAmountCheck : ValidationBase
    {
        public LastAmountCheck()
        {
            Name = "LastAmountCheck";
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Only a learned Gross is checked, so amounts from other recognition sources never
            // reach Validate.
            if (!container.Gross.IsEmpty && container.Gross.RecognitionSource.IsLearning())
            {
                return true;
            }

            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // This is an exact Equals on the nullable decimals with no tolerance, so 100.00 and
            // 100.01 fall through to the swapped case.
            if (container.Gross.Value.Equals(container.Net3.Value))
            {
                container.Gross.Validity = ValidityContainer.SafeByCalculation;
                container.Net3.Validity = ValidityContainer.SafeByCalculation;

                // Each reset below is guarded by IsUserInput, so manual entries survive even
                // though Gross equals Net3.
                if (!container.Vat1.IsUserInput)
                {
                    container.Vat1.Value = 0;
                    container.Vat1.CalculatedValue = 0;
                    container.Vat1.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Net1.IsUserInput)
                {
                    container.Net1.Value = 0;
                    container.Net1.CalculatedValue = 0;
                    container.Net1.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Vat2.IsUserInput)
                {
                    container.Vat2.Value = 0;
                    container.Vat2.CalculatedValue = 0;
                    container.Vat2.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.Net2.IsUserInput)
                {
                    container.Net2.Value = 0;
                    container.Net2.CalculatedValue = 0;
                    container.Net2.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.NetTotal.IsUserInput)
                {
                    // NetTotal takes Net3 rather than zero because the whole gross is net. For
                    // example, with Gross = Net3 = 250, NetTotal becomes 250 and VatTotal becomes
                    // 0.
                    container.NetTotal.Value = container.Net3.Value;
                    container.NetTotal.CalculatedValue = container.Net3.Value;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                if (!container.VatTotal.IsUserInput)
                {
                    container.VatTotal.Value = 0;
                    container.VatTotal.CalculatedValue = 0;
                    container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            // There are some cases where gross and netTotal are swapped
            if (container.Gross.Value.Equals(container.NetTotal.Value) &&
                container.NetTotal.RecognitionSource.IsLearning())
            {
                // Gross and NetTotal are only marked safe when all four row fields are empty.
                // Otherwise the method still returns true but changes nothing.
                if (container.Net1.IsEmpty && container.Vat1.IsEmpty && container.Net2.IsEmpty && container.Vat2.IsEmpty)
                {
                    container.Gross.Validity = ValidityContainer.SafeByCalculation;
                    container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                    if (!container.Net3.IsUserInput)
                    {
                        // Net3 is filled from NetTotal so the single net amount appears in the
                        // last row too, again unless the user entered Net3.
                        container.Net3.Value = container.NetTotal.Value;
                        container.Net3.Validity = ValidityContainer.SafeByCalculation;
                    }
                }

                return true;
            }

            return false;
        }
    }
}
