/*
 * Validates a total where a single tax rate applies: gross must equal net total plus the first VAT
 * amount, and gross over net must fit one of two configured rate factors. PreValidationCheck only
 * lets it run when net total, Vat1 and gross are present and Net1, Net2, Vat2, UsedPartTax and
 * Net3 are all empty. On success, Validate marks the three inputs safe and fills Net1 and VatTotal
 * from net total and Vat1. SetMandatoryFieldsFailed flags those five fields.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	public class TotalNetTax19 : ValidationBase
	{
		public TotalNetTax19()
		{
			Name = "TotalNetTax19";
			IsMandatory = true;
		}
		#region Functionality

		[PreConditionDescription("[NetTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] ![UsedPartTax] ![Net0]", false)]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			if (!container.NetTotal.IsEmpty && (!container.Vat1.IsEmpty) && (!container.Gross.IsEmpty) && (container.Net1.IsEmpty) && (container.Vat2.IsEmpty) && (container.Net2.IsEmpty) && (container.UsedPartTax.IsEmpty) && (container.Net3.IsEmpty))
			{
				return true;
			}

			return false;
		}

		[ValidationDescription("[NetTotal] + [VatTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] = [Gross]", false)]
		[CellExampleHeadlineDescription("[NetTotal] [VatTotal] [Gross] [NetTotal] [BaseTaxRate1]", false)]
		[CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19; [WRONG] 100 +19 =149= 100 *1.19", false)]
		protected override bool Validate(ValidationInputContainer container)
		{
			// NoDecimalPlaceDiffValue is added as an extra part so a gross that differs by that
			// rounding amount still counts as the sum.
			var partSums = new List<decimal?>
			{
				container.Vat1.Value,
				container.NetTotal.Value,
				// tolerance for multiple decimals
				container.NoDecimalPlaceDiffValue.Value
			};

			if (container.Gross.Value.IsSum(partSums, Config.SumTolerance))
			{
				// remove additional diff value for rate calculation
				var calcGross = container.NoDecimalPlaceDiffValue.Value != null ? container.Gross.Value - container.NoDecimalPlaceDiffValue.Value : container.Gross.Value;
				// The ratio test uses gross minus the diff value. For example, gross 119.01 with
				// diff 0.01 gives 119.00, which matches net 100 at a factor of 1.19. If either
				// configured factor matches, the check passes.
				if (calcGross.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
					calcGross.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
				{
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Gross.Validity = ValidityContainer.SafeByCalculation;
					container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					// Values the user entered are kept. Only a missing or recognised Net1 is
					// replaced by net total.
					if (!container.Net1.IsUserInput)
					{
						container.Net1.Value = container.NetTotal.Value;
						container.Net1.CalculatedValue = container.NetTotal.Value;
						container.Net1.Validity = ValidityContainer.SafeByCalculation;
					}

					if (!container.VatTotal.IsUserInput)
					{
						container.VatTotal.Value = container.Vat1.Value;
						container.VatTotal.CalculatedValue = container.Vat1.Value;
						container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
					}

					return true;
				}
			}
			// Reached when the sum or both ratio tests fail. No field is changed.
			return false;
		}

		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
			output.Vat1.MandatoryValidationFailed = true;
			output.NetTotal.MandatoryValidationFailed = true;
			output.Net1.MandatoryValidationFailed = true;
			output.Gross.MandatoryValidationFailed = true;
			output.VatTotal.MandatoryValidationFailed = true;
		}

		#endregion
	}
}
