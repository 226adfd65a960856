using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Checks that wage, paint, parts and additional-cost sums equal the net total plus the
	/// discount and the Net3 amount, within Config.SumTolerance.
	/// </summary>
	public class TotalsSumsDiscountExpenditures : ValidationBase
	{
		public TotalsSumsDiscountExpenditures()
		{
			Name = "TotalsSumsDiscountExpenditures";
		}

		#region Functionality

		[PreConditionDescription("[NetTotal] [SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [SumDiscount] [Expenditures]", false)]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// NetTotal needs to be larger than 0.99 to avoid "wrong" footing errors to be thrown for carrier positions (no NetTotal + Gross).
			// In carriers cases it is rather likely that additional sums exist (shipping costs, tech costs, etc.), but we do no see them in the NetTotal.
			// For small sums like 0.06 and 0.05 for example, it is rather easy to chose other sums to match as well, thats why we set this limit to 0.99.
			const int MinNetTotal = 1;

			if (container.NetTotal.IsEmpty || container.Net3.IsEmpty || container.SumDiscount.IsEmpty)
				return false;

			// Compared against the integer 1, so a net total of 0.99 is rejected and 1.00 passes.
			if (container.NetTotal.Value < MinNetTotal)
				return false;

			// At least one part sum must be present, otherwise nothing can be added up against the
			// net total.
			if (container.SumWages.IsEmpty && container.SumAdditionalCosts.IsEmpty && container.SumPaint.IsEmpty && container.SumParts.IsEmpty)
				return false;

			return true;
		}


		[ValidationDescription("( [SumWages] + [SumAdditionalCosts] + [SumPaint] + [SumParts] ) - ( [NetTotal] + [SumDiscount] + [Net0] ) = 0 [AND] [NetTotal] <1", true)]
		[CellExampleHeadlineDescription("[SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [NetTotal] [SumDiscount] [Net0] [Tolerance]", false)]
		[CellExampleDescription("[SAFE] (10 +15 +20 +25) -(60 +5 +5) =0; [WRONG] (10 +15 +20 +25) -(70 +5 +5) =-10", false)]
		protected override bool Validate(ValidationInputContainer container)
		{
			var partSums = new List<decimal?>
			               {
			               	container.SumWages.Value
			               	, container.SumPaint.Value
			               	, container.SumParts.Value
			               	, container.SumAdditionalCosts.Value
			               };

			// A null result ends the check as failed rather than treating the missing total as
			// zero.
			decimal? sumOfPartSums = partSums.GetSum();

			if (sumOfPartSums == null)
				return false;

			// Example: parts 10+15+20+25=70, net 60, Net3 5, discount 5 gives a difference of 0,
			// so it passes.
			if (System.Math.Abs(sumOfPartSums.Value - container.NetTotal.Value.GetValueOrDefault() - container.Net3.Value.GetValueOrDefault() - container.SumDiscount.Value.GetValueOrDefault()) > Config.SumTolerance)
				return false;

			container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
			container.Net3.Validity = ValidityContainer.SafeByCalculation;
			container.SumDiscount.Validity = ValidityContainer.SafeByCalculation;
			// Only part sums that were captured are confirmed, so an empty field is never marked
			// as calculated.
			if (!container.SumWages.IsEmpty)
			{
				container.SumWages.Validity = ValidityContainer.SafeByCalculation;
			}

			if (!container.SumPaint.IsEmpty)
			{
				container.SumPaint.Validity = ValidityContainer.SafeByCalculation;
			}

			if (!container.SumParts.IsEmpty)
			{
				container.SumParts.Validity = ValidityContainer.SafeByCalculation;
			}

			if (!container.SumAdditionalCosts.IsEmpty)
			{
				container.SumAdditionalCosts.Validity = ValidityContainer.SafeByCalculation;
			}

			return true;
		}

		/// <summary>
		/// The net total, discount and Net3 are always flagged; part sums are flagged only when
		/// present.
		/// </summary>
		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
			output.NetTotal.MandatoryValidationFailed = true;
			output.SumDiscount.MandatoryValidationFailed = true;
			output.Net3.MandatoryValidationFailed = true;

			if (!output.SumWages.IsEmpty) output.SumWages.MandatoryValidationFailed = true;
			if (!output.SumPaint.IsEmpty) output.SumPaint.MandatoryValidationFailed = true;
			if (!output.SumParts.IsEmpty) output.SumParts.MandatoryValidationFailed = true;
			if (!output.SumAdditionalCosts.IsEmpty) output.SumAdditionalCosts.MandatoryValidationFailed = true;
		}

		#endregion
	}
}
