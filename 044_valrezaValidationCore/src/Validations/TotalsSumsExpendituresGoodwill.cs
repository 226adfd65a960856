using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
	/// <summary>
	/// Checks that the part sums equal the net total plus Net3 and goodwill, within
	/// Config.SumTolerance.
	/// </summary>
	public class TotalsSumsExpendituresGoodwill : ValidationBase
	{
		public TotalsSumsExpendituresGoodwill()
		{
			Name = "TotalsSumsExpendituresGoodwill";
		}

		#region Functionality

		[PreConditionDescription("[NetTotal] [SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [SumGoodwill] [Expenditures]", false)]
		protected override bool PreValidationCheck(ValidationInputContainer container)
		{
			// NetTotal needs to be larger than 0.99 to avoid "wrong" footing errors to be thrown for carrier positions (no NetTotal + Gross).
			// In carriers cases it is rather likely that additional sums exist (shipping costs, tech costs, etc.), but we do no see them in the NetTotal.
			// For small sums like 0.06 and 0.05 for example, it is rather easy to chose other sums to match as well, thats why we set this limit to 0.99.
			const int MinNetTotal = 1;

			// Net3 and goodwill must both be present because each is subtracted in the comparison.
			if (container.NetTotal.IsEmpty || container.Net3.IsEmpty || container.SumGoodwill.IsEmpty)
				return false;

			// Net totals below the integer 1 are skipped.
			if (container.NetTotal.Value < MinNetTotal)
				return false;

			// The check needs at least one part sum.
			if (container.SumWages.IsEmpty && container.SumAdditionalCosts.IsEmpty && container.SumPaint.IsEmpty && container.SumParts.IsEmpty)
				return false;

			return true;
		}

		[ValidationDescription("( [SumWages] + [SumAdditionalCosts] + [SumPaint] + [SumParts] ) - ( [NetTotal] + [SumGoodwill] + [Net0] ) = 0 [AND] [NetTotal] <1", true)]
		[CellExampleHeadlineDescription("[SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [NetTotal] [SumGoodwill] [Net0] [Tolerance]", false)]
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

			// A null part sum total fails the check rather than being read as zero.
			if (sumOfPartSums == null)
				return false;

			// Example: parts 70, net 60, Net3 5, goodwill 5 gives a difference of 0, so it passes.
			if (System.Math.Abs(sumOfPartSums.Value - container.NetTotal.Value.GetValueOrDefault() - container.Net3.Value.GetValueOrDefault() - container.SumGoodwill.Value.GetValueOrDefault()) > Config.SumTolerance)
				return false;

			container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
			container.Net3.Validity = ValidityContainer.SafeByCalculation;
			container.SumGoodwill.Validity = ValidityContainer.SafeByCalculation;
			// Empty part sums are not marked as confirmed.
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
		/// The three fields in the equation are always flagged; part sums only when present.
		/// </summary>
		protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
		{
			output.NetTotal.MandatoryValidationFailed = true;
			output.Net3.MandatoryValidationFailed = true;
			output.SumGoodwill.MandatoryValidationFailed = true;

			if (!output.SumWages.IsEmpty) output.SumWages.MandatoryValidationFailed = true;
			if (!output.SumPaint.IsEmpty) output.SumPaint.MandatoryValidationFailed = true;
			if (!output.SumParts.IsEmpty) output.SumParts.MandatoryValidationFailed = true;
			if (!output.SumAdditionalCosts.IsEmpty) output.SumAdditionalCosts.MandatoryValidationFailed = true;
		}

		#endregion
	}
}
