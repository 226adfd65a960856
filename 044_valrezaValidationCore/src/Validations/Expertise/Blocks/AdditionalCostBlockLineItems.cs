/*
 * Checks each row of the additional-cost block ("NebenkostenESK") for unit price times count
 * equalling the net total, with a fallback for prices quoted per time base. A row that matches
 * either way gets its total, unit price and count marked safe by calculation; rows that match
 * neither way are left untouched. Validate reports success once at least one row matched, so a
 * single consistent row is enough. PreValidationCheck stores the table in a field that Validate
 * and SetMandatoryFieldsFailed rely on, so it must run first.
 */
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.Blocks
{
    /// <summary>
    /// Blockspalte der EK: SinglePriceNetAfterDiscount * Count = TotalPrice ODER SinglePriceNetAfterDiscount * TimeBase = TotalPrice 
    /// </summary>
    public class AdditionalCostBlockLineItems : ValidationBase
    {
        /// <summary>
        /// Filled by PreValidationCheck and shared with Validate and SetMandatoryFieldsFailed.
        /// </summary>
        private ValidationInputTable _addBlockTable;

        public AdditionalCostBlockLineItems()
        {
            Name = "AdditionalCostBlockLineItems";
        }

        [PreConditionDescription("[_addBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            _addBlockTable = container.GetLineItemTable("NebenkostenESK");

            if (_addBlockTable.Equals(ValidationInputTable.Empty))
            {
                return false;
            }
            return true;
        }

        [ValidationDescription("[SinglePrice] * [Count] = [TotalPrice] [OR] [SinglePrice] * [TimeBase] = [TotalPrice]")]
		[CellExampleHeadlineDescription("[SinglePrice] [Count] [TotalPrice]")]
		[CellExampleDescription("[SAFE] 5 *10 =50; [WRONG] 5 *10 =20")]
		protected override bool Validate(ValidationInputContainer container)
        {
            // Only ever switches from false to true, so rows that fail later do not undo an
            // earlier match.
            bool isAnyValid = false;

            foreach (var cell in _addBlockTable.Rows)
            {
                // The first attempt multiplies the plain unit price by the count, with rounding
                // mode, decimals and tolerance taken from Config.
                var valuesToCalculate = new List<decimal?> { cell.SinglePriceNetAfterDiscount.Value, cell.Count.Value };

                if (cell.TotalPriceNetAfterDiscount.Value.IsProduct(valuesToCalculate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                {
                    cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    cell.Count.Validity = ValidityContainer.SafeByCalculation;
                    isAnyValid = true;
                }
                else if (container.TimeBase.Value.HasValue && container.TimeBase.Value.Value != 0 && cell.SinglePriceNetAfterDiscount.Value.HasValue)
                {
                    var SinglePriceNetAfterDiscount = cell.SinglePriceNetAfterDiscount.Value.Value / container.TimeBase.Value.Value;

                    valuesToCalculate = new List<decimal?> { cell.Count.Value, SinglePriceNetAfterDiscount};

                    if (cell.TotalPriceNetAfterDiscount.Value.IsProduct(valuesToCalculate, Config.RoundProduct, Config.RoundProductDecimals, RoundingMode.Mercantile, Config.ProductTolerance))
                    {
                        cell.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        cell.SinglePriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                        cell.Count.Validity = ValidityContainer.SafeByCalculation;
                        isAnyValid = true;
                    }
                }
            }

            return isAnyValid;
        }

        protected override void SetMandatoryFieldsFailed(ValidationInputContainer output)
        {
            // Marks the unit price and count of every row, not only of those that failed.
            foreach (var cell in _addBlockTable.Rows)
            {
                cell.SinglePriceNetAfterDiscount.MandatoryValidationFailed = true;
                cell.Count.MandatoryValidationFailed = true;
            }
        }
    }
}
