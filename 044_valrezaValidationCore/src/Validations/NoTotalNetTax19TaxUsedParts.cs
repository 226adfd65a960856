/*
 * Rule for a single-rate document whose Gross also contains a UsedPartTax amount and which has no
 * net total. It requires Net1, Vat1, UsedPartTax and Gross, and it rejects a present NetTotal or
 * Net3. It checks that Gross is Vat1 plus UsedPartTax plus Net1, and that Gross fits Net1 times a
 * rate 1 factor plus UsedPartTax. On success the four inputs become SafeByCalculation, and
 * NetTotal is set to Net1 alone unless the user entered it.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Validation class for Validation Rule Set : NoTotalNetTax19TaxUsedParts
	/// </summary>
	public class NoTotalNetTax19TaxUsedParts : ValidationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NoTotalNetTax19TaxUsedParts" /> class.
		/// </summary>
		public NoTotalNetTax19TaxUsedParts()
		{
			Name = "NoTotalNetTax19TaxUsedParts";
			IsMandatory = true;
		}

		[PreConditionDescription("![NetTotal] [Gross] [Net1] [Vat1] [UsedPartTax] ![Net0]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// UsedPartTax is required here, while NoTotalNetTax19 requires it to be empty.
			if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.UsedPartTax.IsEmpty || 
				container.Gross.IsEmpty || !container.NetTotal.IsEmpty)
			{
				return false;
			}

			// A Net3 amount would be a further part of Gross that neither check below includes.
			if (!container.Net3.IsEmpty)
			{
				return false;
			}

			return true;
		}

		[ValidationDescription("[Net1] + [Vat1] + [UsedPartTax] = [Gross] [AND] [Net1] * [BaseTaxRate1] + [UsedPartTax] = [Gross] [THEN] [Net1] = [NetTotal]")]
		[CellExampleHeadlineDescription("[Net1] [Vat1] [UsedPartTax] [Gross] [Net1] [BaseTaxRate1] [UsedPartTax] [Net1] [NetTotal]")]
		[CellExampleDescription("[SAFE] 100 +19 +10 =129= 100 *1.19 +10 100 =100; [WRONG] 100 +99 +100 +7 =226= 100 *1.19 100 =0")]
		protected override bool Validate(ValidationInputContainer container)
		{
			// Example: 100 + 19 + 10 = 129.
			List<decimal?> grossParts = new List<decimal?> { container.Vat1.Value, container.UsedPartTax.Value, container.Net1.Value };
			if(container.Gross.Value.IsSum(grossParts, Config.SumTolerance))
			{
				// UsedPartTax is passed as an amount added outside the multiplication: 100 * 1.19
				// + 10 = 129. The alternative rate 1 factor is tried if the base one fails.
				if (
					container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals,
						RoundingMode.Normal, Config.ProductTolerance) ||
					container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals,
						RoundingMode.Normal, Config.ProductTolerance))
				{
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Gross.Validity = ValidityContainer.SafeByCalculation;
					container.Net1.Validity = ValidityContainer.SafeByCalculation;
					container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
					if (!container.NetTotal.IsUserInput)
					{
						// NetTotal leaves out UsedPartTax: with Net1 100 and UsedPartTax 10 it
						// becomes 100, not 110.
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
			output.Net1.MandatoryValidationFailed = true;
			output.Gross.MandatoryValidationFailed = true;
			output.UsedPartTax.MandatoryValidationFailed = true;
			output.NetTotal.MandatoryValidationFailed = true;
		}
	}
}
