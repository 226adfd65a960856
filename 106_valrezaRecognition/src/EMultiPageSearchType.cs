/*
 * Combinable page-selection flags, one bit per value; zero is named normal.
 */
namespace valreza.Recognition
{
	using System;
	
	[Serializable]
	[FlagsAttribute]
	public enum EMultiPageSearchType
	{
		FirstPage   = 1<<0,

		LastPage    = 1<<1,
		AllPages    = 1<<2,
		AllButFirst = 1<<3,
		// no page restriction
		normal = 0
	}

}
