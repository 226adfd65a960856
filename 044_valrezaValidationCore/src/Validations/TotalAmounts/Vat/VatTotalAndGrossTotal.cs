/*
 * Tests whether the total VAT fits the gross total at exactly one of the two tax rates, each with
 * its optional alternative. If so, it puts the amounts on that rate's net and VAT fields and sets
 * the other rate's fields and Net3 to zero. Validate skips documents whose line items carry
 * several tax rates. It first derives a gross from VatTotal, and only if that fails derives a VAT
 * from GrossTotal. A trained value on the other rate's fields rules a rate out, and a match on
 * both rates is rejected as ambiguous.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;

namespace valreza.Validation.Core.Validations.TotalAmounts.Vat
{
    public class VatTotalAndGrossTotal : ValidationBase
    {
        public VatTotalAndGrossTotal()
        {
            Name = nameof(VatTotalAndGrossTotal);
            // VatTotalAndGrossTotal might be wrong, especially if we do not have real net till...
            // Therefore it must be optional, otherwise it will disable all others.
            IsMandatory = false;
        }

        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // At first we make sure the values are not gross.
            if (GrossTotalEqualNetTotal(container)) return false;

            // Finally we make sure the accessed fields are not empty.
            if (!container.VatTotal.IsEmpty && !container.Gross.IsEmpty)
            {
                return true;
            }

            return false;
        }

        protected override bool Validate(ValidationInputContainer container)
        {
            // The line item table is looked up by name; when it is absent, the rate check is
            // skipped and validation goes on as for a single-rate document.
            var lineItems = container.GetLineItemTable("Invoice Line Items", RecognitionSource.None);
            if (lineItems != null)
            {
                IList<decimal?> taxRates = lineItems.Rows.GetTaxRates();
                if (taxRates.Count > 1) return false; // If we have multiple different tax rates, we skip validation
            }

            // If gross == 100 * BaseTaxRate => vatTotal == 15,97 | If this fits for all, we return false.
            decimal? calcGross1 = container.VatTotal.Value.CalcGrossFromVat(Config.BaseTaxRate1);
            decimal? calcGross1Alternative = container.VatTotal.Value.CalcGrossFromVat(Config.BaseTaxRate1Alternative);
            decimal? calcGross2 = container.VatTotal.Value.CalcGrossFromVat(Config.BaseTaxRate2);
            decimal? calcGross2Alternative = container.VatTotal.Value.CalcGrossFromVat(Config.BaseTaxRate2Alternative);

            // First direction: the gross derived from VatTotal at each rate is compared with
            // GrossTotal within ProductTolerance.
            bool grossTotalEqualTax1 = calcGross1.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance);
            bool grossTotalEqualTax1Alternative = calcGross1Alternative.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance);
            bool grossTotalEqualTax2 = calcGross2.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance);
            bool grossTotalEqualTax2Alternative = calcGross2Alternative.IsSimilar(container.GrossTotal.Value, Config.ProductTolerance);

            // The reverse direction runs only if no rate matched above. It overwrites the same
            // four flags, so a match in either direction counts the same.
            if (!grossTotalEqualTax1 && !grossTotalEqualTax1Alternative && !grossTotalEqualTax2 && !grossTotalEqualTax2Alternative)
            {
                // If gross == vat * BaseTaxRate => gross == 100 | If this fits for all, we return false.
                decimal? calcVat1 = container.GrossTotal.Value.CalcVatFromGross(Config.BaseTaxRate1);
                decimal? calcVat1Alternative = container.GrossTotal.Value.CalcVatFromGross(Config.BaseTaxRate1Alternative);
                decimal? calcVat2 = container.GrossTotal.Value.CalcVatFromGross(Config.BaseTaxRate2);
                decimal? calcVat2Alternative = container.GrossTotal.Value.CalcVatFromGross(Config.BaseTaxRate2Alternative);

                grossTotalEqualTax1 = calcVat1.IsSimilar(container.VatTotal.Value, Config.ProductTolerance);
                grossTotalEqualTax1Alternative = calcVat1Alternative.IsSimilar(container.VatTotal.Value, Config.ProductTolerance);
                grossTotalEqualTax2 = calcVat2.IsSimilar(container.VatTotal.Value, Config.ProductTolerance);
                grossTotalEqualTax2Alternative = calcVat2Alternative.IsSimilar(container.VatTotal.Value, Config.ProductTolerance);
            }

            // valid1 covers the first rate and its alternative; valid2 covers the second rate and
            // its alternative.
            bool valid1 = grossTotalEqualTax1 || grossTotalEqualTax1Alternative;
            bool valid2 = grossTotalEqualTax2 || grossTotalEqualTax2Alternative;

            if (valid1)
            {
                // A trained Net2 or Vat2 rules out putting all VAT on the first rate; the block
                // below applies the same rule the other way round.
                if (container.Net2.HasTrainedValue || container.Vat2.HasTrainedValue) // This block is for: TF TF TF 01 synthetic test
                {
                    valid1 = false;
                }
            }
            if (valid2)
            {
                if (container.Net1.HasTrainedValue || container.Vat1.HasTrainedValue)
                {
                    valid2 = false;
                }
            }
            // When both rates match, it is open which one applies, so nothing is marked or filled.
            if (valid1 && valid2) // If both were true, the number we been was invalid.
            {
                return false;
            }
            else if (valid1 || valid2)
            {
                container.GrossTotal.Validity = ValidityContainer.SafeByCalculation;
                container.VatTotal.Validity = ValidityContainer.SafeByCalculation;

                // Example: a GrossTotal of 119, a VatTotal of 19 and a NoDecimalPlaceDiffValue of
                // 0 give 100. If GrossTotal or VatTotal has no value, the lifted arithmetic gives
                // null and the block below is skipped.
                decimal? net1OrNet2Value = (container.GrossTotal.Value - container.VatTotal.Value) - container.NoDecimalPlaceDiffValue.ValueOrCalculatedValueOrDefault;

                if (net1OrNet2Value != null)
                {
                    // In combination with non decimal place, we may not know all values. Therefore we can only assume, net1 or net2 value.
                    container.NetTotal.SetValueIfEmptyOrValidateIfSimilar(net1OrNet2Value, Config.SumTolerance, ValidityContainer.SafeByCalculation);

                    if (valid1)
                    {
                        container.Vat1.SetValueIfEmptyOrValidateIfSimilar(container.VatTotal.Value, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                        // Net1 takes NetTotal.Value as it stands after the call above, not
                        // net1OrNet2Value directly.
                        container.Net1.SetValueIfEmptyOrValidateIfSimilar(container.NetTotal.Value, Config.SumTolerance, ValidityContainer.SafeByCalculation);

                        // All VAT is put on the first rate, so the second rate's amounts are
                        // expected to be zero.
                        container.Vat2.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                        container.Net2.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                    }

                    if (valid2)
                    {
                        container.Vat2.SetValueIfEmptyOrValidateIfSimilar(container.VatTotal.Value, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                        container.Net2.SetValueIfEmptyOrValidateIfSimilar(container.NetTotal.Value, Config.SumTolerance, ValidityContainer.SafeByCalculation);

                        container.Vat1.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                        container.Net1.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                    }

                    // Net3 is expected to be zero whichever rate matched.
                    container.Net3.SetValueIfEmptyOrValidateIfSimilar(0, Config.SumTolerance, ValidityContainer.SafeByCalculation);
                }

                // Returns true once GrossTotal and VatTotal are marked safe, even when
                // net1OrNet2Value was null and no field was filled.
                return true;
            }

            // Reached when no rate matched in either direction or a trained value ruled out the
            // matching rate.
            return false;
        }
    }
}
