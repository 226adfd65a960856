/*
 * Corner size choices, where XtraSmall gets the value 2, after Big.
 */
namespace valreza.Recognition.Recognition.Regions
{
	public enum CornerStyle
	{
		Small = 0,
		Big,
		XtraSmall
	}
}
