/*
 * Checks that the net totals of all rows in the "ArbeitslohnESK" wage block table sum to the
 * captured wage sum. When they do, it marks the sum and every row total safe by calculation.
 * PreValidationCheck requires a wage sum and loads the table into a field that Validate and
 * SetMandatoryFieldsFailed read. The run is aborted when the wage sum is 1 or less.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.Blocks {
    public class WageBlockLineItemsEqualWageSum : ValidationBase {
        private ValidationInputTable _wageBlockTable;

        public WageBlockLineItemsEqualWageSum() {
            Name = "WageBlockLineItemsEqualWageSum";
        }

        [PreConditionDescription("[_wageBlockTable] [SumWages]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container) {
            // Without a captured wage sum there is nothing to compare the row totals against.
            if (container.SumWages.IsEmpty)
                return false;
            _wageBlockTable = container.GetLineItemTable("ArbeitslohnESK");
            if (_wageBlockTable.Equals(ValidationInputTable.Empty))
                return false;
            return true;
        }

        public override bool ValidationAbortCriteriaMet(ValidationInputContainer container) {
            // Example: a sum of 0.80 aborts and 1.50 continues; a null value compares false and
            // does not abort.
            if (container.SumWages.Value <= 1) {
                return true;
            }
            return false;
        }

        [ValidationDescription("[_wageBlockTable] + [_wageBlockTable] = [SumWages] [THEN] [_wageBlockTable] = [TotalPrice]", false)]
        [CellExampleHeadlineDescription("[_wageBlockTable] [_wageBlockTable] [SumWages] [_wageBlockTable] [TotalPrice]", false)]
        [CellExampleDescription("[SAFE] 5 +5 =10 5 =5; [WRONG] 5 +10 =20 5 =0", false)]
        protected override bool Validate(ValidationInputContainer container) {
            // Null row totals are passed on to IsSum as they are.
            var priceValues = _wageBlockTable.Rows.Select(row => row.TotalPriceNetAfterDiscount.Value).ToList();

            if (container.SumWages.Value.IsSum(priceValues, Config.SumTolerance)) {
                container.SumWages.Validity = ValidityContainer.SafeByCalculation;
                foreach (var row in _wageBlockTable.Rows) {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }
                return true;
            }

            return false;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output) {
            // Only row totals are flagged here, since they are the sole inputs of the sum check.
            foreach (var row in _wageBlockTable.Rows) {
                row.TotalPriceNetAfterDiscount.MandatoryValidationFailed = true;
            }
        }
    }
}
