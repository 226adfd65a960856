/*
 * Works out the quantity of one wage block row whose values were not read reliably. It does this
 * by comparing the summed quantities of the wage line items with the reliable block quantities.
 * PreValidationCheck stores both tables in fields, and Validate reads those fields, so it depends
 * on that check having run first. Validate accepts the gap only if it reproduces the row's single
 * price from its total, scaled by the container's time base. It then writes the gap into the row
 * and marks the wage counts and that row's values as safe by calculation.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using valreza.Validation.Core.Validations;
using System.Linq;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    internal class CalculateWageCountEsk : ValidationBase
    {
        /// <summary>
        /// Assigned only in PreValidationCheck; Validate uses both tables without a null check.
        /// </summary>
        private ValidationInputTable _wageTable;
        private ValidationInputTable _wageBlockTable;

        public CalculateWageCountEsk()
        {
            Name = "CalculateWageCount";
        }

        [PreConditionDescription("[_partTable] [_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.SumWages.IsEmpty)
            {
                return false;
            }
            _wageTable = container.GetLineItemTable("Arbeitslohn", RecognitionSource.None);
            _wageBlockTable = container.GetLineItemTable("ArbeitslohnESK", RecognitionSource.None);
            // Skips the check when either table is missing or is the empty instance, or when the
            // wage table has no rows.
            if (_wageTable == null || _wageTable.Equals(ValidationInputTable.Empty)
                || _wageBlockTable == null || _wageBlockTable.Equals(ValidationInputTable.Empty)
                || _wageTable.Rows.Count <= 0)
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
            var wageFound = false;
            if (container.SumWages.IsEmpty)
            {
                return false;
            }
            if (!container.SumWages.IsSafe)
            {
                return false;
            }
            // safeCounter counts block rows with any unsafe field, and safeSum adds the counts of
            // fully safe rows. interrupted keeps the last unsafe row and interruptedSafe the last
            // safe row that has a count.
            int safeCounter = 0;
            decimal safeSum = 0;
            decimal interruptedSum = 0;
            ValidationInputRow interrupted = null;
            ValidationInputRow interruptedSafe = null;
            foreach (var row in _wageBlockTable.Rows)
            {
                if (!row.Count.IsSafe || !row.TotalPriceNetAfterDiscount.IsSafe ||
                    !row.SinglePriceNetAfterDiscount.IsSafe)
                {
                    if (!row.Count.IsEmpty)
                    {
                        interruptedSum += row.Count.Value.Value;  
                    }
                    safeCounter++;
                    interrupted = row;
                    continue;
                }
                if (!row.Count.IsEmpty)
                {
                    interruptedSafe = row;
                    safeSum += row.Count.Value.Value;   
                }
            }

            // Only one unsafe block row can be solved, because the single difference is assigned
            // to it.
            if (safeCounter > 1)
            {
                return false;
            }

            if (interruptedSafe == null)
            {
                return false;
            }
            if (interrupted == null)
            {
                return false;
            }
            if (!interrupted.TotalPriceNetAfterDiscount.IsSafe)
            {
                return false;
            }

            if (_wageTable.Rows.Any(c => !c.TotalPriceNetAfterDiscount.IsSafe))
            {
                return false;
            }
            if (container.TimeBase.IsEmpty)
            {
                return false;
            }

            var quantGauge = _wageTable.Rows.GetQuantities();
            // Fewer than five wage rows ends the validation with false.
            if (_wageTable.Rows.Count < 5)
            {
                return false;
            }
            var lookingSum = quantGauge.Sum();
            // Example: wage quantities summing to 8 and safe block counts of 5 leave 3 for the
            // unsafe row. A gap of 0 leaves nothing to assign.
            var differenceSum = lookingSum - safeSum;
            if (differenceSum == 0)
            {
                return false;
            }
            var singlePriceSafe = false;
            if (container.TimeBase.Value != null)
            {
                // With time base 10 the gap is divided by 10 first, so a total of 60 over a gap of
                // 3 gives 60 / 0.3 = 200. After rounding, that must match the single price within
                // Config.SumTolerance.
                if (container.TimeBase.Value == 10
                    && (interrupted.TotalPriceNetAfterDiscount.Value
                        / (differenceSum / (decimal?)container.TimeBase.Value)).Round() 
                    .IsSimilar(interrupted.SinglePriceNetAfterDiscount.Value, Config.SumTolerance))
                {
                    singlePriceSafe = true;
                }
                // Time bases 100 and 12 divide the total by the gap directly, so 60 / 3 = 20. Any
                // other time base leaves singlePriceSafe false.
                if (container.TimeBase.Value == 100
                    && (interrupted.TotalPriceNetAfterDiscount.Value
                        / differenceSum).Round()
                    .IsSimilar(interrupted.SinglePriceNetAfterDiscount.Value, Config.SumTolerance))
                {
                    singlePriceSafe = true;
                }
                if (container.TimeBase.Value == 12
                    && (interrupted.TotalPriceNetAfterDiscount.Value
                        / differenceSum).Round()
                    .IsSimilar(interrupted.SinglePriceNetAfterDiscount.Value, Config.SumTolerance))
                {
                    singlePriceSafe = true;
                }
            }
            if (singlePriceSafe)
            {
                foreach (var row in _wageTable.Rows)
                {
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                }
                // The gap is rounded to two places before it replaces the unsafe row's count.
                interrupted.Count.Value = differenceSum.Round(2);
                interrupted.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                interrupted.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                interrupted.Count.Validity = ValidityContainer.SafeByCalculation;
                return true;
            }

            // Reached when no time base rule matched, so the result is false.
            return wageFound;
        }
    }
}
