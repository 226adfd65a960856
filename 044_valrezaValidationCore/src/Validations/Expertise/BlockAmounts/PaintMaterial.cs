/*
 * Confirms the calculated paint material amount against the "Lackiermaterial" rows of the paint
 * block table ("LackierungESK"). PreValidationCheck requires a positive CalculatedPaintMaterial
 * and a block table other than ValidationInputTable.Empty. It stores that table for Validate and
 * SetMandatoryFieldsFailed. When the material rows' totals add up to the calculated amount within
 * Config.SumTolerance, the amount and each material row's total and category are marked
 * SafeByCalculation.
 */
using System;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations.Expertise.BlockAmounts
{
    class PaintMaterial : ValidationBase
    {
        private ValidationInputTable _paintBlockTable;

        public PaintMaterial()
        {
            this.Name = "PaintMaterial";
        }

        [PreConditionDescription( "[SumPaint]" )]
        protected override bool PreValidationCheck(Learning.Domain.Validation.ValidationInputContainer container)
        {
            if( container.CalculatedPaintMaterial.IsEmpty
                || container.CalculatedPaintMaterial.Value <= 0 )
                return false;

            _paintBlockTable = container.GetLineItemTable( "LackierungESK" );

            if( _paintBlockTable.Equals( ValidationInputTable.Empty ) )
                return false;

            return true;
        }

        /// <summary>
        /// Always reports that no abort criterion is met, so this rule is never cut short by that
        /// check.
        /// </summary>
        public override bool ValidationAbortCriteriaMet(Learning.Domain.Validation.ValidationInputContainer container)
        {
            return false;
        }

        [ValidationDescription( "[_paintBlockTable] + [_paintBlockTable] = [SumPaint] [THEN] [_paintBlockTable] = [TotalPrice]" )]
        [CellExampleHeadlineDescription( "[_paintBlockTable] [_paintBlockTable] [SumPaint] [_paintBlockTable] [TotalPrice]" )]
        [CellExampleDescription( "[SAFE] 5 +10 =10 5 =5; [WRONG] 5 +20 =25 7 =?" )]
        protected override bool Validate(Learning.Domain.Validation.ValidationInputContainer container)
        {
            // Rows of every other category in the block table are excluded from the sum.
            var rows = _paintBlockTable.Rows.Where(row => row.Category.Value == "Lackiermaterial").ToList();

            var priceRows = rows.Select( c => c.TotalPriceNetAfterDiscount.Value ).ToList();

            if (container.CalculatedPaintMaterial.Value.IsSum( priceRows, Config.SumTolerance ) )
            {
                container.CalculatedPaintMaterial.Validity = ValidityContainer.SafeByCalculation;
                foreach (var row in rows)
                {
                    row.TotalPriceNetAfterDiscount.Validity = ValidityContainer.SafeByCalculation;
                    row.Category.Validity = ValidityContainer.SafeByCalculation;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Flags the total of every block-table row as a failed mandatory field, not only the
        /// material rows.
        /// </summary>
        protected override void SetMandatoryFieldsFailed(Learning.Domain.Validation.ValidationInputContainer output)
        {
            foreach (var row in _paintBlockTable.Rows)
            {
                row.TotalPriceNetAfterDiscount.MandatoryValidationFailed = true;
            }
        }
    }
}
