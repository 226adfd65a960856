/*
 * Checks that the NFA gross equals the NFA net times the configured base tax factor, using
 * configured product rounding and the product tolerance. On success it marks both fields safe by
 * calculation, and SetMandatoryFieldsFailed flags the same two fields.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
  internal class NFANetTotalEqualsGrossAndVatRelation : ValidationBase
  {
    public NFANetTotalEqualsGrossAndVatRelation() => Name = nameof(NFANetTotalEqualsGrossAndVatRelation);

    [PreConditionDescription("[NFAGross] [NFANetTotal]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      if ((container.NFANetTotal.IsEmpty || container.NFAGross.IsEmpty))
      {
        return false;
      }

      return true;
    }

    [ValidationDescription("[NFANetTotal] * [BaseTaxRate1] = [NFAGross]")]
    [CellExampleHeadlineDescription("[NFANetTotal] [BaseTaxRate1] [NFAGross]")]
    [CellExampleDescription("[SAFE] 100 *1.19 =119; [WRONG] 50 *1.19 =57")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // For example, a net of 100 with factor 1.19 gives 119 and matches a gross of 119. A net of
      // 50 gives 59.5 and fails against 57 unless the tolerance covers 2.5.
      if (container.NFAGross.Value.HasVatRatio(container.NFANetTotal.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
      {
        container.NFANetTotal.Validity = ValidityContainer.SafeByCalculation;
        container.NFAGross.Validity = ValidityContainer.SafeByCalculation;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Marks the two fields this rule reads, net and gross, as failing a mandatory validation.
    /// </summary>
    protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
    {
      output.NFANetTotal.MandatoryValidationFailed = true;
      output.NFAGross.MandatoryValidationFailed = true;
    }
  }
}
