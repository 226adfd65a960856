/*
 * Checks each row of the "ArbeitslohnESK" wage block table for a consistent total and marks its
 * total, single price and count safe by calculation when one holds. A row first tries total =
 * single price × count. Failing that, and given a nonzero TimeBase, it divides the single price by
 * TimeBase and tries total = count × that rate. Failing that too, it tests whether the total is
 * short by exactly 1000. Validate returns true if any row was marked, and PreValidationCheck must
 * run first to load the table.
 */
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    public class WageBlockLineItems : ValidationBase
    {
        /// <summary>
        /// Set by PreValidationCheck and read by Validate and SetMandatoryFieldsFailed.
        /// </summary>
        private ValidationInputTable _wageBlockTable;

        public WageBlockLineItems()
        {
            Name = "WageBlockLineItems";
        }
        [PreConditionDescription("[_wageBlockTable]", false)]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _wageBlockTable = container.GetLineItemTable("ArbeitslohnESK");
            // The run is skipped only for the shared Empty table instance.
            if (_wageBlockTable.Equals(ValidationInputTable.Empty))
                return false;
            return true;
        }
        [ValidationDescription("[SinglePrice] * [Count] = [TotalPrice] [OR] [SinglePrice] * [TimeBase] = [TotalPrice]", false)]
        [CellExampleHeadlineDescription("[SinglePrice] [Count] [TotalPrice]", false)]
        [CellExampleDescription("[SAFE] 5 *5 =50; [WRONG] 5 *10 =20", false)]
        protected override bool Validate(ValidationInputContainer container)
        {
            // Totals from 100 up to but not including 1000 are candidates for the thousand
            // correction below.
            int minAmountEuro = 100;
            int roundAmountEuro = 1000;
            // Set when any row is marked, so one matching row is enough for Validate to return
            // true.
            var isChanged = false;

            foreach (var row in _wageBlockTable.Rows)
            {
                // Example: a single price of 5 and a count of 10 confirm a total of 50.
                if (row.TotalPriceNetAfterDiscount.Value.IsProduct(new List<decimal?> { row.SinglePriceNetAfterDiscount.Value, row.Count.Value }, Config.RoundProduct,
                    Config.RoundProductDecimals, tolerance: Config.ProductTolerance))
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                    isChanged = true;
                }
                else if (container.TimeBase.Value.HasValue && container.TimeBase.Value.Value != 0 && row.SinglePriceNetAfterDiscount.Value.HasValue)
                {
                    // Example: a single price of 60 with a TimeBase of 12 gives a rate of 5, so a
                    // count of 10 confirms a total of 50.
                    var hourlyWage = row.SinglePriceNetAfterDiscount.Value.Value / container.TimeBase.Value.Value;

                    if (
                        row.TotalPriceNetAfterDiscount.Value.IsProduct(new List<decimal?> { row.Count.Value, hourlyWage }, Config.RoundProduct,
                            Config.RoundProductDecimals, tolerance: Config.ProductTolerance)
                        )
                    {
                        row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        row.Count.Validity = ValidityContainer.SafeByCalculation;
                        isChanged = true;
                    }
                    else
                    {
                        // Example: a total read as 250 with count 10 and rate 125 is retried as
                        // 1250. That value is accepted only if the product fits and it does not
                        // exceed SumWages, and the row total is then overwritten with it.
                        if (row.TotalPriceNetAfterDiscount.Value >= minAmountEuro && row.TotalPriceNetAfterDiscount.Value < roundAmountEuro && container.SumWages.Value != null)
                        {
                            var roundResult = row.TotalPriceNetAfterDiscount.Value.Value + roundAmountEuro;

                            if (roundResult.IsProduct(new List<decimal?> { row.Count.Value, hourlyWage }, Config.RoundProduct, Config.RoundProductDecimals, tolerance: Config.ProductTolerance)
                                && roundResult <= container.SumWages.Value)
                            {
                                row.TotalPriceNetAfterDiscount.Value = roundResult;
                                row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                                row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                                row.Count.Validity = ValidityContainer.SafeByCalculation;
                                isChanged = true;
                            }
                        }
                    }
                }
            }
            return isChanged;
        }
        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Flags the single price and count of every row, since these are the factors of the
            // product checks.
            foreach (var row in _wageBlockTable.Rows)
            {
                row.SinglePriceNetAfterDiscount.MandatoryValidationFailed = true;
                row.Count.MandatoryValidationFailed = true;
            }
        }
    }
}
