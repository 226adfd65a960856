/*
 * Checks that the four partial sums (wages, additional costs, paint and parts) equal the net total
 * plus the discount, within the configured tolerance. PreValidationCheck requires the net total,
 * the discount and at least one partial sum. Validate marks the right-hand fields and the
 * non-empty sums as safe by calculation, and SetMandatoryFieldsFailed flags the same set.
 */
using System;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Validations {

  public class TotalsSumsDiscount : ValidationBase {

    #region Construction

    public TotalsSumsDiscount () {
      Name = "TotalsSumsDiscount";
    }

    #endregion

    [PreConditionDescription ("[NetTotal] [SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [SumDiscount]", false)]
    protected override bool PreValidationCheck (ValidationInputContainer container)
    {
      int minTotal = 1;

      // A missing discount skips the check instead of counting as zero.
      if (container.NetTotal.IsEmpty ||
          container.SumDiscount.IsEmpty) {
        return false;
      }
      // A net total below 1 skips the check; unlike TotalsSums, a net total that is already safe
      // does not.
      if (container.NetTotal.Value < minTotal) {
        return false;
      }
      if (container.SumWages.IsEmpty &&
          container.SumAdditionalCosts.IsEmpty &&
          container.SumPaint.IsEmpty &&
          container.SumParts.IsEmpty) {
        return false;
      }

      return true;
    }


    [ValidationDescription ("( [SumWages] + [SumAdditionalCosts] + [SumPaint] + [SumParts] ) - ( [NetTotal] + [SumDiscount] ) = 0 [AND] [NetTotal] <1", true)]
    [CellExampleHeadlineDescription ("[SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [NetTotal] [SumDiscount] [Tolerance]", false)]
    [CellExampleDescription ("[SAFE] (10 +15 +20 +25) -(60 +10) =0; [WRONG] (10 +15 +20 +25) -(70 +10) =-10", false)]
    protected override bool Validate (ValidationInputContainer container) {
      var list = new List<decimal?>() { container.SumWages.Value, container.SumPaint.Value, container.SumParts.Value, container.SumAdditionalCosts.Value };
      // If GetSum yields no value, the check fails and nothing is marked.
      decimal? sum = list.GetSum();
      if (!sum.HasValue) {
        return false;
      }

      // For example, partial sums 10 + 15 + 20 + 25 = 70 minus net total 60 and discount 10 gives
      // 0 and passes. A net total of 70 gives -10, which fails unless the tolerance is at least
      // 10.
      if (Math.Abs(sum.Value - container.NetTotal.Value.GetValueOrDefault() - container.SumDiscount.Value.GetValueOrDefault()) <= Config.SumTolerance) {
        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
        container.SumDiscount.Validity = ValidityContainer.SafeByCalculation;
        // Only partial sums that hold a value are marked safe.
        if (!container.SumWages.IsEmpty) {
          container.SumWages.Validity = ValidityContainer.SafeByCalculation;
        }
        if (!container.SumPaint.IsEmpty) {
          container.SumPaint.Validity = ValidityContainer.SafeByCalculation;
        }
        if (!container.SumParts.IsEmpty) {
          container.SumParts.Validity = ValidityContainer.SafeByCalculation;
        }
        if (!container.SumAdditionalCosts.IsEmpty) {
          container.SumAdditionalCosts.Validity = ValidityContainer.SafeByCalculation;
        }

        return true;
      }

      return false;
    }

    protected override void SetMandatoryFieldsFailed (ValidationInputContainer output)
    {
      output.NetTotal.MandatoryValidationFailed = true;
      output.SumDiscount.MandatoryValidationFailed = true;
      // Empty partial sums are left unflagged, while the net total and the discount are always
      // flagged.
      if (!output.SumWages.IsEmpty) {
        output.SumWages.MandatoryValidationFailed = true;
      }
      if (!output.SumPaint.IsEmpty) {
        output.SumPaint.MandatoryValidationFailed = true;
      }
      if (!output.SumParts.IsEmpty) {
        output.SumParts.MandatoryValidationFailed = true;
      }
      if (!output.SumAdditionalCosts.IsEmpty) {
        output.SumAdditionalCosts.MandatoryValidationFailed = true;
      }
    }
  }

}
