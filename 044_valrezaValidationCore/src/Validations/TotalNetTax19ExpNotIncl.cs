/*
 * Checks a single-rate invoice in which NetTotal already includes the Net3 amount. The taxed part
 * is taken as NetTotal minus Net3, and Gross must match two things: the plain sum of the parts,
 * and the taxed part scaled by one of two configured rate factors plus Net3. PreValidationCheck
 * decides from the filled and empty fields whether the rule applies, and Validate runs the
 * arithmetic. On success Validate marks the involved fields SafeByCalculation and fills Net1 and
 * VatTotal unless a user entered them.
 */
namespace valreza.Validation.Core.Validations
{
  using System;
  using System.Collections.Generic;

  using valreza.AF.Common.Extensions;
  using valreza.Validation.Core.Input;
  using valreza.Learning.Domain.Validation;
  using valreza.Translation;
  using valreza.CaptureThis.Common.Recognition;

  public class TotalNetTax19ExpNotIncl : ValidationBase
  {
    public TotalNetTax19ExpNotIncl()
    {
      this.Name = "TotalNetTax19ExpNotIncl";
    }

    [PreConditionDescription(@"[NetTotal] [Vat1] [Net0] [Gross] ![Net1] ![Vat2] ![Net2] ![UsedPartTax]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // The rule applies only when NetTotal, Vat1, Gross and Net3 are filled and Net1, Net2, Vat2
      // and UsedPartTax are empty.
      if (!container.NetTotal.IsEmpty && !container.Vat1.IsEmpty && !container.Gross.IsEmpty
        && !container.Net3.IsEmpty
        && container.Net1.IsEmpty && container.Net2.IsEmpty && container.Vat2.IsEmpty
        && container.UsedPartTax.IsEmpty)
      {
        return true;
      }
      return false;
    }


    [ValidationDescription(@"[NetTotal] - [Net0] + [Net0] + [Vat1] = [Gross] [AND] [BaseTaxRate1] * ( [NetTotal] - [Net0] ) + [Net0] = [Gross]")]
    [CellExampleHeadlineDescription(@"[NetTotal] [Net0] [Net0] [Vat1] [Gross] [BaseTaxRate1] [NetTotal] [Net0] [Net0]")]
    [CellExampleDescription(@"[SAFE] 105 -5 +5 +19 =124= 1.19 *(105 -5) +5; [WRONG] 100 -5 +5 +19 =124= 1.19 *(100 -5) +5")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // Lifted decimal? subtraction yields null if either value is null. Example: NetTotal 105 and
      // Net3 5 give a taxed net of 100.
      decimal? resultNet1 = container.NetTotal.Value - container.Net3.Value; // without <Net1;0> cell

      // A null taxed net, or one within SumTolerance of zero, is rejected. The null test must come
      // first because the cast to decimal would fail on null.
      if (resultNet1 == null || Math.Abs((decimal)resultNet1) <= Config.SumTolerance)
      {
        return false;
      }

      // build a list
      List<decimal?> list1 = new List<decimal?>() { container.Vat1.Value, resultNet1, container.Net3.Value };

      // The taxed net plus Net3 equals NetTotal, so this sum is in effect Vat1 + NetTotal. In the
      // example, 19 + 100 + 5 = 124 matches a Gross of 124.
      if (container.Gross.Value.IsSum(list1, Config.SumTolerance))
      {
        // Either the primary or the alternative factor is enough. With a factor of 1.19, 1.19 *
        // 100 + 5 = 124 matches the same Gross.
        if (container.Gross.Value.HasVatRatio(resultNet1, Config.BaseTaxRate1AsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
          container.Gross.Value.HasVatRatio(resultNet1, Config.BaseTaxRate1AlternativeAsFactor, container.Net3.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
        {
          container.Vat1.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.Net3.Validity = ValidityContainer.SafeByCalculation;

          // Only fields not flagged as user input are overwritten with the computed values.
          if (!container.Net1.IsUserInput)
          {
            container.Net1.Value = resultNet1;
            container.Net1.CalculatedValue = resultNet1;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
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
