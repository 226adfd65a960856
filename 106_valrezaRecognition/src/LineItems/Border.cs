/*
 * Flags enum for a border side; Left is the zero value.
 */
using System;

namespace valreza.Recognition.LineItems
{
	[Flags]
	internal enum Border
	{
		Left = 0,
		Right = 1,
		Center = 2
	}
}
