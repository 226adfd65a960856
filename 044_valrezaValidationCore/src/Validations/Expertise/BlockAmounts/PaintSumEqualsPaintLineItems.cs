/*
 * Checks that a paint total matches the paint line items and, on a match, marks the involved cells
 * as safe by calculation. PreValidationCheck loads the "Lackierung" and "LackierungESK" tables
 * into fields that Validate then reads, so it must run first. Validate removes qualifying
 * "Lackiermaterial" block amounts from SumPaint and compares the rest with the line-item total
 * within Config.SumTolerance. It sets validity flags only when the two agree.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    public class PaintSumEqualsPaintLineItems : ValidationBase
    {
        public PaintSumEqualsPaintLineItems()
        {
            Name = "PaintSumEqualsPaintLineItems";
        }

        /// <summary>
        /// Returns false, so validation is skipped, when SumPaint is empty, when either table is
        /// missing or equal to ValidationInputTable.Empty, or when the paint table has no rows.
        /// </summary>
        [PreConditionDescription("[SumPaint] [_paintTable] [_paintBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.SumPaint.IsEmpty)
            {
                return false;
            }
            _paintTable = container.GetLineItemTable("Lackierung");
            _paintBlockTable = container.GetLineItemTable("LackierungESK");
            if (_paintTable == null ||  _paintBlockTable == null || _paintTable.Equals(ValidationInputTable.Empty) ||  _paintBlockTable.Equals(ValidationInputTable.Empty) || _paintTable.Rows.Count <= 0)
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[_paintTable] + [_paintTable] = [SumPaint]")]
        [CellExampleHeadlineDescription("[_paintTable] [_paintTable] [SumPaint]")]
        [CellExampleDescription("[SAFE] 5 +10 =15; [WRONG] 5 +10 =20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var lineItems = _paintTable.Rows.GetTotalPriceNetAfterDiscount();
            var summary = container.SumPaint.Value;

            // Each "Lackiermaterial" block row, matched case-insensitively, is subtracted from the
            // total unless both its Percent and Count are empty. For example, SumPaint 115 with
            // one such row of 15 leaves 100, which passes against line items totalling 100.
            foreach (var paintBlock in _paintBlockTable.Rows)
            {
                if (paintBlock.Category.Value != null && paintBlock.Category.Value.Equals("Lackiermaterial",StringComparison.InvariantCultureIgnoreCase))
                {
                    if (paintBlock.Percent.IsEmpty && paintBlock.Count.IsEmpty)
                    {
                        continue;
                    }
                    // A null summary stays null, so no subtraction is attempted on it.
                    if (summary != null) summary -= paintBlock.TotalPriceNetAfterDiscount.Value;
                }
            }

            if (summary.IsSum(lineItems, Config.SumTolerance))
            {
                container.SumPaint.Validity = ValidityContainer.SafeByCalculation;
                // Line items of category "Lackiermaterial" are left unflagged, and every other
                // paint line item is marked safe.
                foreach (var paintLineItem in _paintTable.Rows)
                {
                    if (paintLineItem.Category.Value != null &&paintLineItem.Category.Value.Equals("Lackiermaterial",StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }
                    paintLineItem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    // Flags the block rows of category "Lackierlohn". This happens only if at
                    // least one line item got past the category check above.
                    SetCategoryAsSafeByCalculation("Lackierlohn");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the Category cell of each block row whose category equals the argument exactly.
        /// Unlike the checks in Validate, this comparison is case-sensitive.
        /// </summary>
        private void SetCategoryAsSafeByCalculation(string category)
        {
            var blocks = _paintBlockTable.Rows.Where(v => v.Category.Value == category);
            foreach (var validationInputRow in blocks)
            {
                validationInputRow.Category.Validity = ValidityContainer.SafeByCalculation;
            }
        }

        /// <summary>
        /// Filled by PreValidationCheck and read by Validate and SetCategoryAsSafeByCalculation.
        /// </summary>
        private ValidationInputTable _paintTable;
        private ValidationInputTable _paintBlockTable;
    }
}
