/*
 * Rule for a document with two taxed net amounts and no net total. It needs Net1, Vat1, Net2, Vat2
 * and Gross, with NetTotal empty. It checks that Gross is the sum of the four amounts and that it
 * matches the nets multiplied by their rate factors. The factors come from two tax-to-net
 * dictionaries built by ValidationDictionaryHelper, a base one and an alternative one, and a match
 * with either is enough. On success all five inputs become SafeByCalculation, and NetTotal is set
 * to Net1 plus Net2 unless the user entered it.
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
	/// Validation class for Validation Rule Set : NoTotalNetTax19Tax7
	/// </summary>
	public class NoTotalNetTax19Tax7 : ValidationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NoTotalNetTax19Tax7" /> class.
		/// </summary>
		public NoTotalNetTax19Tax7()
		{
			Name = "NoTotalNetTax19Tax7";
			IsMandatory = true;
		}

		[PreConditionDescription("![NetTotal] [Gross] [Net1] [Vat1] [Net2] [Vat2]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// Unlike the single-rate rules, this precheck does not look at UsedPartTax or Net3, so
			// their presence neither enables nor blocks this rule.
			if (container.Net1.IsEmpty || container.Vat1.IsEmpty ||
				container.Gross.IsEmpty ||
				container.Vat2.IsEmpty || container.Net2.IsEmpty || !container.NetTotal.IsEmpty)
			{
				return false;
			}

			return true;
		}

		[ValidationDescription("[Net1] + [Vat1] + [Net2] + [Vat2] = [Gross] [AND] ( [Net1] * [BaseTaxRate1] ) + ( [Net2] * [BaseTaxRate2] ) = [Gross] [THEN] [Net1] + [Net2] = [NetTotal]")]
		[CellExampleHeadlineDescription("[Net1] [Vat1] [Net2] [Vat2] [Gross] [Net1] [BaseTaxRate1] [Net2] [BaseTaxRate2] [Net1] [Net2] [NetTotal]")]
		[CellExampleDescription("[SAFE] 100 +19 +100 +7 =226= (100 *1.19) +(100 *1.07) 100 +100 =200; [WRONG] 100 +99 +100 +7 =226= (100 *1.19) +(100 *1.07) 100 +100 =0")]
		protected override bool Validate(ValidationInputContainer container)
		{
			// Example: 100 + 19 + 100 + 7 = 226; a Vat1 of 99 breaks this sum, and the rule fails
			// before any rate check.
			List<decimal?> grossParts = new List<decimal?> { container.Vat1.Value, container.Net1.Value, container.Vat2.Value, container.Net2.Value };
			if(container.Gross.Value.IsSum(grossParts, Config.SumTolerance))
			{
				// Both dictionaries are built from the same Config and container; the second call
				// differs only by its final true argument and is kept as the alternative.
				Dictionary<decimal?, decimal?> taxNetDictionary = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, true);
				Dictionary<decimal?, decimal?> alternativeTaxNetDictionary = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, true, true);
				// Example: 100 * 1.19 + 100 * 1.07 = 119 + 107 = 226, compared with Gross under
				// the rounding and ProductTolerance settings.
				if (container.Gross.Value.HasVatRatio(taxNetDictionary, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
					container.Gross.Value.HasVatRatio(alternativeTaxNetDictionary, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
				{
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Gross.Validity = ValidityContainer.SafeByCalculation;
					container.Net1.Validity = ValidityContainer.SafeByCalculation;
					container.Net2.Validity = ValidityContainer.SafeByCalculation;
					container.Vat2.Validity = ValidityContainer.SafeByCalculation;
					if (!container.NetTotal.IsUserInput)
					{
						// Example: 100 + 100 = 200, written to both Value and CalculatedValue.
						container.NetTotal.Value = container.Net2.Value + container.Net1.Value;
						container.NetTotal.CalculatedValue = container.Net2.Value + container.Net1.Value;
						container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					}
					return true;
				}
			}
			// This is reached when the sum fails or neither dictionary fits Gross; no field is
			// changed in that case.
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
