/*
 * Combinable direction flags; Unknown is zero, the value with no direction bit set.
 */
namespace valreza.Recognition.Learning
{
	using System;

	[FlagsAttribute()]
	public enum RegionFlags
	{
		Unknown = 0,
		Left = 1,
		Right = 2,
		Above = 4,
		Below = 8,
	}
}
