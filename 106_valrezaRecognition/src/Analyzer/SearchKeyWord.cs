/*
 * Internal serializable enum, Left or All, visible only inside this assembly.
 */
namespace valreza.Recognition.Analyzer
{
	using System;
	
	[Serializable]
	internal enum SearchKeyWord
	{
		Left,
		All
	}
}
