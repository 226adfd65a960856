/*
 * Derives a net total as gross minus VAT total and accepts it when it agrees with the sum of Net1,
 * Net2 and Net3 within the sum tolerance. On success the net total is passed to
 * SetValueIfEmptyOrValidateIfSimilar. The gross, the VAT and all three net amounts are then marked
 * safe by calculation. The rule is mandatory, yet its SetMandatoryFieldsFailed override flags no
 * fields.
 */
using System.Collections.Generic;

using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
  public class NetTotalEqualsGrossAndVatRelationAndNetSums : ValidationBase
  {
    public NetTotalEqualsGrossAndVatRelationAndNetSums()
    {
      Name = nameof(NetTotalEqualsGrossAndVatRelationAndNetSums);
      IsMandatory = true;
    }

    [PreConditionDescription("[VatTotal] [Gross] [Net1] [Net2] [Net0]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // Any value in NoDecimalPlaceDiffValue skips this rule entirely.
      if (!container.NoDecimalPlaceDiffValue.IsEmpty)
      {
        return false;
      }

      if (container.Gross.IsEmpty)
      {
        return false;
      }

      if (container.VatTotal.IsEmpty)
      {
        return false;
      }

      // At least one of the three net amounts must be present, and Net1 and Net2, when present,
      // must already be safe.
      if (container.Net1.IsEmpty && container.Net2.IsEmpty && container.Net3.IsEmpty)
      {
        return false;
      }

      if (!container.Net1.IsEmpty && !container.Net1.Validity.IsSafe())
      {
        return false;
      }

      if (!container.Net2.IsEmpty && !container.Net2.Validity.IsSafe())
      {
        return false;
      }

      // A user-entered net total that holds a value is left untouched, while an empty user-input
      // field still lets the rule run.
      if (container.NetTotal.IsUserInput)
      {
        if (container.NetTotal.Value.HasValue)
        {
          return false;
        }
      }
      
      return true;
    }

    [ValidationDescription("[Net1] + [Net2] + [Net0] = [NetTotal] [AND] [Gross] - [VatTotal] = [NetTotal]")]
    [CellExampleHeadlineDescription("[Net1] [Net2] [Net0] [NetTotal] [Gross] [VatTotal]")]
    [CellExampleDescription("[SAFE] 100 +100 +10 =210= 236 -26; [WRONG] 100 +100 +10 =300= 236 -38")]
    protected override bool Validate(ValidationInputContainer container)
    {
      var nets = new List<decimal?> { container.Net1.Value, container.Net2.Value, container.Net3.Value };
      var sumOfNets = nets.GetSum();
      var calculatedNetTotal = container.Gross.Value - container.VatTotal.Value;
      // Nets of 100, 100 and 10 sum to 210, and gross 236 minus VAT 26 is also 210, so the rule
      // passes. With a VAT of 38 the derived net would be 198, and the rule fails.
      if (sumOfNets.IsSimilar(calculatedNetTotal, Config.SumTolerance))
      {
        container.NetTotal.SetValueIfEmptyOrValidateIfSimilar(calculatedNetTotal, Config.SumTolerance, ValidityContainer.SafeByCalculation);
        container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
        // All three net fields are marked, whichever of them were empty.
        container.Net1.Validity = ValidityContainer.SafeByCalculation;
        container.Net2.Validity = ValidityContainer.SafeByCalculation;
        container.Net3.Validity = ValidityContainer.SafeByCalculation;
        container.Gross.Validity = ValidityContainer.SafeByCalculation;
        return true;
      }

      return false;
    }

    protected override void SetMandatoryFieldsFailed(ValidationInputContainer container)
    {
    }
  }
}
