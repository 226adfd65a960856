/*
 * Horizontal border side, Right as 1 and Left as 2, leaving zero unnamed.
 */
namespace valreza.Recognition
{
	public enum BorderX
	{
		Right = 1,
		Left = 2
	}
}
