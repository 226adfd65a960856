/*
 * Derives the VAT split once GrossTotal and NetTotal are both safe. It takes Net3 (and any
 * NoDecimalPlaceDiffValue) off Gross and NetTotal, asks TaxRateCalculator for a configured rate
 * that fits, and cross-checks that rate. It then writes the taxed net and VAT into the fields for
 * that rate and sets the other Net1/Net2 and Vat1/Vat2 to zero. VatTotal is filled if it is empty
 * and marked safe when it agrees with the computed VAT.
 */
using System;

using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Domain.Validation;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Validation.Core.Validations
{
	public class CalculateMissingValuesBySafeValues : ValidationBase
	{
		public CalculateMissingValuesBySafeValues()
		{
			this.Name = "CalculateMissingValuesBySafeValues";
		}

		/// <summary>
		/// Only requires Gross and NetTotal to be non-empty; whether GrossTotal and NetTotal are
		/// safe is checked later, in Validate.
		/// </summary>
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// incorrect if gross or net is not set
			if (container.Gross.IsEmpty ||
				container.NetTotal.IsEmpty)
			{
				return false;
			}
			return true;
		}

		protected override bool Validate(ValidationInputContainer container)
		{
			bool changedSafeAmounts = container.GrossTotal.IsSafe && container.NetTotal.IsSafe;

			if (!changedSafeAmounts)
				return false;
			else
			{
				decimal? normalVat, taxedNet, taxedVat;
				if (container.NoDecimalPlaceDiffValue.Value.HasValue)
				{

					normalVat = ((container.Gross.Value - container.NoDecimalPlaceDiffValue.Value) - container.Net3.ValueNotNullOrDefault);

					taxedNet = (container.NetTotal.Value - container.NoDecimalPlaceDiffValue.Value) - container.Net3.ValueNotNullOrDefault;
				}
				else
				{
					normalVat = container.Gross.Value - container.Net3.ValueNotNullOrDefault;
					taxedNet = (container.NetTotal.Value) - container.Net3.ValueNotNullOrDefault;
				}
				// For example, Gross 119.00, NetTotal 100.00, Net3 0 and no diff value give
				// normalVat 119.00, taxedNet 100.00 and taxedVat 19.00. Note that normalVat holds
				// a gross amount here, not a VAT.
				taxedVat = normalVat - taxedNet;

				decimal? taxRate = TaxRateCalculator.CalcTaxRateByNetAndGrossTotal(taxedNet, normalVat, Config.TaxRates);
				if (taxRate.HasValue)
				{
					// Cross-check: the net rebuilt from taxedVat and the found rate must lie
					// within ProductTolerance of taxedNet, ignoring sign; otherwise nothing is
					// written and the step returns false.
					decimal? calcTaxedNet = TaxRateCalculator.CalcNetByVatAndTaxRate(taxedVat, taxRate);
					if (!calcTaxedNet.IsSimilarWithoutSign(taxedNet, Config.ProductTolerance))
						return false;

					// A null field skips that side. When a field is returned, whichever of
					// Net1/Net2 (or Vat1/Vat2) it is not gets zero with zero tolerance, so the
					// whole amount sits on the field for the matched rate.
					var net = container.GetNetFieldForTaxRate(taxRate, Config);
					var vat = container.GetVatFieldForTaxRate(taxRate, Config);
					if (net != null)
					{
						net.SetValueIfEmptyOrValidateIfSimilar(taxedNet, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
						if (!net.Equals(container.Net1))
						{
							container.Net1.SetValueIfEmptyOrValidateIfSimilar((decimal?)Decimal.Zero, Decimal.Zero, ValidityContainer.SafeByCalculation);
						}
						if (!net.Equals(container.Net2))
						{
							container.Net2.SetValueIfEmptyOrValidateIfSimilar((decimal?)Decimal.Zero, Decimal.Zero, ValidityContainer.SafeByCalculation);
						}
					}
					if (vat != null)
					{
						vat.SetValueIfEmptyOrValidateIfSimilar(taxedVat, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
						if (!vat.Equals(container.Vat1))
						{
							container.Vat1.SetValueIfEmptyOrValidateIfSimilar((decimal?)Decimal.Zero, Decimal.Zero, ValidityContainer.SafeByCalculation);
						}
						if (!vat.Equals(container.Vat2))
						{
							container.Vat2.SetValueIfEmptyOrValidateIfSimilar((decimal?)Decimal.Zero, Decimal.Zero, ValidityContainer.SafeByCalculation);
						}
					}
				}

				// An existing VatTotal keeps its value; it is only marked safe if it matches the computed VAT.
				if (container.VatTotal.IsEmpty)
				{
					container.VatTotal.SetValue(taxedVat);
				}

				// changedSafeAmounts is always true at this point, because the false case has
				// already returned.
				if (changedSafeAmounts && container.VatTotal.Value.IsSimilarWithoutSign(taxedVat, Config.ProductTolerance))
				{
					container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
				}

				// The result is false on every path, including after fields were filled above.
				return false;
			}

		}
	}
}
