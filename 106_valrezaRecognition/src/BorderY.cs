/*
 * Vertical border side, Bottom as 1 and Top as 2, leaving zero unnamed.
 */
namespace valreza.Recognition
{
	public enum BorderY	{
		Bottom = 1,
		Top		= 2	
	}
}
