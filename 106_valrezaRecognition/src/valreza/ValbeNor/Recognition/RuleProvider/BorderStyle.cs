/*
 * Combinable border flags, one bit each including Center; None is zero.
 */
namespace valreza.ValbeNor.Recognition.RuleProvider
{
	using System;
	
	[FlagsAttribute]
	[Serializable]
	public enum BorderStyle
	{
		// no border
		None = 0,
		Right = 1,
		Left = 2,
		Top = 4,
		Bottom = 8,
		Center = 16
	}
}
