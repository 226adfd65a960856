/*
 * Serializable enum Word, ShortGroup and LongGroup with explicit values zero to two.
 */
namespace valreza.Recognition
{
	using System;
	
	[Serializable]
	public enum WordType
	{
		Word = 0,
		ShortGroup = 1,
		LongGroup = 2
	}
}
