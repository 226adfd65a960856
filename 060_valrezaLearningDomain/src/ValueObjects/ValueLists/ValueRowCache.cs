/*
 * Caches ValueRow results under a composite key built from a lookup key, a client ID and an
 * optional search filter. The same three parts are serialized into one string, both when storing
 * and when looking up, so the two calls find each other's entries.
 */
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.CaptureThis.Common;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    public class ValueRowCache : TValueCache<ValueRow>
    {
        public ValueRowCache(string context)
            : base(context)
        {
        }

        /// <summary>
        /// A hit needs the same key, client and serialized filter that were used when adding.
        /// Changing any of them misses.
        /// </summary>
        public ValueRow TryGet(string key, int clientId, DatabaseSearchCacheFilter filter)
        {
            var mulitpleKey = CreateMultipleKey(key, clientId, filter);
            return TryGet(mulitpleKey.WriteToString());
        }

        private static MultipleKey CreateMultipleKey(string key, int clientId, DatabaseSearchCacheFilter filter)
        {
            var mulitpleKey = new MultipleKey();
            mulitpleKey.SetKeyValue("Key", key);
            mulitpleKey.SetKeyValue("ClientId", clientId.ToString());
            // A null filter passes null as this key part. Entries without a filter are therefore
            // keyed differently from those that have one.
            mulitpleKey.SetKeyValue("DatabaseSearchCacheFilter", filter?.WriteToString());
            return mulitpleKey;
        }

        public void Add(ValueRow value, string key, int clientId, DatabaseSearchCacheFilter filter)
        {
            var mulitpleKey = CreateMultipleKey(key, clientId, filter);
            Add(mulitpleKey.WriteToString(), value);
        }
    }
}
