/*
 * Derives the additional-costs sum from the additional-costs block table and checks it, together
 * with the paint, wage and parts sums, against the net total. PreValidationCheck looks up that
 * table and stores it in a field that Validate and GetTotalSumNk later read, so it must run first
 * on the same instance. When the combined sum matches, the additional-costs sum is written and
 * marked safe by calculation, together with the net total.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.FinalAmounts
{
    internal class CalculateAdditionalCosts : ValidationBase
    {
        /// <summary>
        /// Set in PreValidationCheck and read by the validation helpers; it holds the table of the
        /// container checked most recently.
        /// </summary>
        private ValidationInputTable _additionalCostBlockTable;

        public CalculateAdditionalCosts()
        {
            this.Name = "CalculateAdditionalCosts";
        }

        [PreConditionDescription("[_partTable] [_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty)
                return false;

            // A null table declines the check, so later methods can use the field without testing
            // it again.
            _additionalCostBlockTable = container.GetLineItemTable("NebenkostenESK");
            if (_additionalCostBlockTable == null)
            {
                return false;
            }

            return true;
        }
        [ValidationDescription("[_partTable] + [_partTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_paintTable] [_paintTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +10 =15; [WRONG] 5 +10 =20")]
        protected override bool Validate(ValidationInputContainer container)
        {
            if (ValidateWithAllColumnsSimilar(container)) return true;
            return false;
        }

        private bool ValidateWithAllColumnsSimilar(ValidationInputContainer container)
        {
            if (container.NetTotal.IsEmpty)
                return false;

            if (_additionalCostBlockTable.Rows.Count == 0)
            {
                return false;
            }

            // One row without a total is enough to stop, so the sum is taken only when every row
            // contributes.
            if (_additionalCostBlockTable.Rows.Any(c => c.TotalPriceNetAfterDiscount.IsEmpty))
            {
                return false;
            }

            var totalSumNk = GetTotalSumNk();

            // Missing sums count as zero. For example, with additional costs of 10, paint of 5,
            // wages of 5 and no parts, the total of 20 is compared with the net total within
            // Config.SumTolerance.
            var totalSumOthers = 0.0m;
            if (!container.SumPaint.IsEmpty) totalSumOthers += container.SumPaint.Value.Value;
            if (!container.SumWages.IsEmpty) totalSumOthers += container.SumWages.Value.Value;
            if (!container.SumParts.IsEmpty) totalSumOthers += container.SumParts.Value.Value;

            if ((totalSumNk + totalSumOthers).IsSimilar(container.NetTotal.Value, Config.SumTolerance))
            {
                container.SumAdditionalCosts.Value = totalSumNk;
                container.SumAdditionalCosts.Validity = ValidityContainer.SafeByCalculation;
                container.NetTotal.Validity = ValidityContainer.SafeByCalculation;
            }

            return true;
        }

        private decimal? GetTotalSumNk()
        {
            // Rows whose total has no value are left out; when none remain, the result is zero
            // rather than null.
            var rowsWithTotal = _additionalCostBlockTable.Rows.Where(v => v.TotalPriceNetAfterDiscount.Value != null)
                .ToList();
            if (rowsWithTotal.Count == 0)
            {
                return default(decimal);
            }

            return rowsWithTotal.Sum(c => c.TotalPriceNetAfterDiscount.Value);
        }
    }
}
