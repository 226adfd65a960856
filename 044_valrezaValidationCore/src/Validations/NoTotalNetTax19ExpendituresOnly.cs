using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Validation class for Validation Rule Set : NoTotalNetTax19ExpendituresOnly
	/// </summary>
	public class NoTotalNetTax19ExpendituresOnly : ValidationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NoTotalNetTax19ExpendituresOnly" /> class.
		/// </summary>
		public NoTotalNetTax19ExpendituresOnly()
		{
			// The rule name is kept verbatim so that it matches the rule set named in the class
			// summary.
			Name = "NoTotalNetTax19ExpendituresOnly";
			IsMandatory = true;
		}

		[PreConditionDescription("![NetTotal] [Gross] [Net1] ![Vat1] ![Net2] ![Vat2] ![UsedPartTax] [Net0] ![SumDiscount]")]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// This rule requires Net1, Gross and Net3, and it requires NetTotal to be empty.
			if (container.Net1.IsEmpty || container.Gross.IsEmpty || container.Net3.IsEmpty || !container.NetTotal.IsEmpty)
			{
				return false;
			}

			// Any tax, second net amount, used-part tax or discount means the invoice is not
			// exempt-only, so the rule does not apply.
			if (!container.SumDiscount.IsEmpty ||
				!container.Net2.IsEmpty || !container.Vat2.IsEmpty ||
				!container.Vat1.IsEmpty ||
				!container.UsedPartTax.IsEmpty)
			{
				return false;
			}


			return true;
		}

		[ValidationDescription("[Net0] = [Gross] [AND] [Net0] = [Net1]")]
		[CellExampleHeadlineDescription("[Gross] [Net0] [Net1]")]
		[CellExampleDescription("[SAFE] 5 =5= 5; [WRONG] 100 =10= 90")]
		protected override bool Validate(ValidationInputContainer container)
		{
			// The single-element list turns IsSum into an equality check within SumTolerance.
			// Example: Gross 5 = Net3 5 = Net1 5.
			List<decimal?> exemptParts = new List<decimal?> { container.Net3.Value};
			if(container.Gross.Value.IsSum(exemptParts, Config.SumTolerance) && container.Net1.Value.IsSum(exemptParts, Config.SumTolerance))
			{
				container.Net3.Validity = ValidityContainer.SafeByCalculation;
				container.Gross.Validity = ValidityContainer.SafeByCalculation;
				if (!container.NetTotal.IsUserInput)
				{
					container.NetTotal.Value = container.Net1.Value;
					container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
				}
				// Net1 is cleared after matching because the amount is held in Net3.
				container.Net1.Value = null;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Sets the mandatory fields failed.
		/// </summary>
		/// <param name="output">The output.</param>
		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
			// Like the other rules, this one sets the flags to true.
			output.Net1.MandatoryValidationFailed = true;
			output.Net3.MandatoryValidationFailed = true;
			output.Gross.MandatoryValidationFailed = true;
		}
	}
}
