/*
 * A distinct CodeDescription type, where toCheck is false when callers omit it.
 */
namespace valreza.Validation.Core.Input
{
    public class PreConditionDescription : CodeDescription
    {
        public PreConditionDescription(string description, bool toCheck = false) : base(description, toCheck) { }
    }
}
