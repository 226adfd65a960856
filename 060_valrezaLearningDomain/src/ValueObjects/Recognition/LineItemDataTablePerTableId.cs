/*
 * Groups line item data tables by table id and can flatten them into one sequence or merge in
 * another instance.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class LineItemDataTablePerTableId : Dictionary<int, List<LineItemDataTable>>
    {
        public IEnumerable<LineItemDataTable> GetAllTables()
        {
            return this.SelectMany(item => item.Value);
        }

        public void Import(LineItemDataTablePerTableId lineItemDataTablePerTableId)
        {
            foreach (var item in lineItemDataTablePerTableId)
            {
                if (ContainsKey(item.Key))
                {
                    foreach (var lineItemDataTable in item.Value)
                    {
                        // Merging adds clones rather than the incoming objects, and skips any
                        // table equal to one already stored under the same id.
                        if (!this[item.Key].Any(existingResult => existingResult.Equals(lineItemDataTable)))
                        {
                            this[item.Key].Add((LineItemDataTable)lineItemDataTable.Clone());
                        }
                    }
                }
                else
                {
                    // An id not yet present takes clones of the whole incoming list, with no
                    // duplicate check.
                    this[item.Key] = item.Value.Select(table => (LineItemDataTable)table.Clone()).ToList();
                }
            }
        }
    }
}
