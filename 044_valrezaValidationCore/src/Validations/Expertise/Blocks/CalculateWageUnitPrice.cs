/*
 * Fills in a missing unit price on rows of the wage block ("ArbeitslohnESK") by dividing the net
 * total by the count, scaled according to TimeBase. The computed price is then marked safe by
 * calculation. Only rows that have no unit price, and whose count and total are both present and
 * already safe, are touched, so only previously validated values feed the calculation.
 * PreValidationCheck loads the table into a field that Validate reads, so it must run first.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    public class CalculateWageUnitPrice : ValidationBase
    {
        private ValidationInputTable _workBockTable;

        public CalculateWageUnitPrice()
        {
            Name = "CalculateWageUnitPrice";
        }

        [PreConditionDescription("[_workTable] [_workBockTable] [_additionalCostBockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _workBockTable = container.GetLineItemTable("ArbeitslohnESK");

            if (_workBockTable == null || _workBockTable.Equals(ValidationInputTable.Empty))
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[_workTable] + [_workTable] = [sumWages] [THEN] [_workTable] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[_workTable] [_workTable] [sumWages] [_workTable] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 5 +5 =10 5 =5; [WRONG] 5 +10 =20 5 =0")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var valid = false;

            // Without a time base no row can be computed, so no cell is changed.
            if (container.TimeBase.IsEmpty)
            {
                return false;
            }

            foreach (var cell in _workBockTable.Rows)
            {
                // A row that already has a unit price is never overwritten.
                if (cell.SinglePriceNetAfterDiscount.Value == null && cell.Count.IsSafe && cell.TotalPriceNetAfterDiscount.IsSafe && cell.TotalPriceNetAfterDiscount.Value != null && cell.Count.Value != null)
                {
                    // Only the time bases 10, 100 and 12 are handled; rows under any other value
                    // keep their missing price.
                    switch (container.TimeBase.Value)
                    {
                        // Here the count is taken in tenths. For example, a total of 60 and a
                        // count of 20 give 60 / (20 / 10) = 30.
                        case 10:
                            cell.SinglePriceNetAfterDiscount.Value =
                                (cell.TotalPriceNetAfterDiscount.Value / (cell.Count.Value / container.TimeBase.Value)).Round(3);
                            cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            break;

                        // Here, and for time base 12, the count is used as it is. For example, a
                        // total of 60 and a count of 20 give 3, rounded with Round(3).
                        case 100:
                            cell.SinglePriceNetAfterDiscount.Value =
                                (cell.TotalPriceNetAfterDiscount.Value / cell.Count.Value).Round(3);
                            cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            break;

                        case 12:
                            cell.SinglePriceNetAfterDiscount.Value =
                                (cell.TotalPriceNetAfterDiscount.Value / cell.Count.Value).Round(3);
                            cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                            break;
                    }
                }
            }
            return valid;
        }
    }
}
