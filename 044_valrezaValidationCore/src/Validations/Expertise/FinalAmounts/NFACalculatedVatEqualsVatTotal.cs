/*
 * Checks the NFA amounts by deriving a VAT total from the gross and comparing it with the captured
 * VAT total. When the two match, it also fills in the NFA net total, which is otherwise missing.
 * PreValidationCheck lets Validate run only when the VAT total and the gross are present and the
 * NFA net total is still empty. Validate multiplies the gross by 1/1.19 and that result by 0.19,
 * then compares the outcome with the captured VAT within the product tolerance.
 */
using System.Collections.Generic;

using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
  public class NFACalculatedVatEqualsVatTotal : ValidationBase
  {
    public NFACalculatedVatEqualsVatTotal() => Name = nameof(NFACalculatedVatEqualsVatTotal);

    [PreConditionDescription("[NFAVatTotal] [NFAGross] ![NFANetTotal]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // The rule runs only when both the VAT total and the gross are present and NFANetTotal is
      // empty, because Validate supplies that net total itself.
      if (!(!container.NFAVatTotal.IsEmpty && !container.NFAGross.IsEmpty) || !container.NFANetTotal.IsEmpty)
      {
        return false;
      }

      return true;
    }

    [ValidationDescription("[NFAGross] / 1.19 = [NFANetTotal] * [BaseTaxRate1] = [NFAVatTotal]")]
    [CellExampleHeadlineDescription("[NFAGross] [NFANetTotal] [BaseTaxRate1] [NFAVatTotal]")]
    [CellExampleDescription("[SAFE] 119/19 =100 *0.19 =19; [WRONG] 119/19 =100 *0.19 =7")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // NetTotal2

      // NetTotal2 = Gross / (100,0 + Mwst1)
      var product = new List<decimal?> { container.NFAGross.Value, 1m / 1.19m };
      // Both steps use the fixed factors 1/1.19 and 0.19 rather than Config.BaseTaxRate1AsFactor.
      // For example, a gross of 119 gives about 100 here and 19 for the VAT below, with rounding
      // taken from Config.
      var calculatedNetTotal2 = product.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal);
      if (!calculatedNetTotal2.HasValue)
      {
        return false;
      }

      product = new List<decimal?> { calculatedNetTotal2, 0.19m };
      var calculatedVatTotal = product.CalculateProduct(Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal);
      if (!calculatedVatTotal.HasValue)
      {
        return false;
      }

      // A null captured VAT counts as 0 in this comparison.
      if (System.Math.Abs(calculatedVatTotal.Value - container.NFAVatTotal.Value.GetValueOrDefault()) <= Config.ProductTolerance)
      {
        container.NFAVatTotal.Validity = ValidityContainer.SafeByCalculation;
        container.NFAGross.Validity = ValidityContainer.SafeByCalculation;

        // This guard checks NetTotal's user-input flag; when it is set, the computed net is not
        // written, but the VAT and gross keep their safe marks.
        if (!container.NetTotal.IsUserInput)
        {
          container.NFANetTotal.Value = calculatedNetTotal2;
          container.NFANetTotal.CalculatedValue = calculatedNetTotal2;
          container.NFANetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.NFANetTotal.CalculatedValidatedState = ValidityContainer.SafeByCalculation;
        }

        return true;
      }

      return false;
    }
  }
}
