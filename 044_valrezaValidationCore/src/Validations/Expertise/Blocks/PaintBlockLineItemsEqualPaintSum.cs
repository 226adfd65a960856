/*
 * Checks that the net totals of the rows in the "LackierungESK" line-item table add up to the
 * container's SumPaint value. PreValidationCheck stores that table in a field that Validate and
 * SetMandatoryFieldsFailed read, so it has to run before them. ValidationAbortCriteriaMet skips
 * sums of 1 or less. A match marks SumPaint and every row total SafeByCalculation.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    public class PaintBlockLineItemsEqualPaintSum : ValidationBase
    {
        /// <summary>
        /// Assigned only in PreValidationCheck; Validate and SetMandatoryFieldsFailed dereference
        /// it, so calling them first would throw a null reference.
        /// </summary>
        private ValidationInputTable _paintBlockTable;

        public PaintBlockLineItemsEqualPaintSum()
        {
            Name = "PaintBlockLineItemsEqualPaintSum";
        }

        [PreConditionDescription("[SumPaint]")] 
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.SumPaint.IsEmpty)
                return false;

            _paintBlockTable = container.GetLineItemTable("LackierungESK");
            if (_paintBlockTable.Equals(ValidationInputTable.Empty))
            {
                return false;
            }

            return true;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // A sum of 0.8 or exactly 1 aborts, while 1.01 goes on to Validate.
            if (container.SumPaint.Value <= 1)
                return true;

            return false;
        }

        [ValidationDescription("[_paintBlockTable] + [_paintBlockTable] = [SumPaint] [THEN] [_paintBlockTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_paintBlockTable] [_paintBlockTable] [SumPaint] [_paintBlockTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +10 =10 5 =5; [WRONG] 5 +20 =25 7 =?")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Every row's net total is collected, nulls included, and IsSum compares the list with
            // SumPaint using Config.SumTolerance.
            List<decimal?> rowValue = _paintBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList();
            if (container.SumPaint.Value.IsSum(rowValue, Config.SumTolerance))
            {
                container.SumPaint.Validity = ValidityContainer.SafeByCalculation;
                foreach (var row in _paintBlockTable.Rows)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }
                return true;
            }
            // On a mismatch nothing is marked, so cell validity stays as it was.
            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Only the row totals are flagged; SumPaint itself is left untouched.
            foreach (ValidationInputRow row in _paintBlockTable.Rows)
            {
                row.TotalPriceNetAfterDiscount.MandatoryValidationFailed = true;
            }
        }
    }
}
