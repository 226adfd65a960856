using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Tools
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the entry, or replaces the value of an existing key.
        /// </summary>
        public static void AddOrReplace<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
