/*
 * Confirms the three NFA final amounts against one another. The gross must equal VAT plus net
 * within the sum tolerance, and it must also stand in the configured base tax ratio to the net
 * within the product tolerance. All three fields are marked safe by calculation only when both
 * conditions hold.
 */
using System.Collections.Generic;

using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
  public class NFANetEqualsGross : ValidationBase
  {
    public NFANetEqualsGross() => Name = nameof(NFANetEqualsGross);

    [PreConditionDescription("[NFAVatTotal] [NFAGross] [NFANetTotal]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      if (!(!container.NFANetTotal.IsEmpty && !container.NFAVatTotal.IsEmpty) || container.NFAGross.IsEmpty)
      {
        return false;
      }

      // If any of the three amounts is below 1 (zero, a negative or a small fraction), the rule is
      // skipped; a null value compares false and does not trigger this.
      int x = 1;
      if (container.NFANetTotal.Value < x || container.NFAVatTotal.Value < x || container.NFAGross.Value < x)
      {
        return false;
      }

      return true;
    }

    [ValidationDescription("[NFANetTotal] * [BaseTaxRate1] = [NFAGross] [AND] [NFANetTotal] + [NFAVatTotal] = [NFAGross]")]
    [CellExampleHeadlineDescription("[NFANetTotal] [BaseTaxRate1] [NFAGross] [NFANetTotal] [NFAVatTotal]")]
    [CellExampleDescription("[SAFE] 100 *1.19 =119= 100 +19; [WRONG] 50 *1.19 =57= 50 +7")]
    protected override bool Validate(ValidationInputContainer container)
    {
      var isums = new List<decimal?> { container.NFAVatTotal.Value, container.NFANetTotal.Value };
      // With net 100, VAT 19 and gross 119, the sum passes and 100 × 1.19 = 119 passes the ratio.
      // Net 50, VAT 7 and gross 57 passes the sum, but 50 × 1.19 = 59.5 fails the ratio unless the
      // tolerance covers 2.5.
      if (container.NFAGross.Value.IsSum(isums, Config.SumTolerance))
      {
        if (container.NFAGross.Value.HasVatRatio(container.NFANetTotal.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
        {
          container.NFAVatTotal.Validity = ValidityContainer.SafeByCalculation;
          container.NFAGross.Validity = ValidityContainer.SafeByCalculation;
          container.NFANetTotal.Validity = ValidityContainer.SafeByCalculation;
          return true;
        }
      }

      return false;
    }
  }
}
