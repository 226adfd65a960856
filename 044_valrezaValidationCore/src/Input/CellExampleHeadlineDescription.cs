/*
 * A separate CodeDescription subtype whose constructor passes the description and toCheck
 * unchanged to the base.
 */
namespace valreza.Validation.Core.Input
{
    public class CellExampleHeadlineDescription : CodeDescription
    {
        public CellExampleHeadlineDescription(string description, bool toCheck = false) : base(description, toCheck) { }
    }
}
