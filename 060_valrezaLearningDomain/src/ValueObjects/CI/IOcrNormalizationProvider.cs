/*
 * Declares an interface with no members, so implementing it requires no code.
 */
namespace valreza.Learning.Domain.ValueObjects.CI
{
    public interface IOcrNormalizationProvider
    {
    }
}
