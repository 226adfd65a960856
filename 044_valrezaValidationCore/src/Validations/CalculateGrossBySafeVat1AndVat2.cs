/*
 * Once every VAT amount that is present (Vat1, Vat2, UsedPartTax) is already safe by calculation,
 * this validation step sums the three nets and the three VAT amounts. It uses those sums to fill
 * or confirm NetTotal, VatTotal and GrossTotal. PreValidationCheck decides whether the step runs,
 * and Validate does the arithmetic and writes the totals in a fixed order.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Learning.Domain.Validation;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Validation.Core.Validations
{
	public class CalculateGrossBySafeVat1AndVat2 : ValidationBase
	{
		public CalculateGrossBySafeVat1AndVat2()
		{
			this.Name = "CalculateGrossBySafeVat1AndVat2";
		}

		/// <summary>
		/// Returns true only when Gross is empty or default, each present VAT amount has validity
		/// SafeByCalculation, at least one VAT amount is present, and the base
		/// GrossTotalEqualNetTotal check is false.
		/// </summary>
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// incorrect if grosstotal is set already
			if (!container.Gross.IsEmpty && !container.Gross.IsNullOrDefault)
			{
				return false;
			}
			else if ((
				(container.Vat1.HasValue && container.Vat1.Validity != ValidityContainer.SafeByCalculation) ||
				(container.Vat2.HasValue && container.Vat2.Validity != ValidityContainer.SafeByCalculation) ||
				(container.UsedPartTax.HasValue && container.UsedPartTax.Validity != ValidityContainer.SafeByCalculation)))
			{
				return false;
			}
			// calc at least one vat
			else if (!container.Vat1.HasValue && !container.Vat2.HasValue && !container.UsedPartTax.HasValue)
			{
				return false;
			}
			// correct if grossTotal != netTotal
			else if(GrossTotalEqualNetTotal(container))
				return false;
			else
				return true;
		}

		protected override bool Validate(ValidationInputContainer container)
		{
			// calculate net, vat, gross
			decimal? net = container.Net1.ValueNotNullOrDefault + container.Net2.ValueNotNullOrDefault + container.Net3.ValueNotNullOrDefault;
			decimal? vat = container.Vat1.ValueNotNullOrDefault + container.Vat2.ValueNotNullOrDefault + container.UsedPartTax.ValueNotNullOrDefault;
			// gross is simply net plus vat; for example, net 100.00 and vat 19.00 give 119.00.
			decimal? gross = net + vat;

			// correct existing and missing gross
			bool correction;
			// Totals are handled in the order net, VAT, gross. The first call that returns false
			// ends the step with false, so any later totals are left untouched, while earlier
			// totals keep what their calls did.
			correction = container.NetTotal.SetValueIfEmptyOrValidateIfSimilar(net, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
			if (!correction) return false;
			correction = container.VatTotal.SetValueIfEmptyOrValidateIfSimilar(vat, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
			if (!correction) return false;
			correction = container.GrossTotal.SetValueIfEmptyOrValidateIfSimilar(gross, Config.ProductTolerance, ValidityContainer.SafeByCalculation);
			if (!correction) return false;
			return true;
		}
	}
}
