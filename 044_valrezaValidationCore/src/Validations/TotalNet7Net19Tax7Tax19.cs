/*
 * Rule for a two-rate document that already has a net total and no untaxed or used-part amount. It
 * requires Net1, Vat1, Net2, Vat2, Gross and NetTotal, and it rejects a present UsedPartTax or
 * Net3. Validate checks Gross against the four parts and NetTotal against the two nets. It then
 * checks Gross against the rate products from the base or the alternative tax-to-net dictionary.
 * On success it marks all six fields SafeByCalculation and changes no values.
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
	/// Validation class for Validation Rule Set : TotalNet7Net19Tax7Tax19
	/// </summary>
	public class TotalNet7Net19Tax7Tax19 : ValidationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TotalNet7Net19Tax7Tax19" /> class.
		/// </summary>
		public TotalNet7Net19Tax7Tax19()
		{
			Name = "TotalNet7Net19Tax7Tax19";
			IsMandatory = true;
		}

		/// <summary>
		/// Execute the PreCheck.
		/// </summary>
		/// <param name="container"></param>
		/// <returns></returns>
		[PreConditionDescription("[Gross] [NetTotal] [Net1] [Vat1] [Net2] [Vat2] ![Net0] ![UsedPartTax]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			if (container.Net1.IsEmpty || container.Vat1.IsEmpty ||
				container.Gross.IsEmpty || container.NetTotal.IsEmpty || container.Net2.IsEmpty || container.Vat2.IsEmpty)
			{
				return false;
			}

			// Either extra amount would add a part of Gross that the four-part sum below leaves
			// out, so such documents do not qualify.
			if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
			{
				return false;
			}


			return true;
		}

		/// <summary>
		/// Execute the Validation.
		/// </summary>
		/// <param name="container"></param>
		/// <returns></returns>
		[ValidationDescription("[Net1] + [Vat1] + [Net2] + [Vat2] = [Gross] [AND] [Net1] + [Net2] = [NetTotal] [AND] [Net1] * [BaseTaxRate1] + [Net2] * [BaseTaxRate2] = [Gross]")]
		[CellExampleHeadlineDescription("[Net1] [Vat1] [Net2] [Vat2] [Gross] [Net1] [BaseTaxRate1] [Net2] [BaseTaxRate2] [Net1] [Net2] [NetTotal]")]
		[CellExampleDescription("[SAFE] 100 +19 +100 +7 =226= 100 *1.19 +(100 *1.07) 100 +100 =200; [WRONG] 100 +19 +100 +7 =526= 100 *1.19 +(100 *1.07) 100 +100 =205")]
		protected override bool Validate(ValidationInputContainer container)
		{
			// Example: 100 + 19 + 100 + 7 = 226 for Gross.
			List<decimal?> grossParts = new List<decimal?> { container.Vat1.Value, container.Net1.Value, container.Net2.Value, container.Vat2.Value };
			// Example: 100 + 100 = 200 for NetTotal; a NetTotal of 205 fails here.
			List<decimal?> netParts = new List<decimal?> { container.Net1.Value, container.Net2.Value };
			// The two sums are joined with &&, so the dictionaries are built only when both plain
			// additions hold.
			if(container.Gross.Value.IsSum(grossParts, Config.SumTolerance) && container.NetTotal.Value.IsSum(netParts, Config.SumTolerance))
			{
				// The third argument is true, as in NoTotalNetTax19Tax7; the second build adds a
				// final true and is kept as the alternative.
				Dictionary<decimal?, decimal?> taxNetDictionary = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, true);
				Dictionary<decimal?, decimal?> alternativeTaxNetDictionary = ValidationDictionaryHelper.CreateTaxNetDictionary(Config, container, true, true);

				// Example: 100 * 1.19 + 100 * 1.07 = 226 matches Gross, with rounding and
				// ProductTolerance taken from Config.
				if (container.Gross.Value.HasVatRatio(taxNetDictionary, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance) ||
					container.Gross.Value.HasVatRatio(alternativeTaxNetDictionary, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
				{
					container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Net1.Validity = ValidityContainer.SafeByCalculation;
					container.Net2.Validity = ValidityContainer.SafeByCalculation;
					container.Vat2.Validity = ValidityContainer.SafeByCalculation;
					container.Gross.Validity = ValidityContainer.SafeByCalculation;
					return true;
				}
			}

			// This is reached when a sum fails or neither dictionary fits; no validity is changed.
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
