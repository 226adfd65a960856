/*
 * Checks a single-rate invoice where NetTotal is the taxed net and both UsedPartTax and Net3 are
 * added on top of it. PreValidationCheck gates on the filled fields and on Net1. Validate requires
 * Gross to equal Vat1 + UsedPartTax + NetTotal + Net3, and also NetTotal scaled by one of two
 * configured rate factors plus Net3 and UsedPartTax. On success it marks the five checked fields
 * SafeByCalculation. Where a field is not user input, it copies the net into Net1, widens NetTotal
 * by Net3 and sets VatTotal from Vat1.
 */
namespace valreza.Validation.Core.Validations
{
  using System.Collections.Generic;

  using valreza.AF.Common.Extensions;
  using valreza.Validation.Core.Input;
  using valreza.Learning.Domain.Validation;
  using valreza.Translation;
  using valreza.CaptureThis.Common.Recognition;

  public class TotalNetTax19TaxUsedPartsExpenditures : ValidationBase
  {
    public TotalNetTax19TaxUsedPartsExpenditures()
    {
      this.Name = "TotalNetTax19TaxUsedPartsExpenditures";
    }

    [CellExampleDescription(@"[NetTotal] [Gross] [Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // A user-entered Net1 that differs from the net total stops this rule from running.
      if (!(!container.NetTotal.IsEmpty && !container.Vat1.IsEmpty && !container.UsedPartTax.IsEmpty && !container.Gross.IsEmpty && !container.Net3.IsEmpty
        && container.Net2.IsEmpty && container.Vat2.IsEmpty
        && (!container.Net1.IsUserInput || container.Net1.Value == container.NetTotal.Value)))
      {
        // Net1 is not required to be empty here, so a filled Net1 that is not user input still
        // passes.
        return false;
      }
      return true;
    }


    [ValidationDescription(@"[Vat1] + [UsedPartTax] + [NetTotal] + [Net0] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [UsedPartTax] + [Net0]= [Gross]")]
    [CellExampleHeadlineDescription(@"[Vat1] [UsedPartTax] [NetTotal] [Net0] [Gross] [NetTotal] [BaseTaxRate1] [UsedPartTax] [Net0]")]
    [CellExampleDescription(@"[SAFE] 19 +10 +100 +5 =144= 100 *1.19 +10 +5; [WRONG] 19 +10 +100 +5 =200= 100 *1.19 +10 +5")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // build a list
      List<decimal?> list1 = new List<decimal?>() { container.Vat1.Value, container.UsedPartTax.Value, container.NetTotal.Value, container.Net3.Value };

      // Example: Vat1 19, UsedPartTax 10, NetTotal 100 and Net3 5 sum to 134. With a factor of
      // 1.19, the ratio check gives 1.19 * 100 + 5 + 10 = 134.
      if (container.Gross.Value.IsSum(list1, Config.SumTolerance))
      {
        List<decimal?> list2 = new List<decimal?>() { container.Net3.Value, container.UsedPartTax.Value };
        if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, list2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
          container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, list2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
        {
          container.Vat1.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
          container.Net3.Validity = ValidityContainer.SafeByCalculation;

          if (!container.Net1.IsUserInput)
          {
            // Net1 is set before NetTotal is rewritten, since the new NetTotal is built from Net1.
            // PreValidationCheck only admits a user-entered Net1 that equals NetTotal.
            container.Net1.Value = container.NetTotal.Value;
            container.Net1.CalculatedValue = container.Net1.Value;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
          }


          if (!container.NetTotal.IsUserInput)
          {
            // In the example NetTotal becomes 100 + 5 = 105, so it then includes Net3.
            container.NetTotal.Value = container.Net1.Value + container.Net3.Value;
            container.NetTotal.CalculatedValue = container.Net1.Value + container.Net3.Value;
          }

          if (!container.VatTotal.IsUserInput)
          {
            container.VatTotal.Value = container.Vat1.Value;
            container.VatTotal.CalculatedValue = container.Vat1.Value;
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
          }
          return true;
        }
      }

      return false;
    }

    protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
    {
    }
  }
}
