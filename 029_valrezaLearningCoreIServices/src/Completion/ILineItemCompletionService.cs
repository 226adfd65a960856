/*
 * Reads line-item tables by id or by name, the column fields of a line-item type, and an
 * int-to-int field order map by id.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Learning.Core.IServices.Completion
{
    public interface ILineItemCompletionService
    {
        LineItemTable GetTableById(int tableId);

        List<Field> GetColumnsByLineItemType(int lineItemTypeId);

        LineItemTable GetTableByName(string tableName);

        Dictionary<int, int> GetLineItemTypeFieldsOrder(int id);
    }
}
