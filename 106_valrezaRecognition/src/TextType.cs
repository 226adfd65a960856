/*
 * Serializable flag values 1, 4 and 8; the value 2 has no name.
 */
namespace valreza.Recognition
{
	using System;
	[Serializable, Flags]
	public enum TextType
	{
		Text = 1,
		CleanText = 4,
		LookEx = 8
	}
}
