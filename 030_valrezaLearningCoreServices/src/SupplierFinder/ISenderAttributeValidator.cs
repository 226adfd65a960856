/*
 * IsMatch accepts either a PossibleSenderAttribute or a raw string and returns a bool.
 */
namespace valreza.Learning.Core.Services.SupplierFinder
{
    public interface ISenderAttributeValidator
    {
        bool IsMatch(PossibleSenderAttribute input);
        bool IsMatch(string input);
    }
}
