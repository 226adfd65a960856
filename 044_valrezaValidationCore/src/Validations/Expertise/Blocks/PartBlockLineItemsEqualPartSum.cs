/*
 * Checks that the net totals of the rows in the "ErsatzteileESK" line-item table add up to the
 * container's SumParts value. PreValidationCheck stores that table in a field that Validate and
 * SetMandatoryFieldsFailed read, so it has to run before them. ValidationAbortCriteriaMet skips
 * sums of 1 or less. A match marks SumParts and every row total SafeByCalculation.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    public class PartBlockLineItemsEqualPartSum : ValidationBase
    {
        /// <summary>
        /// Assigned only in PreValidationCheck; Validate and SetMandatoryFieldsFailed dereference
        /// it, so calling them first would throw a null reference.
        /// </summary>
        private ValidationInputTable _partBlockTable;

        public PartBlockLineItemsEqualPartSum()
        {
            Name = "PartBlockLineItemsEqualPartSum";
        }

        [PreConditionDescription("[SumParts] [_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.SumParts.IsEmpty)
                return false;

            _partBlockTable = container.GetLineItemTable("ErsatzteileESK");
            if (_partBlockTable.Equals(ValidationInputTable.Empty))
            {
                return false;
            }
            return true;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // A sum of 0.5 or exactly 1 aborts, while 1.01 goes on to Validate.
            if (container.SumParts.Value <= 1)
                return true;

            return false;
        }

        [ValidationDescription("[_partBlockTable] + [_partBlockTable] = [SumParts] [THEN] [_partBlockTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_partBlockTable] [_partBlockTable] [SumParts] [_partBlockTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +5 =10 5 =5; [WRONG] 5 +10 =20 5 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Every row's net total is collected, nulls included, and IsSum compares the list with
            // SumParts using Config.SumTolerance.
            List<decimal?> rowValue = _partBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList();
            if (container.SumParts.Value.IsSum(rowValue, Config.SumTolerance))
            {
                container.SumParts.Validity = ValidityContainer.SafeByCalculation;
                foreach (var row in _partBlockTable.Rows)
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
            // Only the row totals are flagged; SumParts itself is left untouched.
            foreach (ValidationInputRow row in _partBlockTable.Rows)
            {
                row.TotalPriceNetAfterDiscount.MandatoryValidationFailed = true;
            }
        }
    }
}
