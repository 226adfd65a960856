/*
 * Defines a line-item validation that is attempted only when the container's used-part tax field
 * is filled; its Validate step returns true without reading or changing any row, so it never marks
 * a value safe.
 */
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Input;

namespace valreza.Validation.Core.Validations
{
    public class LineItemFindUsedPart : ValidationBase
    {
        public LineItemFindUsedPart()
        {
            Name = nameof(LineItemFindUsedPart);
        }

        [PreConditionDescription("[UsedPartTax]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {
            // Returns false when the used-part tax is empty, the only condition this check tests.
            if (container.UsedPartTax.IsEmpty)
            {
                return false;
            }

            return true;
        }

        [ValidationDescription("[Count] * [SinglePrice] * [TaxRate] / 100 / 10 = [usedPartTaxValue]")]
        [CellExampleHeadlineDescription("[Count] [SinglePrice] [TaxRate] [usedPartTaxValue]")]
        [CellExampleDescription("[SAFE] 1 *100 *19/100/10 =1.9; [WRONG] 5 *50 19/100/10 =1.9")]
        protected override bool Validate(ValidationInputContainer container)
        {
            return true;
        }
    }
}
