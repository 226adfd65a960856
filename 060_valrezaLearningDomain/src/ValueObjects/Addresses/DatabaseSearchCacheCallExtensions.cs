using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// The forms in which callers look up a key with parameter names that <see cref="IDatabaseSearchCache"/> doesn't have.
    /// </summary>
    public static class DatabaseSearchCacheCallExtensions
    {
        /// <summary>
        /// withOULFilter (the organisational unit lookup) searches the key without the client filter, as ignoreClientFilter does.
        /// </summary>
        public static ValueRow GetEntryByKey(this IDatabaseSearchCache cache, string key, int clientId, bool withOULFilter)
        {
            return cache.GetEntryByKey(key, clientId, null, withOULFilter);
        }
    }
}
