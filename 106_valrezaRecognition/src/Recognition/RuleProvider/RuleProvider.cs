/*
 * Alignment bit flags that combine, e.g. Left|Top gives 10, plus a two-value TypeBetween enum.
 */
using System;

namespace valreza.Recognition.Recognition.RuleProvider
{
	[Serializable]
	[Flags]
	public enum Alignments
	{
		Right = 0x1,
		Left = 0x2,
		Bottom = 0x4,
		Top = 0x8,
		All = 0x10
	}

	[Serializable]
	public enum TypeBetween
	{
		Amount = 0,
		Text = 1
	}
}
