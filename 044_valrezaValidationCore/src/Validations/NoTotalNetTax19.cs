/*
 * Rule for a single-rate document without a net total. It applies when Net1, Vat1 and Gross are
 * present and NetTotal, UsedPartTax and Net3 are all empty. It then checks that Gross is Net1 plus
 * Vat1 and that Gross fits Net1 times either rate 1 factor. On a match the three inputs are marked
 * SafeByCalculation, and NetTotal is filled from Net1 unless the user entered it.
 * SetMandatoryFieldsFailed flags the same three fields plus NetTotal.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Validation class for Validation Rule Set : NoTotalNetTax19
	/// </summary>
	public class NoTotalNetTax19 : ValidationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NoTotalNetTax19" /> class.
		/// </summary>
		public NoTotalNetTax19()
		{
			Name = "NoTotalNetTax19";
			IsMandatory = true;
		}

		[PreConditionDescription("![NetTotal] [Gross] [Net1] [Vat1] ![UsedPartTax] ![Net0]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// Any missing input, or a NetTotal that already has a value, makes this rule not
			// apply, since this rule derives NetTotal itself.
			if (container.Net1.IsEmpty || container.Vat1.IsEmpty ||
				container.Gross.IsEmpty || !container.NetTotal.IsEmpty)
			{
				return false;
			}

			// A used-part tax or a Net3 amount would be a further part of Gross that the two-part
			// sum below leaves out, so such documents are excluded.
			if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
			{
				return false;
			}

			return true;
		}

		[ValidationDescription("[Net1] + [Vat1] = [Gross] [AND] [Net1] * [BaseTaxRate1] = [Gross] [THEN] [Net1] = [NetTotal]")]
		[CellExampleHeadlineDescription("[Net1] [Vat1] [Gross] [Net1] [BaseTaxRate1] [Net1] [NetTotal]")]
		[CellExampleDescription("[SAFE] 100 +19 =119= 100 *1.19 100 =100; [WRONG] 100 +19 =149= 100 *1.19 100 =0")]
		protected override bool Validate(ValidationInputContainer container)
		{
			// The order of the parts does not matter for the sum; with the example amounts 100 and
			// 19 the expected Gross is 119.
			List<decimal?> grossParts = new List<decimal?> { container.Vat1.Value, container.Net1.Value };
			if (container.Gross.Value.IsSum(grossParts, Config.SumTolerance))
			{
				// The base rate 1 factor is tried first, then the alternative one; example 100 *
				// 1.19 = 119 against a Gross of 119, with rounding and ProductTolerance taken from
				// Config.
				if (
					container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
					container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
				{
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Gross.Validity = ValidityContainer.SafeByCalculation;
					container.Net1.Validity = ValidityContainer.SafeByCalculation;
					// A NetTotal typed by the user is kept unchanged and its validity is not
					// raised; only the three inputs above are marked.
					if (!container.NetTotal.IsUserInput)
					{
						// Value and CalculatedValue both take Net1, so with Net1 100 the net total
						// becomes 100.
						container.NetTotal.Value = container.Net1.Value;
						container.NetTotal.CalculatedValue = container.Net1.Value;
						container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					}

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the mandatory fields failed.
		/// </summary>
		/// <param name="output">The output.</param>
		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
			output.Vat1.MandatoryValidationFailed = true;
			output.Gross.MandatoryValidationFailed = true;
			output.Net1.MandatoryValidationFailed = true;
			output.NetTotal.MandatoryValidationFailed = true;
		}
	}
}
