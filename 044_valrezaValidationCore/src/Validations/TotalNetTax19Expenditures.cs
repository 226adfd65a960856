/*
 * Checks a single-rate invoice in which NetTotal is the taxed net alone and Net3 is an extra
 * amount on top of it. PreValidationCheck gates the rule on which fields are filled. Validate then
 * requires Gross to equal Vat1 + NetTotal + Net3, and also to equal NetTotal scaled by one of two
 * configured rate factors plus Net3. On success it marks those four fields SafeByCalculation.
 * Where a field is not user input, it also moves the net into Net1, widens NetTotal to include
 * Net3 and sets VatTotal from Vat1.
 */
namespace valreza.Validation.Core.Validations
{
  using System.Collections.Generic;

  using valreza.AF.Common.Extensions;
  using valreza.Validation.Core.Input;
  using valreza.Learning.Domain.Validation;
  using valreza.Translation;
  using valreza.CaptureThis.Common.Recognition;

  public class TotalNetTax19Expenditures : ValidationBase
  {
    public TotalNetTax19Expenditures()
    {
      this.Name = "TotalNetTax19Expenditures";
    }

    [PreConditionDescription(@"[NetTotal] [Net0] [Vat1] [Gross] ![Net1] ![Vat2] ![Net2] ![UsedPartTax]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // Same field pattern as the included variant: NetTotal, Vat1, Gross and Net3 must be filled,
      // and Net1, Net2 and Vat2 empty. A filled UsedPartTax is rejected separately below.
      if (!((!container.NetTotal.IsEmpty && !container.Vat1.IsEmpty && !container.Gross.IsEmpty && !container.Net3.IsEmpty) && (container.Net1.IsEmpty && container.Net2.IsEmpty) && container.Vat2.IsEmpty))
      {
        return false;
      }
      else if (!container.UsedPartTax.IsEmpty)
      {
        return false;
      }
      return true;
    }


    [ValidationDescription(@"[Vat1] + [NetTotal] + [Net0] = [Gross] [AND] [BaseTaxRate1] * [NetTotal] + [Net0] = [Gross]")]
    [CellExampleHeadlineDescription(@"[Vat1] [NetTotal] [Net0] [Gross] [BaseTaxRate1] [NetTotal] [Net0]")]
    [CellExampleDescription(@"[SAFE] 19 +100 +5 =124= 1.19 *100 +5; [WRONG] 30 +100 +5 =124= 1.19 *100 +5")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // build a list
      List<decimal?> list1 = new List<decimal?>() { container.Vat1.Value, container.NetTotal.Value, container.Net3.Value };

      // Example: 19 + 100 + 5 = 124 against a Gross of 124. The ratio check below then needs
      // NetTotal times the factor plus Net3, e.g. 1.19 * 100 + 5 = 124.
      if (container.Gross.Value.IsSum(list1, Config.SumTolerance))
      {
        if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
          container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
        {
          container.Vat1.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.Net3.Validity = ValidityContainer.SafeByCalculation;

          if (!container.Net1.IsUserInput)
          {
            // Net1 must be assigned before NetTotal is rewritten, because the next block builds
            // the new NetTotal from Net1.
            container.Net1.Value = container.NetTotal.Value;
            container.Net1.CalculatedValue = container.Net1.Value;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
          }

          if (!container.NetTotal.IsUserInput)
          {
            // In the example, Net1 100 plus Net3 5 makes NetTotal 105, so NetTotal then includes
            // Net3. Its validity stays as set above.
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
