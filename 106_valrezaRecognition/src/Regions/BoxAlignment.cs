/*
 * Two box alignments: Right is 0 and Bottom is 1.
 */
namespace valreza.Recognition.Regions
{
	public enum BoxAlignment
	{
		Right = 0,
		Bottom
	}
}
