/*
 * Choices for handling mandatory AMS fields that have an empty value.
 */
namespace valreza.AMS;

public enum NonNullableHandling
{
	ThrowException,
	Ignore
}
