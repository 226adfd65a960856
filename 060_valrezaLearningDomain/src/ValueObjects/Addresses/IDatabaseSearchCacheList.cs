using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    public interface IDatabaseSearchCacheList
    {
        bool IsEmpty(List<int> clientIds);

        ValueRow GetEntryById(string idForCurrentRow, List<int> clientIds, DatabaseSearchCacheFilter filter = null);

        IValueRow[] GetByValueRowSearchContainer(ValueRowSearchContainer columnValuesPairsToSearch, IList<int> clientIds);
    }
}
