/*
 * A CodeDescription subtype that adds no members and passes both arguments straight to its base.
 */
namespace valreza.Validation.Core.Input
{
    public class ValidationDescription : CodeDescription
    {
        public ValidationDescription(string description, bool toCheck = false) : base(description, toCheck) { }
    }
}
