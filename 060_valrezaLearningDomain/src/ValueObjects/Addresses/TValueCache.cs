using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    /// <summary>
    /// Thread-safe cache of values by key; entries older than a given age can be dropped.
    /// </summary>
    public abstract class TValueCache<T> where T : class
    {
        private readonly Dictionary<string, KeyValuePair<DateTime, T>> _entries = new Dictionary<string, KeyValuePair<DateTime, T>>();

        protected TValueCache(string context)
        {
            Context = context;
        }

        public string Context { get; }

        public T TryGet(string key)
        {
            lock (_entries)
                return _entries.TryGetValue(key, out var entry) ? entry.Value : null;
        }

        public void Add(string key, T value)
        {
            lock (_entries)
                _entries[key] = new KeyValuePair<DateTime, T>(DateTime.Now, value);
        }

        /// <summary>
        /// Drops the entries added more than the given number of seconds ago.
        /// </summary>
        public void ClearByAge(int seconds)
        {
            var limit = DateTime.Now.AddSeconds(-seconds);
            lock (_entries)
                foreach (var key in _entries.Where(e => e.Value.Key < limit).Select(e => e.Key).ToList())
                    _entries.Remove(key);
        }
    }
}
