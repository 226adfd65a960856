/*
 * Returns an array of PossibleSenderAttribute found in one input string.
 */
namespace valreza.Learning.Core.Services.SupplierFinder
{
    public interface IRegexFinder
    {
        PossibleSenderAttribute[] Get(string input);
    }
}
