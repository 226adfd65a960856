/*
 * Result of script data connection queries: a success flag plus string-keyed arrays of strings.
 */
namespace valreza.Core.DataConnection
{
	using System.Collections.Generic;

	public interface IDataOutput
	{
		bool Succeed { get; set; }

		Dictionary<string, string[]> QueryResult { get; set; }
	}
}
