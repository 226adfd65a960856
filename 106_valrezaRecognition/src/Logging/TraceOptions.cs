/*
 * Trace bit flags that can be combined, e.g. Details|Trace gives value 5.
 */
using System;

namespace valreza.Recognition.Logging
{
	[Flags]
	public enum TraceOptions
	{
		Details = 1,
		RecognitionResults = 2,
		Trace = 4
	}
}
