/*
 * Checks that the net total equals the sum of the four block sums (additional costs, parts, paint
 * and wages) within the sum tolerance. PreValidationCheck needs a net total and at least one block
 * sum. Validate then requires at least two block sums with values. On success it marks the net
 * total and each non-empty block sum safe by calculation.
 */
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
  public class NetTotalSumEqualsBlockSums : ValidationBase
  {
    public NetTotalSumEqualsBlockSums() => Name = nameof(NetTotalSumEqualsBlockSums);

    [PreConditionDescription("[NetTotal] [SumAdditionalCosts] [SumParts] [SumPaint] [SumWages]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      if (container.NetTotal.IsEmpty)
      {
        return false;
      }

      if (container.SumAdditionalCosts.IsEmpty && container.SumParts.IsEmpty && container.SumPaint.IsEmpty && container.SumWages.IsEmpty)
      {
        return false;
      }

      return true;
    }

    [ValidationDescription("[SumAdditionalCosts] + [SumParts] + [SumPaint] + [SumWages] = [NetTotal]")]
    [CellExampleHeadlineDescription("[SumAdditionalCosts] [SumParts] [SumPaint] [SumWages] [NetTotal]")]
    [CellExampleDescription("[SAFE] 5 +10 +15 +20 =50; [WRONG] 5 +10 +15 +20 =99")]
    protected override bool Validate(ValidationInputContainer container)
    {
      var isums = new List<decimal?> { container.SumAdditionalCosts.Value, container.SumParts.Value, container.SumPaint.Value, container.SumWages.Value };
      // Counts the block sums that hold a value, so a single block sum equal to the net total is
      // not accepted as proof.
      var temp = isums.Count(x => x.HasValue);

      if (temp > 1)
      {
        // Null entries remain in the list passed to IsSum. For example, 5 + 10 + 15 + 20 = 50
        // passes for a net total of 50 and fails for 99.
        if (container.NetTotal.Value.IsSum(isums, Config.SumTolerance))
        {
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          // Only present block sums are marked, so empty blocks keep their earlier state.
          if (!container.SumAdditionalCosts.IsEmpty)
          {
            container.SumAdditionalCosts.Validity = ValidityContainer.SafeByCalculation;
          }

          if (!container.SumParts.IsEmpty)
          {
            container.SumParts.Validity = ValidityContainer.SafeByCalculation;
          }

          if (!container.SumPaint.IsEmpty)
          {
            container.SumPaint.Validity = ValidityContainer.SafeByCalculation;
          }

          if (!container.SumWages.IsEmpty)
          {
            container.SumWages.Validity = ValidityContainer.SafeByCalculation;
          }

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// All five fields are flagged here, including any that were empty, unlike the success path,
    /// which marks only present ones.
    /// </summary>
    protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
    {
      output.NetTotal.MandatoryValidationFailed = true;
      output.SumAdditionalCosts.MandatoryValidationFailed = true;
      output.SumPaint.MandatoryValidationFailed = true;
      output.SumParts.MandatoryValidationFailed = true;
      output.SumWages.MandatoryValidationFailed = true;
    }
  }
}
