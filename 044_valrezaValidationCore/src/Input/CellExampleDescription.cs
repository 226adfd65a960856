/*
 * A distinct CodeDescription subtype whose constructor forwards the text and toCheck, defaulting
 * to false.
 */
namespace valreza.Validation.Core.Input
{
    public class CellExampleDescription : CodeDescription
    {
        public CellExampleDescription(string description, bool toCheck = false) : base(description, toCheck) { }
    }
}
