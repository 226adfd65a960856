/*
 * Checks that the spare-parts block amount matches the sum of the part line items and, on a match,
 * marks the related cells as safe by calculation. PreValidationCheck loads the "Ersatzteile" and
 * "ErsatzteileESK" tables into fields that Validate uses afterwards. Validate takes the block
 * amount from the block table and compares it with the line-item total within Config.SumTolerance.
 * Only then does it flag SumParts, the line items, matching block amounts and block categories.
 */
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    public class PartSumEqualsPartLineItems : ValidationBase
    {
        public PartSumEqualsPartLineItems()
        {
            Name = "PartSumEqualsPartLineItems";
        }

        /// <summary>
        /// Returns false when SumParts is empty, when either table is missing or equal to
        /// ValidationInputTable.Empty, or when the part table has no rows.
        /// </summary>
        [PreConditionDescription("[_partTable] [_partBlockTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            if (container.SumParts.IsEmpty)
            {
                return false;
            }
            _partTable = container.GetLineItemTable("Ersatzteile");
            _partBlockTable = container.GetLineItemTable("ErsatzteileESK");
            if (_partTable == null ||  _partTable.Equals(ValidationInputTable.Empty) ||  _partBlockTable == null ||  _partBlockTable.Equals(ValidationInputTable.Empty) || _partTable.Rows.Count <= 0)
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
            var bResult = false;
            var lineItems = _partTable.Rows.GetTotalPriceNetAfterDiscount();
            // Stays null when no block row has category "Ersatzteile".
            decimal? total = null;
            if (_partBlockTable != null)
            {
                // When several rows have category "Ersatzteile" (case-insensitive), the last one
                // wins. For example, rows of 200 then 300 leave total at 300.
                foreach (var v in _partBlockTable.Rows)
                {
                    if (v.Category.Value != null && v.Category.Value.Equals("Ersatzteile",System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        total = v.TotalPriceNetAfterDiscount.Value;
                    }
                }
            }
            // The return value depends only on whether this block amount matches the line items.
            // SumParts gets its own separate check below.
            if (total.IsSum(lineItems, Config.SumTolerance))
            {
                // The parts total is only marked as safe when its own value also matches the line
                // items.
                if (container.SumParts.Value.IsSum(lineItems, Config.SumTolerance))
                {
                    container.SumParts.Validity = ValidityContainer.SafeByCalculation;
                }
                // Every part line item is flagged, with no category filter.
                foreach (var partLineItem in _partTable.Rows)
                {
                    partLineItem.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                }
                // A block amount is flagged only when it equals total and the part table has at
                // least five rows. With four or fewer rows, only the category cells get flagged.
                foreach (var v in _partBlockTable.Rows)
                {
                    if (v.Category.Value != null && v.Category.Value.Equals("Ersatzteile",System.StringComparison.InvariantCultureIgnoreCase) && v.TotalPriceNetAfterDiscount.Value == total && _partTable.Rows.Count > 4) //_partTable nichtgesplittet hat auch wenigstens 5 Positionen
                    {
                        v.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
                bResult = true;
                SetCategoryAsSafeByCalculation("Ersatzteile");
            }
            return bResult;
        }

        /// <summary>
        /// The category match here is exact and case-sensitive, so a row written in different case
        /// passes the earlier checks but keeps its Category validity.
        /// </summary>
        private void SetCategoryAsSafeByCalculation(string category)
        {
            var blocks = _partBlockTable.Rows.Where(v => v.Category.Value == category);
            foreach (var validationInputRow in blocks)
            {
                validationInputRow.Category.Validity = ValidityContainer.SafeByCalculation;
            }
        }
        
        /// <summary>
        /// Set by PreValidationCheck; Validate and SetCategoryAsSafeByCalculation rely on them
        /// being loaded.
        /// </summary>
        private ValidationInputTable _partTable;
        private ValidationInputTable _partBlockTable;
    }
}
