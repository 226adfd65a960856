/*
 * Checks that the four partial sums (wages, additional costs, paint and parts) balance the net
 * total together with goodwill, discount and Net3, within the configured tolerance.
 * PreValidationCheck requires the right-hand fields and at least one partial sum. Validate
 * computes the difference and, on success, marks as safe by calculation only fields that hold a
 * value. SetMandatoryFieldsFailed follows the same rule when it flags fields as failed.
 */
using System;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Validation.Core.Validations {

  public class TotalsSumsAll : ValidationBase {

    #region Construction

    public TotalsSumsAll () {
      Name = "TotalsSumsAll";
    }

    #endregion


    [PreConditionDescription ("[NetTotal] [SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [SumGoodwill] [SumDiscount] [Net0]", false)]
    protected override bool PreValidationCheck (ValidationInputContainer container) {
      int minTotal = 1;

      // All four right-hand fields must be present; a missing goodwill, discount or Net3 skips the
      // check instead of counting as zero.
      if (container.NetTotal.IsEmpty ||
          container.SumGoodwill.IsEmpty ||
          container.SumDiscount.IsEmpty ||
          container.Net3.IsEmpty) {
        return false;
      }

      // A net total below 1, such as 0 or a negative value, skips the check.
      if (container.NetTotal.Value < minTotal) {
        return false;
      }

      // At least one partial sum is needed; the others may be empty.
      if (container.SumWages.IsEmpty &&
          container.SumAdditionalCosts.IsEmpty &&
          container.SumPaint.IsEmpty &&
          container.SumParts.IsEmpty) {
        return false;
      }

      return true;
    }


    [ValidationDescription ("( [SumWages] + [SumAdditionalCosts] + [SumPaint] + [SumParts] ) - ( [NetTotal] + [SumGoodwill] + [SumDiscount] + [Net0] ) = 0 [AND] [NetTotal] <1", true)]
    [CellExampleHeadlineDescription ("[SumWages] [SumAdditionalCosts] [SumPaint] [SumParts] [NetTotal] [SumGoodwill] [SumDiscount] [Net0] [Tolerance]", false)]
    [CellExampleDescription ("[SAFE] (10 +15 +20 +25) -(50 +10 +5 +5) =0; [WRONG] (10 +15 +20 +25) -(70 +1 +2 +3) =-6", false)]
    protected override bool Validate (ValidationInputContainer container) {
      var list = new List<decimal?>() { container.SumWages.Value, container.SumPaint.Value, container.SumParts.Value, container.SumAdditionalCosts.Value };
      // If GetSum yields no value, the check fails without touching any validity.
      decimal? sum = list.GetSum();
      if (!sum.HasValue) {
        return false;
      }
      // For example, partial sums 10 + 15 + 20 + 25 = 70 against 50 + 10 + 5 + 5 give a difference
      // of 0 and pass. Against 70 + 1 + 2 + 3 they give -6, which fails unless the tolerance is at
      // least 6.
      decimal diff = sum.Value - container.NetTotal.Value.GetValueOrDefault() - container.SumGoodwill.Value.GetValueOrDefault() - container.SumDiscount.Value.GetValueOrDefault() - container.Net3.Value.GetValueOrDefault();

      // Math.Abs makes the tolerance apply in both directions.
      if (Math.Abs(diff) <= Config.SumTolerance) {
        container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
        container.SumGoodwill.Validity = ValidityContainer.SafeByCalculation;
        container.SumDiscount.Validity = ValidityContainer.SafeByCalculation;
        container.Net3.Validity = ValidityContainer.SafeByCalculation;
        // Empty partial sums keep their validity, so only values that took part in the sum are
        // marked safe.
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
      output.SumGoodwill.MandatoryValidationFailed = true;
      output.SumDiscount.MandatoryValidationFailed = true;
      output.Net3.MandatoryValidationFailed = true;
      // Empty partial sums are not flagged, matching the way Validate marks only non-empty ones.
      if (!output.SumWages.IsEmpty)
        {
        output.SumWages.MandatoryValidationFailed = true;
      }
      if (!output.SumPaint.IsEmpty)
        {
        output.SumPaint.MandatoryValidationFailed = true;
      }
      if (!output.SumParts.IsEmpty)
        {
        output.SumParts.MandatoryValidationFailed = true;
      }
      if (!output.SumAdditionalCosts.IsEmpty)
        {
        output.SumAdditionalCosts.MandatoryValidationFailed = true;
      }
    }
  }

}
