/*
 * Ten Serializable merge strategies with the fixed values 0 through 9.
 */
using System;

namespace valreza.Recognition.ResultMerger
{
	[Serializable]
	public enum MergeType
	{
		FirstPage = 0,
		LastPage = 1,
		SecondPage = 2,
		Voting = 3,
		FirstValid = 4,
		LastValid = 5,
		DocumentPage = 6,
		AnyButFirst = 7,
		FirstResult = 8,
		HighestValue = 9
	}
}
