/*
 * Checks that the net totals after discount of the rows in four block tables (work, paint, parts
 * and additional costs) add up to the recorded net total. On a match it marks the net total and
 * every one of those row totals as safe by calculation. PreValidationCheck gates the check and
 * declines when the net total is empty or already safe by calculation, so a net total confirmed by
 * another calculation is not re-evaluated here.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
    public class BlockPositionsEqualNetTotal : ValidationBase
    {
        public BlockPositionsEqualNetTotal() : base()
        {
            this.Name = "BlockPositionsEqualNetTotal";
        }

        /// <summary>
        /// Returning false declines the check when there is nothing to compare against, or when the
        /// net total already carries the safe-by-calculation state this check would set.
        /// </summary>
        [PreConditionDescription("[NetTotal]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty ||
                container.NetTotal.Validity == ValidityContainer.SafeByCalculation)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[paintBlockTable] + [partBlockTable] + [addCostBlockTable] + [workBlockTable] = [NetTotal]")]
        [CellExampleHeadlineDescription("[paintBlockTable] [partBlockTable] [addCostBlockTable] [workBlockTable] [NetTotal]")]
        [CellExampleDescription("[SAFE] 5 +5 +10 +5 =25; [WRONG] 5 +10 +10 +5 =20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var workBlockTable = container.GetLineItemTable("ArbeitslohnESK");
            var paintBlockTable = container.GetLineItemTable("LackierungESK");
            var partBlockTable = container.GetLineItemTable("ErsatzteileESK");
            var addCostBlockTable = container.GetLineItemTable("NebenkostenESK");

            // All row totals go into one flat list, so IsSum compares the net total with the sum
            // over all four tables. For example, rows of 5, 5, 10 and 5 sum to 25 and match a net
            // total of 25 within Config.SumTolerance.
            var rowTotals = workBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList();
            rowTotals.AddRange(paintBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList());
            rowTotals.AddRange(partBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList());
            rowTotals.AddRange(addCostBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList());

            if (container.NetTotal.Value.IsSum(rowTotals, Config.SumTolerance))
            {
                // Validities change only on a match; a mismatch returns false and leaves every
                // field as it was.
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;

                // Every row of each table is marked, because the matching sum confirms all
                // contributing values together rather than any single one.
                foreach (var row in workBlockTable.Rows)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }

                foreach (var row in paintBlockTable.Rows)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }

                foreach (var row in partBlockTable.Rows)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }

                foreach (var row in addCostBlockTable.Rows)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }

                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
        }
    }
}
