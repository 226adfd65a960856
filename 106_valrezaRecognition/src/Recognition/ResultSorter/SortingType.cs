/*
 * Serializable sort criteria: Order is 1 and Points is 2.
 */
using System;

namespace valreza.Recognition.Recognition.ResultSorter
{
	[Serializable]
	public enum SortingType
	{
		Order = 0x01,
		Points = 0x02
	}
}
