/*
 * A string list whose text form is its entries sorted and joined with commas, leaving the list's
 * own order untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
	public class DataToSyncList : List<string>
	{
		#region Public Methods 

		public string GetValuesAsString()
		{
			// Example: entries "b", "a" give "a, b"; an empty list gives an empty string.
			return string.Join(", ", this.OrderBy(x => x).ToArray());
		}

		#endregion

		#region Object

		public override string ToString()
		{
			return GetValuesAsString();
		}

		#endregion
	}
}
