/*
 * Checks that the four partial sums (wages, additional costs, paint and parts) add up to the net
 * total within the configured tolerance. PreValidationCheck decides whether the check applies at
 * all. Validate marks the sums as safe by calculation, and SetMandatoryFieldsFailed flags all five
 * fields.
 */
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Validations {

  public class TotalsSums : ValidationBase {

    #region Construction

    public TotalsSums () {
      Name = "TotalsSums";
    }

    #endregion



    /// <summary>
    /// Skips the check when the net total is missing, below 1, or already safe, or when all four
    /// sums are empty.
    /// </summary>
    [PreConditionDescription ("[NetTotal] [SumWages] [SumAdditionalCosts] [SumPaint] [SumParts]", false)]
    protected override bool PreValidationCheck (ValidationInputContainer container)
    {
      int minTotal = 1;
      if (container.NetTotal.IsEmpty)
      {
        return false;
      }
      if (container.NetTotal.Value < minTotal)
      {
        return false;
      }
      if (container.NetTotal.Validity.IsSafe())
      {
        return false;
      }
      if (container.SumWages.IsEmpty && container.SumAdditionalCosts.IsEmpty && container.SumPaint.IsEmpty && container.SumParts.IsEmpty)
      {
        return false;
      }
      return true;
    }

    [ValidationDescription ("[SumWages] + [SumAdditionalCosts] + [SumPaint] + [SumParts] = [NetTotal] [AND] [NetTotal] <1", true)]
    [CellExampleHeadlineDescription ("[SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [NetTotal]", false)]
    [CellExampleDescription ("[SAFE] 10 +15 +20 +25 =70; [WRONG] 100 +19 +7 +72 =150", false)]
    protected override bool Validate (ValidationInputContainer container) {
      // Empty sums go into the list as their Value; whether they count as zero is decided by
      // IsSum. For example, 10 + 15 + 20 + 25 = 70 matches a net total of 70.
      var list = new List<decimal?>() { container.SumWages.Value, container.SumPaint.Value, container.SumParts.Value, container.SumAdditionalCosts.Value };
      if (container.NetTotal.Value.IsSum(list, Config.SumTolerance)) {
        // On success all four sums are marked safe, empty ones included, while the net total's
        // validity stays unchanged.
        container.SumWages.Validity = ValidityContainer.SafeByCalculation;
        container.SumPaint.Validity = ValidityContainer.SafeByCalculation;
        container.SumParts.Validity = ValidityContainer.SafeByCalculation;
        container.SumAdditionalCosts.Validity = ValidityContainer.SafeByCalculation;

        return true;
      }
      return false;
    }
    /// <summary>
    /// Flags all five fields, empty or not, as failed mandatory.
    /// </summary>
    protected override void SetMandatoryFieldsFailed (ValidationInputContainer output)
    {
      output.NetTotal.MandatoryValidationFailed = true;
      output.SumWages.MandatoryValidationFailed = true;
      output.SumPaint.MandatoryValidationFailed = true;
      output.SumParts.MandatoryValidationFailed = true;
      output.SumAdditionalCosts.MandatoryValidationFailed = true;
    }
  }

}
