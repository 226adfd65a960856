/*
 * The four corners numbered 0 to 3, top row first.
 */
namespace valreza.Recognition.Recognition.Regions
{
	public enum CornerType
	{
		TopLeft = 0,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
