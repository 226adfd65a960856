/*
 * Derives tax rates 1 to 3 from net, VAT and gross totals and fills or confirms the container's
 * tax rate fields. Each rate uses its own net and VAT when they were read, else the totals,
 * together with the config's base rate and its alternative. An empty rate field receives the
 * computed rate; a filled field equal to it is marked safe by calculation; a differing one is left
 * untouched. Validate always returns false, and the finder is non-mandatory by default, so that
 * result marks no fields failed.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core
{
    public class TaxRateFinder : AmountValidationBase
    {
        public TaxRateFinder()
        {
            Name = "TaxRateFinder";
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(Learning.Domain.Validation.ValidationInputContainer container)
        {
            // The finder runs only when the Gross field holds a value; otherwise Execute logs that
            // the pre-check failed and skips it.
            if (container.Gross.IsEmpty)
                return false;

            return true;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // Net1 falls back to NetTotal and Vat1 to VatTotal, so on a document with a single
            // rate, rate 1 is computed from the totals. A null result means no rate was found, and
            // the field is left alone.
            decimal? taxRate1 = TaxRateCalculator.GetTaxRate(container.Net1.Value ?? container.NetTotal.Value, container.Vat1.Value ?? container.VatTotal.Value, container.GrossTotal.Value, Config.BaseTaxRate1, Config.BaseTaxRate1Alternative);
            if (taxRate1 != null)
            {
                if (container.TaxRate1.IsEmpty)
                {
                    container.TaxRate1.Value = taxRate1;
                    container.TaxRate1.Validity = ValidityContainer.SafeByCalculation;
                }
                else
                {
                    // A read rate that differs from the computed one is neither overwritten nor
                    // marked.
                    if (container.TaxRate1.Value == taxRate1)
                    {
                        container.TaxRate1.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
            }

            // Same handling for rate 2, using Net2 and Vat2 with their own base rate and
            // alternative.
            decimal? taxRate2 = TaxRateCalculator.GetTaxRate(container.Net2.Value ?? container.NetTotal.Value, container.Vat2.Value ?? container.VatTotal.Value, container.GrossTotal.Value, Config.BaseTaxRate2, Config.BaseTaxRate2Alternative);
            if (taxRate2 != null)
            {
                if (container.TaxRate2.IsEmpty)
                {
                    container.TaxRate2.Value = taxRate2;
                    container.TaxRate2.Validity = ValidityContainer.SafeByCalculation;
                }
                else
                {
                    if (container.TaxRate2.Value == taxRate2)
                    {
                        container.TaxRate2.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
            }

            // Rate 3 has no VAT of its own and always uses the total VAT, so a read Net3 is only
            // used when no other split net was read.
            decimal? taxRate3 = container.Net3.IsEmpty || (container.Net1.IsEmpty && container.Net2.IsEmpty) ? TaxRateCalculator.GetTaxRate(container.Net3.Value ?? container.NetTotal.Value, container.VatTotal.Value, container.GrossTotal.Value, Config.BaseTaxRate3, Config.BaseTaxRate3Alternative) : null;
            if (taxRate3 != null)
            {
                if (container.TaxRate3.IsEmpty)
                {
                    container.TaxRate3.Value = taxRate3;
                    container.TaxRate3.Validity = ValidityContainer.SafeByCalculation;
                }
                else
                {
                    if (container.TaxRate3.Value == taxRate3)
                    {
                        container.TaxRate3.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
            }

            // Always false. The tax rates are written as a side effect, and the return value only
            // matters when IsMandatory is set.
            return false;
        }
    }
}
