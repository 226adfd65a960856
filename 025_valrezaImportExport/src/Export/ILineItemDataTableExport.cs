/*
 * Contract that turns a collection of line-item tables into one string.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using System.Collections.Generic;

namespace valreza.ImportExport.Export
{
	public interface ILineItemDataTableExport
	{
		string Transform(ICollection<LineItemDataTable> tables);
	}
}
