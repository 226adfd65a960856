/*
 * Combinable fuzzy-match flags Like, Soundex and Levenshtein; None is zero.
 */
namespace valreza.Recognition
{
	using System;

	[Flags]
	public enum FuzzyType
	{
		Like					= 1<<0,
		Soundex					= 1<<1,
		Levenshtein				= 1<<2,
		// no fuzzy search
		None = 0
	}
}
