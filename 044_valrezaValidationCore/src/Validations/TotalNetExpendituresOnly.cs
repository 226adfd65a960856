using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Mandatory check for invoices where only the Net3 amount applies, so gross, net total and
	/// Net3 must all be equal.
	/// </summary>
	public class TotalNetExpendituresOnly : ValidationBase
	{
		public TotalNetExpendituresOnly()
		{
			Name = "TotalNetExpendituresOnly";
			IsMandatory = true;
		}

		#region Functionality

		[PreConditionDescription("[NetTotal] [Net0] [Gross] ![Vat1] ![Net1] ![Vat2] ![Net2] ![UsedPartTax] ![SumDiscount]", false)]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// All three amounts are compared with each other, so none of them may be missing.
			if (container.NetTotal.IsEmpty || container.Net3.IsEmpty || container.Gross.IsEmpty)
				return false;

			// This means that the gross, total and expenditure net sums are identical, do not post them to the tax rates, but only to expenditures.
			if (!(container.Net1.IsEmpty && container.Net2.IsEmpty && container.Vat1.IsEmpty && container.Vat2.IsEmpty && container.UsedPartTax.IsEmpty) || (container.SumDiscount.IsEmpty == false))
				return false;

			return true;
		}

		[ValidationDescription("[Net0] = [Gross] [AND] [Net0] = [NetTotal]", false)]
		[CellExampleHeadlineDescription("[Gross] [Net0] [NetTotal]", false)]
		[CellExampleDescription("[SAFE] 10 =10 =10; [WRONG] 15 =10 =10", false)]
		protected override bool Validate(ValidationInputContainer container)
		{
			var partSums = new List<decimal?>
			               {
			               	container.Net3.Value
			               };

			// Each of gross and net total must match the single Net3 amount within tolerance; one
			// mismatch fails the check.
			if (!container.Gross.Value.IsSum(partSums, Config.SumTolerance) || !container.NetTotal.Value.IsSum(partSums, Config.SumTolerance))
				return false;

			container.Net3.Validity = ValidityContainer.SafeByCalculation;
			container.Gross.Validity = ValidityContainer.SafeByCalculation;
			container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

			// support vat1 to be zero if certain sums match (gross,nettotal,net0)
			if (!container.Vat1.IsUserInput)
				container.Vat1.Value = 0;

			return true;
		}

		/// <summary>
		/// Sets the failure flags, like the other checks.
		/// </summary>
		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
			output.NetTotal.MandatoryValidationFailed = true;
			output.Net3.MandatoryValidationFailed = true;
			output.Gross.MandatoryValidationFailed = true;
		}

		#endregion
	}
}
