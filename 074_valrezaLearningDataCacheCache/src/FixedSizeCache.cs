/*
 * A size-bounded key/value cache that also drops entries by age. A dictionary holds each value
 * with its UTC insertion time, and a queue records the order in which keys were first added. When
 * the cache is full, the key at the head of the queue is evicted. Each Add then prunes every entry
 * older than the configured maximum age, while TryGetValue does not check age. One private lock
 * object guards all state.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.Cache.Cache
{
    public class FixedSizeCache<TKey, TValue>
    {
        private readonly int _maxSize;
        private readonly TimeSpan _maxCacheTime;
        private readonly object _lockObject = new object();
        private readonly Dictionary<TKey, CacheEntry> _cache = new Dictionary<TKey, CacheEntry>();
        /// <summary>
        /// Holds each live key once, in first-insertion order; updating an existing key does not
        /// move it.
        /// </summary>
        private readonly Queue<TKey> _order = new Queue<TKey>();

        /// <summary>
        /// Defaults: at most 10 entries, each kept for 1 second.
        /// </summary>
        public FixedSizeCache(int maxSize = 10, int maxCacheTimeInSeconds = 1)
        {
            if (maxSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxSize), "maxSize muss größer als 0 sein.");
            }

            _maxSize = maxSize;
            _maxCacheTime = TimeSpan.FromSeconds(maxCacheTimeInSeconds);
        }

        public FixedSizeCache(int maxSize, TimeSpan maxCacheTime)
        {
            if (maxSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxSize), "maxSize muss größer als 0 sein.");
            }

            _maxSize = maxSize;
            _maxCacheTime = maxCacheTime;
        }

        /// <summary>
        /// Any exception from Add, such as the null-key check, becomes false.
        /// </summary>
        public bool TryAdd(TKey key, TValue value)
        {
            try
            {
                return Add(key, value);
            }
            catch (Exception ex) //ArgumentNullException
            {
                return false;
            }
        }

        public bool Add(TKey key, TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            lock (_lockObject)
            {
                if (_cache.ContainsKey(key))
                {
                    // The timestamp is refreshed but the queue position stays, so an updated key
                    // can still be the next one evicted.
                    _cache[key] = new CacheEntry(value); // Update value and timestamp
                    return true;
                }

                // Wenn der Cache voll ist, entferne den ältesten Eintrag
                if (_cache.Count >= _maxSize)
                {
                    // Example with maxSize 2: after adding A and B, adding C dequeues and removes
                    // A.
                    var oldestKey = _order.Dequeue();
                    _cache.Remove(oldestKey);
                }

                _cache[key] = new CacheEntry(value); ;
                _order.Enqueue(key);
            }

            // Runs after the first lock is released; RemoveOlderThan takes the lock again itself.
            RemoveOlderThan(_maxCacheTime);
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            lock (_lockObject)
            {
                // Expired entries are still returned until an Add or an explicit RemoveOlderThan
                // prunes them.
                if (_cache.TryGetValue(key, out var cacheEntry))
                {
                    value = cacheEntry.Value;
                    return true;
                }

                value = default(TValue);
                return false;
            }




        }

        public void RemoveOlderThan(int cutoffInSeconds)
        {
            var cutoff = TimeSpan.FromSeconds(cutoffInSeconds);
            RemoveOlderThan(cutoff);
        }

        public void RemoveOlderThan(TimeSpan cutoff)
        {
            // UtcNow matches the UTC timestamps set in CacheEntry.
            var cutoffTime = DateTime.UtcNow.Subtract(cutoff);
            RemoveOlderThan(cutoffTime);
        }

        private void RemoveOlderThan(DateTime cutoff)
        {
            lock (_lockObject)
            {
               // Rotates the queue once through a second queue. Keys that are too old are removed
               // from the dictionary, keys no longer in the dictionary are dropped, and the rest
               // are enqueued again in the same order.
               int itemCount = _order.Count;
               Queue<TKey> tempOrder = new Queue<TKey>(itemCount);
               List<TKey> removedEntries = new List<TKey>();

               // Durchlaufe alle Elemente in der Queue
               for (int i = 0; i < itemCount; i++)
               {
                  var key = _order.Dequeue();

                  // Prüfe den Timestamp des aktuellen Elements
                  if (_cache.TryGetValue(key, out var cacheEntry) && cacheEntry.Timestamp < cutoff)
                  {
                     // Element ist zu alt, wird aus dem Cache entfernt
                     _cache.Remove(key);
                     removedEntries.Add(key);
                  }
                  else if (_cache.ContainsKey(key))
                  {
                     // Element ist jünger, wird in die temporäre Queue übernommen
                     tempOrder.Enqueue(key);
                  }

               }

               // Übertrage die temporären "jüngeren" Einträge in die ursprüngliche Queue
               foreach (var key in tempOrder)
               {
                  _order.Enqueue(key);
               }
            }
        }

        public void PrintCache()
        {
            lock (_lockObject)
            {
                Console.WriteLine("Cache-Inhalt:");
                if (_order.Count == 0)
                {
                    Console.WriteLine("(Cache ist leer)");
                    return;
                }

                // Prints in queue order, skipping keys that are no longer in the dictionary.
                foreach (var key in _order)
                {
                    if (_cache.TryGetValue(key, out var cacheEntry))
                    {
                        Console.WriteLine($"{key} => {cacheEntry.Value} (Hinzugefügt: {cacheEntry.Timestamp})");
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                lock (_lockObject)
                {
                    return _cache.Count;
                }
            }
        }

        private class CacheEntry
        {
            public TValue Value { get; set; }
            public DateTime Timestamp { get; set; }

            public CacheEntry(TValue value)
            {
                Value = value;
                // Set on every add or update, because the entry's age is measured from here.
                Timestamp = DateTime.UtcNow;
            }
        }
    }
}
