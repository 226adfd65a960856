/*
 * Checks the paint block ("LackierungESK") in three passes over its rows, grouped by category.
 * Paint-labour rows ("Lackierlohn") are checked together as one unit price times their summed
 * count. Paint-material rows ("Lackiermaterial") are checked on their own or as a share of the
 * summed labour total, and all other rows as plain unit price times count. Each matching row gets
 * its cells marked safe by calculation, and Validate returns true when at least one row in any
 * pass matched. The material pass falls back on the labour total from the first pass, so the
 * passes must keep this order.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    /// <summary>
    /// Blockspalte der EK: SinglePriceNetAfterDiscount * Count = TotalPrice ODER SinglePriceNetAfterDiscount * TimeBase = TotalPrice 
    /// </summary>
    public class PaintBlockLineItems : ValidationBase
    {
        /// <summary>
        /// Set by PreValidationCheck before Validate or SetMandatoryFieldsFailed read it.
        /// </summary>
        private ValidationInputTable _paintBlockTable;

        public PaintBlockLineItems()
        {
            Name = "PaintBlockLineItems";
        }

        [PreConditionDescription("[_paintBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _paintBlockTable = container.GetLineItemTable("LackierungESK");

            if (_paintBlockTable.Equals(ValidationInputTable.Empty))
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[SinglePrice] * [Count] = [TotalPrice] [OR] [SinglePrice] * [TimeBase] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[SinglePrice] [Count] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 *10 =50; [WRONG] 5 *10 =20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Threshold for material counts: values below 1 are taken as fractions, and larger
            // ones as percentages.
            var index = 1;

            var isAnyValid = false;
            var paintCost = _paintBlockTable.Rows.Where(v=>v.Category.Value!=null && v.Category.Value.Equals("Lackierlohn", StringComparison.Ordinal)).ToList();

            // Stays null when there are no labour rows, which turns off the share check for
            // material rows.
            decimal? totalPriceToBeChecked;
            totalPriceToBeChecked = null;

            if (paintCost.Count > 0)
            {
                // The first labour row's unit price stands for all labour rows. For example, a
                // unit price of 40 with counts 2 and 3 and totals 80 and 120 gives 200 = 40 * 5,
                // and all those rows are marked.
                var paintCostSinglePrice = paintCost[0].SinglePriceNetAfterDiscount.Value;
                // A Sum over nullable decimals skips nulls and returns 0 rather than null, so this
                // has a value whenever a labour row exists.
                totalPriceToBeChecked = paintCost.Sum(v => v.TotalPriceNetAfterDiscount.Value);
                var count = paintCost.Sum(v=>v.Count.Value);

                var valuesToCalculate = new List<decimal?> { paintCostSinglePrice, count};

                if (totalPriceToBeChecked.IsProduct(valuesToCalculate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    foreach (var cell in paintCost)
                    {
                        cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        cell.Count.Validity = ValidityContainer.SafeByCalculation;
                        cell.Category.Validity = ValidityContainer.SafeByCalculation;
                        isAnyValid = true;
                    }
                }
                else if (container.TimeBasePaint.Value.HasValue && container.TimeBasePaint.Value.Value != 0 && paintCostSinglePrice.HasValue)
                {
                    var SinglePriceNetAfterDiscount = paintCostSinglePrice.Value / container.TimeBasePaint.Value.Value;

                    valuesToCalculate = new List<decimal?> { SinglePriceNetAfterDiscount, count };

                    if (totalPriceToBeChecked.IsProduct(valuesToCalculate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                    {
                        foreach (var cell in paintCost)
                        {
                            cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            cell.Count.Validity = ValidityContainer.SafeByCalculation;
                            cell.Category.Validity = ValidityContainer.SafeByCalculation;
                            isAnyValid = true;
                        }
                    }
                }

            }

            // string.Equals(string) compares ordinally, just like the labour filter above.
            var paintMaterial = _paintBlockTable.Rows.Where(v=>v.Category.Value!=null && v.Category.Value.Equals("Lackiermaterial")).ToList();

            if (paintMaterial.Count > 0)
            {
                foreach (var cell in paintMaterial)
                {
                    var valuesToCalculate = new List<decimal?> { cell.SinglePriceNetAfterDiscount.Value, cell.Count.Value};

                    if (cell.TotalPriceNetAfterDiscount.Value.IsProduct(valuesToCalculate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                    {
                        cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        cell.Count.Validity = ValidityContainer.SafeByCalculation;
                        cell.Category.Validity = ValidityContainer.SafeByCalculation;
                        isAnyValid = true;
                        // A row that passed the direct check skips the share check.
                        continue;
                    }

                    // The share check is made against the summed labour total, and it is used even
                    // when the labour rows themselves did not pass.
                    if (totalPriceToBeChecked.HasValue)
                    {
                        // For example, a count of 15 becomes 0.15 and a count of 0.15 stays as it
                        // is; with a labour total of 200, both require a material total of 30.
                        var count = cell.Count.Value < index ? cell.Count.Value : (cell.Count.Value / 100);

                        valuesToCalculate = new List<decimal?> { count, totalPriceToBeChecked };

                        if (cell.TotalPriceNetAfterDiscount.Value.IsProduct(valuesToCalculate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                        {
                            // The unit price plays no part in this check, so its validity is left
                            // unchanged.
                            cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            cell.Count.Validity = ValidityContainer.SafeByCalculation;
                            cell.Category.Validity = ValidityContainer.SafeByCalculation;
                            isAnyValid = true;
                        }
                    }
                }
            }

            // The remaining rows are checked whether or not any material row exists.
            foreach (var cell in _paintBlockTable.Rows)
            {
                // Labour and material rows were handled above; rows whose category or category
                // value is null fall through to the plain product check.
                if (cell.Category!=null&&cell.Category.Value!=null&&(cell.Category.Value.Equals("Lackiermaterial", StringComparison.Ordinal) || cell.Category.Value.Equals("Lackierlohn", StringComparison.Ordinal)))
                {
                    continue;
                }

                var valuesToCalculate = new List<decimal?> { cell.Count.Value, cell.SinglePriceNetAfterDiscount.Value };

                if (cell.TotalPriceNetAfterDiscount.Value.IsProduct(valuesToCalculate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    cell.Count.Validity = ValidityContainer.SafeByCalculation;
                    isAnyValid = true;
                }
            }

            return isAnyValid;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Marks the unit price and count of every row, whatever its category.
            foreach (var cell in _paintBlockTable.Rows)
            {
                cell.SinglePriceNetAfterDiscount.MandatoryValidationFailed = true;
                cell.Count.MandatoryValidationFailed = true;
            }
        }
    }
}
