/*
 * Declares an enum with no named members; variables of it default to zero.
 */
namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    public enum ValueListCompletionBehavior
    {
    }
}
