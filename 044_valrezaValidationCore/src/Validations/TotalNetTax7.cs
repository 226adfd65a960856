/*
 * Checks an invoice taxed only at the second rate: Gross must equal Vat2 + NetTotal, and also
 * NetTotal scaled by the configured second rate factor. A value in NoDecimalPlaceDiffValue is
 * added to the sum check and taken off Gross before the ratio check. On success Vat2, Gross and
 * NetTotal are marked SafeByCalculation, and Net2 and VatTotal are filled unless user-entered. The
 * rule is flagged mandatory, and SetMandatoryFieldsFailed marks the fields it checks and fills.
 */
namespace valreza.Validation.Core.Validations
{
  using System.Collections.Generic;
  using System.Linq;

  using valreza.AF.Common.Extensions;
  using valreza.Validation.Core.Input;
  using valreza.Learning.Domain.Validation;
  using valreza.Translation;
  using valreza.CaptureThis.Common.Recognition;

  public class TotalNetTax7 : ValidationBase
  {
    public TotalNetTax7()
    {
      this.Name = "TotalNetTax7";
      this.IsMandatory = true;
    }

    [PreConditionDescription(@"[NetTotal] [Gross] ![Net1] ![Vat1] ![Net2] [Vat2] ![UsedPartTax] ![Net0]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      // NetTotal, Vat2 and Gross must be filled, and Net1, Net2 and Vat1 empty. A filled
      // UsedPartTax or Net3 is rejected separately below.
      if (!(!container.NetTotal.IsEmpty && !container.Vat2.IsEmpty && !container.Gross.IsEmpty
        && container.Net2.IsEmpty && container.Net1.IsEmpty && container.Vat1.IsEmpty))
      {
        return false;
      }
      else if (!container.UsedPartTax.IsEmpty || !container.Net3.IsEmpty)
      {
        return false;
      }
      return true;
    }


    [ValidationDescription(@"[NetTotal] + [Vat2] = [Gross] [AND] [NetTotal] * [BaseTaxRate2] = [Gross]")]
    [CellExampleHeadlineDescription(@"[NetTotal] [VatTotal] [Gross] [NetTotal] [BaseTaxRate2]")]
    [CellExampleDescription(@"[SAFE] 100 +7 =107= 100 *1.07; [WRONG] 100 +7 =149= 100 *1.07")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // build a list
      List<decimal?> list1 = new List<decimal?>() { container.Vat2.Value, container.NetTotal.Value, container.NoDecimalPlaceDiffValue.Value };
      

      // Example: 7 + 100 = 107 against a Gross of 107. With NoDecimalPlaceDiffValue 0.05 and Gross
      // 107.05, the sum 7 + 100 + 0.05 matches as well.
      if (container.Gross.Value.IsSum(list1, Config.SumTolerance))
      {
        // This is a local copy, so the adjustment below changes only the value used for the ratio
        // check, never container.Gross.Value.
        decimal? gross = container.Gross.Value;
        if (container.NoDecimalPlaceDiffValue.Value != null)
        {
          // if the recognized capital amout is like (1,000.07) the acceptable amount for e.g. 1000 is from (999.98 for a 2 decimal place value). So we calculate
          // this value within this validation and crosscheck with the recognized value (stored in the container) and the calculated value.
          gross -= (decimal)container.NoDecimalPlaceDiffValue.Value;
        }

        // Only one factor is tried here. Continuing the example, the adjusted gross 107.00 is
        // compared with NetTotal times the factor, e.g. 1.07 * 100 = 107.
        if (gross.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate2AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
        {
          container.Vat2.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

          if (!container.Net2.IsUserInput)
          {
            container.Net2.Value = container.NetTotal.Value;
            container.Net2.CalculatedValue = container.NetTotal.Value;
            container.Net2.Validity = ValidityContainer.SafeByCalculation;
          }

          if (!container.VatTotal.IsUserInput)
          {
            container.VatTotal.Value = container.Vat2.Value;
            container.VatTotal.CalculatedValue = container.Vat2.Value;
            container.VatTotal.Validity = ValidityContainer.SafeByCalculation;
          }
          
          return true;
        }
      }

      return false;
    }

    protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
    {
      // Flags the three checked fields plus the derived Net2 and VatTotal.
      output.Vat2.MandatoryValidationFailed = true;
      output.NetTotal.MandatoryValidationFailed = true;
      output.Net2.MandatoryValidationFailed = true;
      output.Gross.MandatoryValidationFailed = true;
      output.VatTotal.MandatoryValidationFailed = true;
    }
  }
}
