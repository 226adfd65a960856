/*
 * Declares an interface with no members, so an implementer adds nothing.
 */
namespace valreza.Learning.Domain.ValueObjects.Cache
{
    public interface IValueListSearch
    {
    }
}
