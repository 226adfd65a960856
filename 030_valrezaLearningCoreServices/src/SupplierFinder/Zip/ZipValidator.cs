/*
 * Accepts every input: IsMatch returns true for any string.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Core.Services.SupplierFinder.Zip
{
    public class ZipValidator : SenderAttributeValidatorBase, ISenderAttributeValidator
    {
        public override bool IsMatch(string input)
        {
            return true;
        }
    }
}
