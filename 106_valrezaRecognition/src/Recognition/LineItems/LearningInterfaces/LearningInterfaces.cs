/*
 * Interfaces through which line-item learning code gets its data: a settable dictionary of
 * LineItemCollection objects keyed by object, and plain getters for a TableCache and a
 * HeaderCache.
 */
using System.Collections.Generic;

namespace valreza.Recognition.Recognition.LineItems.LearningInterfaces
{
    public interface IGetLineItemCollection
    {
        Dictionary<object, LineItemCollection> AllLineItemCollections { get; set; }
    }


    public interface IGetTableCache
    {
        valreza.Recognition.LineItems.Learning.TableCache GetTableCache();
    }

    public interface IGetHeaderCache
    {
        valreza.Recognition.LineItems.Learning.HeaderCache GetHeaderCache();
    }
}
