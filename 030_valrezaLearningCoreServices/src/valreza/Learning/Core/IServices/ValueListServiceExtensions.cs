/*
 * Looks up a value list row by key in two steps: a database search cache built for the list finds
 * the matching entry, and the entry's numeric id then loads the full row through
 * IValueListServiceTemp, resolved from the Ninject kernel. It returns true only when an entry is
 * found, its Id parses as an int and the row load returns non-null; otherwise valueListRow is
 * null.
 */
using valreza.AF.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using Ninject;

namespace valreza.Learning.Core.IServices
{
    public static class ValueListServiceExtensions
    {
        public static bool TryGetValueListRowByKey(this IValueListService valueListService, string key, int clientId,
            bool ignoreClientId, IValueList valueList, out ValueListRow valueListRow)
        {
            var cache = valueListService.CreateDatabaseSearchCache(valueList, false);

            var entry = cache.GetEntryByKey(key, clientId, null, ignoreClientId);

            if (entry != null && int.TryParse(entry.Id, out int entryId))
            {
                var defaultValueListService = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();

                valueListRow = defaultValueListService.GetValueListRowById(entryId, valueList);

                return valueListRow != null;
            }

            valueListRow = null;
            return false;
        }
    }
}
