/*
 * Rule for a document that already carries a net total alongside two taxed net amounts and an
 * untaxed Net3. It requires all of Net1, Vat1, Net2, Vat2, Net3, Gross and NetTotal to be present.
 * Validate checks the five parts against Gross and the three nets against NetTotal. It then checks
 * the rate products through the base or the alternative tax-to-net dictionary. On success it only
 * raises validity on fields and writes no values, because NetTotal is given rather than derived.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Helper;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Validation class for Validation Rule Set : TotalNet7Net19Net0Tax7Tax19
	/// </summary>
	public class TotalNet7Net19Net0Tax7Tax19 : ValidationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TotalNet7Net19Net0Tax7Tax19" /> class.
		/// </summary>
		public TotalNet7Net19Net0Tax7Tax19()
		{
			Name = "TotalNet7Net19Net0Tax7Tax19";
			IsMandatory = true;
		}

		/// <summary>
		/// Execute the PreCheck.
		/// </summary>
		/// <param name="container"></param>
		/// <returns></returns>
		[PreConditionDescription("[Gross] [NetTotal] [Net1] [Vat1] [Net2] [Vat2] [Net0]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// Every listed field must be present; UsedPartTax is not checked, so it neither
			// enables nor blocks this rule.
			bool preconditionsMet = !container.Net1.IsEmpty && !container.Vat1.IsEmpty &&
				!container.Gross.IsEmpty  && !container.NetTotal.IsEmpty && !container.Net3.IsEmpty && !container.Net2.IsEmpty && !container.Vat2.IsEmpty;
			return preconditionsMet;
		}

		/// <summary>
		/// Execute the Validation.
		/// </summary>
		/// <param name="container"></param>
		/// <returns></returns>
		[ValidationDescription("[Net1] + [Vat1] + [Net2] + [Vat2] + [Net0] = [Gross] [AND] [Net1] + [Net2] + [Net0] = [NetTotal] [AND] [Net1] * [BaseTaxRate1] + [Net2] * [BaseTaxRate2] + [Net0] * [BaseTaxRate0] = [Gross]", true)]
		[CellExampleHeadlineDescription("[Net1] [Vat1] [Net2] [Vat2] [Net0] [Gross] [Net1] [BaseTaxRate1] [Net2] [BaseTaxRate2] [Net0] [BaseTaxRate0] [Net1] [Net2] [Net0] [NetTotal]")]
		[CellExampleDescription("[SAFE] 100 +19 +100 +7 +5 =231= 100 *1.19 +(100 *1.07) +(5 *1.00) 100 +100 +5 =205; [WRONG] 100 +19 +100 +7 +5 =526= 100 *1.19 +(100 *1.07) +(5 *1.00) 100 +100 +5 =205")]
		protected override bool Validate(ValidationInputContainer container)
		{
			// The order in the list carries no meaning, because IsSum compares Gross against the
			// total of all five parts within SumTolerance. Example: 100 + 19 + 100 + 7 + 5 = 231.
			List<decimal?> grossParts = new List<decimal?> { container.Vat1.Value, container.Net1.Value, container.Net2.Value, container.Vat2.Value, container.Net3.Value };
			// Example: 100 + 100 + 5 = 205 must match NetTotal; both sums must hold before the
			// rate dictionaries are built.
			List<decimal?> netParts = new List<decimal?> { container.Net1.Value, container.Net2.Value, container.Net3.Value };
			if(container.Gross.Value.IsSum(grossParts, Config.SumTolerance) && container.NetTotal.Value.IsSum(netParts, Config.SumTolerance))
			{
				// Here the third argument is false, where the two-rate rules without Net3 pass
				// true; the call with a final true gives the alternative dictionary.
				Dictionary<decimal?, decimal?> taxNetDictionary = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, false);
				Dictionary<decimal?, decimal?> alternativeTaxNetDictionary = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, false, true);
				// Example: 100 * 1.19 + 100 * 1.07 + 5 * 1.00 = 119 + 107 + 5 = 231, matching
				// Gross.
				if (container.Gross.Value.HasVatRatio(taxNetDictionary, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
					container.Gross.Value.HasVatRatio(alternativeTaxNetDictionary, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
				{
					// No value is written; the given NetTotal is only confirmed by the net sum
					// above, so only validities change.
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Gross.Validity = ValidityContainer.SafeByCalculation;
					container.Net1.Validity = ValidityContainer.SafeByCalculation;
					container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					container.Net2.Validity = ValidityContainer.SafeByCalculation;
					container.Vat2.Validity = ValidityContainer.SafeByCalculation;

					return true;
				}
			}
			// A Gross of 526 against parts totalling 231 fails the first sum and ends here with no
			// field changed.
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
			output.Net2.MandatoryValidationFailed = true;
			output.Vat2.MandatoryValidationFailed = true;
		}
	}
}
