using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Checks that the part sums equal the net total plus the discount and goodwill, within
	/// Config.SumTolerance.
	/// </summary>
	public class TotalsSumsDiscountGoodwill : ValidationBase
	{
		public TotalsSumsDiscountGoodwill()
		{
			Name = "TotalsSumsDiscountGoodwill";
		}
		#region Functionality

		[PreConditionDescription("[NetTotal] [SumGoodwill] [SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [SumDiscount]", false)]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// NetTotal needs to be larger than 0.99 to avoid "wrong" footing errors to be thrown for carrier positions (no NetTotal + Gross).
			// In carriers cases it is rather likely that additional sums exist (shipping costs, tech costs, etc.), but we do no see them in the NetTotal.
			// For small sums like 0.06 and 0.05 for example, it is rather easy to chose other sums to match as well, thats why we set this limit to 0.99.
			const int MinNetTotal = 1;

			// Goodwill and discount must both be captured, because both are subtracted in the
			// comparison.
			if (container.NetTotal.IsEmpty || container.SumGoodwill.IsEmpty || container.SumDiscount.IsEmpty)
				return false;

			// Compared against the integer 1, so net totals below 1 are skipped.
			if (container.NetTotal.Value < MinNetTotal)
				return false;

			// At least one part sum is required for the comparison to mean anything.
			if (container.SumWages.IsEmpty && container.SumAdditionalCosts.IsEmpty && container.SumPaint.IsEmpty && container.SumParts.IsEmpty)
				return false;

			return true;
		}

		[ValidationDescription("( [SumWages] + [SumAdditionalCosts] + [SumPaint] + [SumParts] ) - ( [NetTotal] + [SumDiscount] + [SumGoodwill] ) = 0 [AND] [NetTotal] <1", true)]
		[CellExampleHeadlineDescription("[SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [NetTotal] [SumDiscount] [SumGoodwill] [Tolerance]", false)]
		[CellExampleDescription("[SAFE] (10 +15 +20 +25) -(60 +5 +5) =0; [WRONG] (10 +15 +20 +25) -(70 +5 +5) =0", false)]
		protected override bool Validate(ValidationInputContainer container)
		{
			var partSums = new List<decimal?>
			               {
			               	container.SumWages.Value
			               	, container.SumPaint.Value
			               	, container.SumParts.Value
			               	, container.SumAdditionalCosts.Value
			               };

			decimal? sumOfPartSums = partSums.GetSum();

			// A null part sum total fails the check instead of counting as zero.
			if (sumOfPartSums == null)
				return false;

			// Example: parts 70, net 60, goodwill 5, discount 5 leaves a difference of 0, so it
			// passes.
			if (System.Math.Abs(sumOfPartSums.Value - container.NetTotal.Value.GetValueOrDefault() - container.SumGoodwill.Value.GetValueOrDefault() - container.SumDiscount.Value.GetValueOrDefault()) > Config.SumTolerance)
				return false;

			container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
			container.SumGoodwill.Validity = ValidityContainer.SafeByCalculation;
			container.SumDiscount.Validity = ValidityContainer.SafeByCalculation;
			// Empty part sums keep their validity; only captured ones are confirmed.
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
		/// The fields in the equation are always flagged; absent part sums are left alone.
		/// </summary>
		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
			output.NetTotal.MandatoryValidationFailed = true;
			output.SumDiscount.MandatoryValidationFailed = true;
			output.SumGoodwill.MandatoryValidationFailed = true;

			if (!output.SumWages.IsEmpty) output.SumWages.MandatoryValidationFailed = true;
			if (!output.SumPaint.IsEmpty) output.SumPaint.MandatoryValidationFailed = true;
			if (!output.SumParts.IsEmpty) output.SumParts.MandatoryValidationFailed = true;
			if (!output.SumAdditionalCosts.IsEmpty) output.SumAdditionalCosts.MandatoryValidationFailed = true;
		}

		#endregion
	}
}
