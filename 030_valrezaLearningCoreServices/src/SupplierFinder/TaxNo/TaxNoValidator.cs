/*
 * Accepts every input, because IsMatch always returns true for any string.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Core.Services.SupplierFinder.TaxNo
{
    public class TaxNoValidator : SenderAttributeValidatorBase, ISenderAttributeValidator
    {
        public override bool IsMatch(string input)
        {
            return true;
        }
    }
}
