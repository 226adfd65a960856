/*
 * Checks a single-rate invoice with both a separate tax amount in UsedPartTax and a Net3 amount
 * that NetTotal already includes. Validate derives the taxed net as NetTotal minus Net3. Gross
 * must then equal that net plus Vat1, UsedPartTax and Net3, and also equal the net scaled by one
 * of two configured rate factors plus Net3 and UsedPartTax. On success the five checked fields
 * become SafeByCalculation, and Net1 and VatTotal are filled unless a user entered them.
 */
namespace valreza.Validation.Core.Validations
{
  using System.Collections.Generic;

  using valreza.AF.Common.Extensions;
  using valreza.Validation.Core.Input;
  using valreza.Learning.Domain.Validation;
  using valreza.Translation;
  using valreza.CaptureThis.Common.Recognition;

  public class TotalNetTax19TaxUsedPartsExpNotIncl : ValidationBase
  {
    public TotalNetTax19TaxUsedPartsExpNotIncl()
    {
      this.Name = "TotalNetTax19TaxUsedPartsExpNotIncl";
    }

    [CellExampleDescription(@"[NetTotal] [Gross] ![Net1] [Vat1] ![Net2] ![Vat2] [UsedPartTax] [Net0]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // All of NetTotal, Vat1, UsedPartTax, Gross and Net3 must be filled, and Net1, Net2 and Vat2
      // empty.
      if (!(!container.NetTotal.IsEmpty && !container.Vat1.IsEmpty && !container.UsedPartTax.IsEmpty && !container.Gross.IsEmpty && !container.Net3.IsEmpty
        && container.Net1.IsEmpty && container.Net2.IsEmpty && container.Vat2.IsEmpty))
      {
        return false;
      }
      return true;
    }


    [ValidationDescription(@"[NetTotal] - [Net0] + [Net0] + [Vat1] + [UsedPartTax] = [Gross] [AND] ( [NetTotal] - [Net0] ) * [BaseTaxRate1] + [Net0] + [UsedPartTax]  = [Gross]")]
    [CellExampleHeadlineDescription(@"[NetTotal] [Net0] [Net0] [Vat1] [UsedPartTax] [Gross] [NetTotal] [Net0] [BaseTaxRate1] [Net0] [UsedPartTax]")]
    [CellExampleDescription(@"[SAFE] 105 -5 +5 +19 +10 =134= (105 -5) *1.19 +5 +10; [WRONG] 125 -5 +5 +19 +10 =234= (125 -5) *1.19 +5 +10")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // Example: NetTotal 105 minus Net3 5 gives a taxed net of 100.
      decimal? resultNet1 = container.NetTotal.Value - container.Net3.Value; // without <Net1;0> cell

      // A taxed net of zero or below, as when Net3 is at least NetTotal, stops the rule.
      if (resultNet1 <= 0)
      {
        return false;
      }

      // build a list
      List<decimal?> list1 = new List<decimal?>() { container.Vat1.Value, container.UsedPartTax.Value, resultNet1, container.Net3.Value };

      if (container.Gross.Value.IsSum(list1, Config.SumTolerance))
      {
        // The two addends that are not scaled by the factor go to the list overload of
        // HasVatRatio. With a factor of 1.19, 1.19 * 100 + 5 + 10 = 134 matches a Gross equal to
        // 19 + 10 + 100 + 5.
        List<decimal?> list2 = new List<decimal?>() { container.Net3.Value, container.UsedPartTax.Value };
        if (container.Gross.Value.HasVatRatio(resultNet1, Config.BaseTaxRate1AsFactor, list2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
          container.Gross.Value.HasVatRatio(resultNet1, Config.BaseTaxRate1AlternativeAsFactor, list2, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
        {
          container.Vat1.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;
          container.Net3.Validity = ValidityContainer.SafeByCalculation;

          if (!container.Net1.IsUserInput)
          {
            container.Net1.Value = resultNet1;
            container.Net1.CalculatedValue = resultNet1;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
          }

          if (!container.VatTotal.IsUserInput)
          {
            // VatTotal takes only Vat1 here, 19 in the example.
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
