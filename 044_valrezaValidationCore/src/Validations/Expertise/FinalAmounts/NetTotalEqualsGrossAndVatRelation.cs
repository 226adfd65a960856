/*
 * Confirms the net total and the gross from two conditions: the gross must match the net times the
 * configured base tax factor, and the net must be backed by line-item or block figures. Once the
 * ratio passes, Validate tries three sources in order and stops at the first that fits. These are
 * the net-after-discount rows of the four ESK tables, then the same column of the four plain
 * tables, and finally the block sums for wages, paint, parts and additional costs. Each success
 * marks NetTotal and Gross safe by calculation, and also marks Vat1 when GrossTotal equals
 * NetTotal plus Vat1.
 */
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
  public class NetTotalEqualsGrossAndVatRelation : ValidationBase
  {
    public NetTotalEqualsGrossAndVatRelation() => Name = nameof(NetTotalEqualsGrossAndVatRelation);

    [PreConditionDescription("[NetTotal] [Gross]")]
    protected override bool PreValidationCheck(ValidationInputContainer container)
    {
      if ((container.NetTotal.IsEmpty || container.Gross.IsEmpty))
      {
        return false;
      }

      return true;
    }

    [ValidationDescription("[NetTotal] * [BaseTaxRate1] = [Gross]")]
    [CellExampleHeadlineDescription("[NetTotal] [BaseTaxRate1] [Gross]")]
    [CellExampleDescription("[SAFE] 100 *1.19 =119; [WRONG] 50 *1.19 =159")]
    protected override bool Validate(ValidationInputContainer container)
    {
      // Without this ratio none of the sum checks run, and the method returns false.
      if (container.Gross.Value.HasVatRatio(container.NetTotal.Value, Config.BaseTaxRate1AsFactor, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance))
      {
        // Rows from the four ESK tables are pooled into one list, so the net total is compared
        // with the sum across all of them rather than table by table.
        var table = container.GetLineItemTable("ArbeitslohnESK");
        var table2 = container.GetLineItemTable("LackierungESK");
        var table3 = container.GetLineItemTable("ErsatzteileESK");
        var table4 = container.GetLineItemTable("NebenkostenESK");
        var rowsSums = table.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList();
        rowsSums.AddRange(table2.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value));
        rowsSums.AddRange(table3.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value));
        rowsSums.AddRange(table4.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value));

        if (container.NetTotal.Value.IsSum(rowsSums, Config.SumTolerance))
        {
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          // Only this first branch skips the Vat1 check when Vat1 has no value; the later branches
          // run it in every case.
          if (!container.Vat1.ValueIsEmpty)
          {
            if (container.GrossTotal.Value.IsSum(new List<decimal?> { container.NetTotal.Value, container.Vat1.Value }, Config.SumTolerance))
            {
              container.Vat1.Validity = ValidityContainer.SafeByCalculation;
            }
          }

          return true;
        }

        // The second source is the plain tables, reusing the same variables; it is reached only
        // when the ESK rows did not add up to the net total.
        table = container.GetLineItemTable("Arbeitslohn");
        table2 = container.GetLineItemTable("Lackierung");
        table3 = container.GetLineItemTable("Ersatzteile");
        table4 = container.GetLineItemTable("Nebenkosten");

        rowsSums = table.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList();
        rowsSums.AddRange(table2.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value));
        rowsSums.AddRange(table3.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value));
        rowsSums.AddRange(table4.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value));
        // More than two rows in total are needed here, empty cells included, so a net total
        // matched by one or two rows does not count.
        if (rowsSums.Count > 2 && container.NetTotal.Value.IsSum(rowsSums, Config.SumTolerance))
        {
          container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
          container.Gross.Validity = ValidityContainer.SafeByCalculation;
          if (container.GrossTotal.Value.IsSum(new List<decimal?> { container.NetTotal.Value, container.Vat1.Value }, Config.SumTolerance))
          {
            container.Vat1.Validity = ValidityContainer.SafeByCalculation;
          }

          return true;
        }

        // The third source is the block sums, and only non-empty ones are added, so the list holds
        // between zero and four entries.
        rowsSums = new List<decimal?>();
        if (!container.SumWages.IsEmpty)
        {
          rowsSums.Add(container.SumWages.Value);
        }

        if (!container.SumAdditionalCosts.IsEmpty)
        {
          rowsSums.Add(container.SumAdditionalCosts.Value);
        }

        if (!container.SumPaint.IsEmpty)
        {
          rowsSums.Add(container.SumPaint.Value);
        }

        if (!container.SumParts.IsEmpty)
        {
          rowsSums.Add(container.SumParts.Value);
        }

        // At least two block sums are required. For example, wages 20, paint 15, parts 10 and
        // additional costs 5 back a net total of 50.
        if (rowsSums.Count > 1 && container.NetTotal.Value.IsSum(rowsSums, Config.SumTolerance))
        {
          // Matching block sums are not enough on their own. add becomes true as soon as one block
          // with filled rows equals the sum of its own table's rows, even if the other blocks
          // disagree with theirs.
          bool add = false;
          table = container.GetLineItemTable("Arbeitslohn");
          if (!container.SumWages.IsEmpty && table.Rows.Any(c => !c.TotalPriceNetAfterDiscount.IsEmpty))
          {
            if (container.SumWages.Value.IsSum(table.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value), Config.SumTolerance))
            {
              add = true;
            }
          }

          table2 = container.GetLineItemTable("Lackierung");
          if (!container.SumPaint.IsEmpty && table2.Rows.Any(c => !c.TotalPriceNetAfterDiscount.IsEmpty))
          {
            if (container.SumPaint.Value.IsSum(table2.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value), Config.SumTolerance))
            {
              add = true;
            }
          }

          table3 = container.GetLineItemTable("Ersatzteile");
          if (!container.SumParts.IsEmpty && table3.Rows.Any(c => !c.TotalPriceNetAfterDiscount.IsEmpty))
          {
            if (container.SumParts.Value.IsSum(table3.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value), Config.SumTolerance))
            {
              add = true;
            }
          }

          table4 = container.GetLineItemTable("Nebenkosten");
          if (!container.SumAdditionalCosts.IsEmpty && table4.Rows.Any(c => !c.TotalPriceNetAfterDiscount.IsEmpty))
          {
            if (container.SumAdditionalCosts.Value.IsSum(table4.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value), Config.SumTolerance))
            {
              add = true;
            }
          }

          // If no block is confirmed by its rows, the method falls through to false even though
          // the block sums matched the net total.
          if (add)
          {
            container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
            container.Gross.Validity = ValidityContainer.SafeByCalculation;
            if (container.GrossTotal.Value.IsSum(new List<decimal?> { container.NetTotal.Value, container.Vat1.Value }, Config.SumTolerance))
            {
              container.Vat1.Validity = ValidityContainer.SafeByCalculation;
            }

            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Flags only the net total and the gross as failing a mandatory validation; the block sums and
    /// Vat1 are not flagged.
    /// </summary>
    protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
    {
      output.NetTotal.MandatoryValidationFailed = true;
      output.Gross.MandatoryValidationFailed = true;
    }
  }
}
