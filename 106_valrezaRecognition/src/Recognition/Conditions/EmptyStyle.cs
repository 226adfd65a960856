/*
 * Two modes for an emptiness check: All or AtLeastOne.
 */
namespace valreza.Recognition.Recognition.Conditions
{
	public enum EmptyStyle
	{
		All,
		AtLeastOne
	}
}
