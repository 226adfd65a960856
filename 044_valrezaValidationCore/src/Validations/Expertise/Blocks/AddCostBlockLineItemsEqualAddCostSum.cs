/*
 * Checks that the net totals of the additional-cost block rows ("NebenkostenESK") add up to the
 * document's SumAdditionalCosts. When they do, it marks the sum and every row total as safe by
 * calculation. PreValidationCheck loads the table into a field that Validate and
 * SetMandatoryFieldsFailed then read, so it has to run before either of them.
 * ValidationAbortCriteriaMet stops the check for sums of 1 or less.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Linq;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    public class AddCostBlockLineItemsEqualAddCostSum : ValidationBase
    {
        /// <summary>
        /// Set only by PreValidationCheck; until that runs it is null.
        /// </summary>
        private ValidationInputTable _addCostBlockTable;

        public AddCostBlockLineItemsEqualAddCostSum()
        {
            Name = "AddCostBlockLineItemsEqualAddCostSum";
        }

        [PreConditionDescription("[SumAdditionalCosts] [_addCostBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Without a document sum there is nothing to compare the rows against, so the check is
            // skipped.
            if (container.SumAdditionalCosts.IsEmpty)
            {
                return false;
            }

            _addCostBlockTable = container.GetLineItemTable("NebenkostenESK");

            if (_addCostBlockTable.Equals(ValidationInputTable.Empty))
            {
                return false;
            }
            return true;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container)
        {
            // This is a lifted comparison, so a null sum yields false here; only a present sum of
            // at most 1, e.g. 0.5, aborts.
            if (container.SumAdditionalCosts.Value <= 1)
                return true;
            return false;
        }

        [ValidationDescription("[_addCostBlockTable] + [_addCostBlockTable] = [SumAdditionalCosts] [THEN] [_addCostBlockTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_addCostBlockTable] [_addCostBlockTable] [SumAdditionalCosts] [_addCostBlockTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +5 =10 5 =5; [WRONG] 5 +10 =20 5 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var rslt = false;
            // Row totals are taken in table order. For example, rows 5 and 5 against a sum of 10
            // pass within Config.SumTolerance, while rows 5 and 10 against 20 do not.
            var list = _addCostBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList();

            // Sum is correct
            if (container.SumAdditionalCosts.Value.IsSum(list, Config.SumTolerance))
            {
                container.SumAdditionalCosts.Validity = ValidityContainer.SafeByCalculation;

                foreach (var cell in _addCostBlockTable.Rows)
                {
                    cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }

                rslt = true;
            }

            return rslt;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Flags the total of every row, but not the sum field itself.
            foreach (var cell in _addCostBlockTable.Rows)
            {
                cell.TotalPriceNetAfterDiscount.MandatoryValidationFailed = true;
            }
        }
    }
}
