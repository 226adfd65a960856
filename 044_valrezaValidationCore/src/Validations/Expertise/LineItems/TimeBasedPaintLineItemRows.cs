/*
 * Checks paint line items against the paint wage rate from the paint block table. A row's Count
 * and Category are marked safe by calculation when its net total matches one of two price formulas
 * within Config.ProductTolerance. PreValidationCheck loads both tables into fields that Validate
 * reads. The check passes only when a "Lackierlohn" rate exists and every paint row matches.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

// ReSharper disable once CheckNamespace
namespace valreza.Validation.Core.Validations.Expertise.LineItems
{
    public class TimeBasedPaintLineItemRows : ValidationBase
    {
        private ValidationInputTable _paintTable;
        private ValidationInputTable _paintBlockTable;

        public TimeBasedPaintLineItemRows()
        {
            Name = "TimeBasedPaintLineItemRows";
        }

        [PreConditionDescription("[_paintTable] [_paintBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _paintTable = container.GetLineItemTable("Lackierung");
            _paintBlockTable = container.GetLineItemTable("LackierungESK");
            // The block table may have no rows; then no rate is found and Validate fails.
            if (_paintBlockTable.Equals(ValidationInputTable.Empty) || _paintTable.Equals(ValidationInputTable.Empty) || _paintTable.Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("( [Count] * [TimeBase] ) / 100 * [pricePerTimeUnit] = [TotalPrice] [OR] [Count] * [pricePerTimeUnit] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[Count] [pricePerTimeUnit] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 100 *5 =500; [WRONG] 50 *2 =57")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Count × TimeBasePaint is divided by this constant. Count 50 at time base 10 gives a
            // factor of 5, so at rate 20 the first expectation is 100. The second formula ignores
            // the time base and expects 50 × 20 = 1000.
            const int TARIF_NETTO_LACKIERSTUNDE = 100;
            var pricePerCategory = new Dictionary<string, decimal>();
            FillPricePerCategory(pricePerCategory, _paintBlockTable.Rows);

            var allValid = true;
            if (pricePerCategory.ContainsKey("Lackierlohn"))
            {
                decimal pricePerTimeUnit = pricePerCategory["Lackierlohn"];
                // A row that fails both formulas makes the result false, but the loop continues so
                // matching rows are still marked. A missing Count makes both expectations null, so
                // that row fails.
                foreach (var validationInputRow in _paintTable.Rows)
                {
                    var wageFactor = (validationInputRow.Count.Value * container.TimeBasePaint.Value) / TARIF_NETTO_LACKIERSTUNDE;
                    var expectedTotalPrice = wageFactor * pricePerTimeUnit;
                    var expectedTotalPrice2 = validationInputRow.Count.Value * pricePerTimeUnit;

                    if (expectedTotalPrice.HasValue && validationInputRow.TotalPriceNetAfterDiscount.Value.HasValue && expectedTotalPrice.Value.IsInTolerance(validationInputRow.TotalPriceNetAfterDiscount.Value.Value, Config.ProductTolerance))
                    {
                        validationInputRow.Count.Validity = ValidityContainer.SafeByCalculation;
                        validationInputRow.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    else if (expectedTotalPrice2.HasValue && validationInputRow.TotalPriceNetAfterDiscount.Value.HasValue && expectedTotalPrice2.Value.IsInTolerance(validationInputRow.TotalPriceNetAfterDiscount.Value.Value, Config.ProductTolerance))
                    {
                        validationInputRow.Count.Validity = ValidityContainer.SafeByCalculation;
                        validationInputRow.Category.Validity = ValidityContainer.SafeByCalculation;
                    }
                    else
                        allValid = false;
                }
            }
            else
                allValid = false;

            return allValid;
        }

        /// <summary>
        /// Keeps the unit price of the first row per category that has one. Later rows of that
        /// category are ignored, but a row without a price does not block a later row. Rows without
        /// a category are skipped.
        /// </summary>
        private static void FillPricePerCategory(Dictionary<string, decimal> dict, ValidationInputRowList validationInputRows)
        {
            foreach (var line in validationInputRows)
            {
                if (line.Category.Value != null && !dict.ContainsKey(line.Category.Value))
                {
                    if (line.SinglePriceNetAfterDiscount.Value.HasValue)
                        dict[line.Category.Value] = line.SinglePriceNetAfterDiscount.Value.Value;
                }
            }
        }
    }
}
