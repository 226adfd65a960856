/*
 * Checks each wage line item for single price times count equals total, and marks the three fields
 * of every matching row safe by calculation. PreValidationCheck stores the wage table in a field
 * that Validate reads, and declines when the table is empty or has no rows.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.LineItems
{
    public class WageLineItemRows : ValidationBase
    {
        private ValidationInputTable _wageTable;

        public WageLineItemRows()
        {
            this.Name = "WageLineItemRows";
        }

        [PreConditionDescription("[_wageTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _wageTable = container.GetLineItemTable("Arbeitslohn");

            if (_wageTable.Equals(ValidationInputTable.Empty) || !(_wageTable.Rows.Count > 0))
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[SinglePrice] * [Count] = [TotalPrice]")]
        [CellExampleHeadlineDescription("[SinglePrice] [Count] [TotalPrice]")]
        [CellExampleDescription("[SAFE] 100 *5 =500; [WRONG] 50 *2 =57")]
        protected override bool Validate(ValidationInputContainer container)
        {
            // The result starts false and turns true at the first matching row, so it is true if
            // any row matches; rows that do not match keep their validities. Example: 100 * 5 =
            // 500 passes, while 50 * 2 against 57 does not.
            var success = false;
            foreach (var row in _wageTable.Rows)
            {
                var values = new List<decimal?> { row.SinglePriceNetAfterDiscount.Value, row.Count.Value };
                var total = row.TotalPriceNetAfterDiscount.Value;

                // IsProduct receives Config's rounding switch, its number of decimals, normal
                // rounding mode and ProductTolerance for the comparison.
                var isProduct = total.IsProduct(values, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Normal, Config.ProductTolerance);
                if (isProduct)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Count.Validity = ValidityContainer.SafeByCalculation;
                    success = true;
                }
            }

            return success;
        }
    }
}
