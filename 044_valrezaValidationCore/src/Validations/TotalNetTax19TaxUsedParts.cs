/*
 * Checks a single-rate invoice that carries a separate tax amount in UsedPartTax and no Net3.
 * PreValidationCheck requires the right fields to be filled or empty. Validate requires Gross to
 * equal Vat1 + UsedPartTax + NetTotal, and also NetTotal scaled by one of two configured rate
 * factors plus UsedPartTax. On success it marks the four checked fields SafeByCalculation. Unless
 * they are user-entered, it also sets Net1 to NetTotal and VatTotal to both tax amounts together.
 * The constructor flags the rule as mandatory, and SetMandatoryFieldsFailed marks the fields it
 * reads and fills as failed.
 */
namespace valreza.Validation.Core.Validations
{
  using System.Collections.Generic;

  using valreza.AF.Common.Extensions;
  using valreza.Validation.Core.Input;
  using valreza.Learning.Domain.Validation;
  using valreza.Translation;
  using valreza.CaptureThis.Common.Recognition;

  public class TotalNetTax19TaxUsedParts : ValidationBase
  {
    public TotalNetTax19TaxUsedParts()
    {
      this.Name = "TotalNetTax19TaxUsedParts";
      this.IsMandatory = true;
    }

    [CellExampleDescription(@"[NetTotal] [Vat1] ![Net0] [Gross] ![Net1] ![Vat2] ![Net2] [UsedPartTax]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // NetTotal, Vat1, UsedPartTax and Gross must be filled, and Net1, Net2 and Vat2 empty. A
      // filled Net3 is rejected separately below.
      if (!(!container.NetTotal.IsEmpty && !container.Vat1.IsEmpty && !container.UsedPartTax.IsEmpty && !container.Gross.IsEmpty
        && container.Net1.IsEmpty && container.Net2.IsEmpty && container.Vat2.IsEmpty))
      {
        return false;
      }
      else if (!container.Net3.IsEmpty)
      {
        return false;
      }
      return true;
    }


    [ValidationDescription(@"[Vat1] + [UsedPartTax] + [NetTotal] = [Gross] [AND] [NetTotal] * [BaseTaxRate1] + [UsedPartTax] ) = [Gross]")]
    [CellExampleHeadlineDescription(@"[Vat1] [NetTotal] [UsedPartTax] [Gross] [BaseTaxRate1] [NetTotal] [UsedPartTax]")]
    [CellExampleDescription(@"[SAFE] 19 +100 +10 =129= 1.19 *100 +10; [WRONG] 50 +100 +10 =129= 1.19 *100 +10")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // build a list
      List<decimal?> list1 = new List<decimal?>() { container.Vat1.Value, container.UsedPartTax.Value, container.NetTotal.Value };

      // Example: 19 + 10 + 100 = 129 against a Gross of 129. With a factor of 1.19, the ratio
      // check gives 1.19 * 100 + 10 = 129.
      if (container.Gross.Value.IsSum(list1, Config.SumTolerance))
      {
        if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance) ||
          container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AlternativeAsFactor, container.UsedPartTax.Value, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
        {
          container.Vat1.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.UsedPartTax.Validity = ValidityContainer.SafeByCalculation;

          if (!container.Net1.IsUserInput)
          {
            container.Net1.Value = container.NetTotal.Value;
            container.Net1.CalculatedValue = container.Net1.Value;
            container.Net1.Validity = ValidityContainer.SafeByCalculation;
          }

          if (!container.VatTotal.IsUserInput)
          {
            // VatTotal here is the sum of both tax amounts, 19 + 10 = 29 in the example.
            container.VatTotal.Value = container.Vat1.Value + container.UsedPartTax.Value;
            container.VatTotal.CalculatedValue = container.Vat1.Value + container.UsedPartTax.Value;
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
          }

          return true;
        }
      }

      return false;
    }

    protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
    {
      // Flags every field this rule checks or fills: the four checked inputs plus the derived Net1
      // and VatTotal.
      output.Vat1.MandatoryValidationFailed = true;
      output.NetTotal.MandatoryValidationFailed = true;
      output.Net1.MandatoryValidationFailed = true;
      output.Gross.MandatoryValidationFailed = true;
      output.UsedPartTax.MandatoryValidationFailed = true;
      output.VatTotal.MandatoryValidationFailed = true;
    }
  }
}
