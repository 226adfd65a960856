/*
 * Rule for a document with one taxed net amount, an untaxed amount in Net3 and no net total. It
 * requires Net1, Vat1, Gross and Net3, and it rejects a present NetTotal or UsedPartTax. Validate
 * checks that Gross is the sum of Vat1, Net1, Net3 and NoDecimalPlaceDiffValue. It also checks
 * that Gross fits Net1 times a rate 1 factor plus those last two amounts. On success the inputs
 * are marked SafeByCalculation, and NetTotal becomes Net1 plus Net3 unless the user entered it.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Validation class for Validation Rule Set : NoTotalNetTax19Expenditures
	/// </summary>
	public class NoTotalNetTax19Expenditures : ValidationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NoTotalNetTax19Expenditures" /> class.
		/// </summary>
		public NoTotalNetTax19Expenditures()
		{
			Name = "NoTotalNetTax19Expenditures";
			IsMandatory = true;
		}

		[PreConditionDescription("![NetTotal] [Gross] [Net1] [Vat1] ![UsedPartTax] [Net0]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// Net3 is required here, while NoTotalNetTax19 requires it to be empty, so a document
			// passes the precheck of at most one of the two.
			if (container.Net1.IsEmpty || container.Vat1.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || !container.NetTotal.IsEmpty)
			{
				return false;
			}

			// A used-part tax amount is not among the parts summed below, so its presence excludes
			// the document.
			if (!container.UsedPartTax.IsEmpty)
			{
				return false;
			}


			return true;
		}

		[ValidationDescription("[Net1] + [Vat1] + [Net0] = [Gross] [AND] [Net1] * [BaseTaxRate1] + [Net0] = [Gross] [THEN] [Net1] + [Net0] = [NetTotal]")]
		[CellExampleHeadlineDescription("[Net1] [Vat1] [Net0] [Gross] [Net1] [BaseTaxRate1] [Net0] [Net1] [Net0] [NetTotal]")]
		[CellExampleDescription("[SAFE] 100 +19 +5 =124= 100 *1.19 +5 100 +5 =105; [WRONG] 100 +19 +10 =149= 100 *1.19 +10 100 +10 =0")]
		protected override bool Validate(ValidationInputContainer container)
		{
			// NoDecimalPlaceDiffValue is added as a fourth part, and its value may be null, as the
			// check further down shows; example 100 + 19 + 5 = 124.
			List<decimal?> grossParts = new List<decimal?> { container.Vat1.Value, container.Net1.Value, container.Net3.Value, container.NoDecimalPlaceDiffValue.Value };
			if(container.Gross.Value.IsSum(grossParts, Config.SumTolerance))
			{
				// Net3 and the difference value go in as a separate list so they are added without
				// being multiplied: 100 * 1.19 + 5 = 124, compared with Gross within
				// ProductTolerance.
				if (
					container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AsFactor, new List<decimal?> { container.Net3.Value, container.NoDecimalPlaceDiffValue.Value }, 
						Config.RoundProduct, Config.RoundProductDecimals, 
						RoundingMode.Normal, Config.ProductTolerance) ||
					container.Gross.Value.HasVatRatio(container.Net1.Value, Config.BaseTaxRate1AlternativeAsFactor, new List<decimal?> { container.Net3.Value, container.NoDecimalPlaceDiffValue.Value }, 
						Config.RoundProduct, Config.RoundProductDecimals, 
						RoundingMode.Normal, Config.ProductTolerance))
				{
					container.Vat1.Validity = ValidityContainer.SafeByCalculation;
					container.Gross.Validity = ValidityContainer.SafeByCalculation;
					container.Net1.Validity = ValidityContainer.SafeByCalculation;
					container.Net3.Validity = ValidityContainer.SafeByCalculation;
					if (!container.NetTotal.IsUserInput)
					{
						container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
						// NetTotal is Net1 plus Net3 and leaves out the difference value: 100 + 5
						// = 105.
						container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
						container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
					}

					// The difference value is optional, so its validity is raised only when it
					// holds a value.
					if (container.NoDecimalPlaceDiffValue.Value != null)
					{
						container.NoDecimalPlaceDiffValue.Validity = ValidityContainer.SafeByCalculation;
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
			output.Net3.MandatoryValidationFailed = true;
			output.NetTotal.MandatoryValidationFailed = true;
		}
	}
}
