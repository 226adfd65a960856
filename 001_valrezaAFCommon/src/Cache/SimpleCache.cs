using System;
using System.Collections.Generic;

namespace valreza.AF.Common.Cache
{
    /// <summary>
    /// Dictionary cache guarded by locks on the dictionary itself; the age fields are not locked.
    /// </summary>
    public class SimpleCache<K, T> : ICacheContainer
    {
        private DateTime _lastChangeOn;
        private readonly Dictionary<K, T> _cache;
        private int _maxCacheAgeInSeconds;

        /// <summary>
        /// Constructor
        /// </summary>
        public SimpleCache()
        {
            _cache = new Dictionary<K, T>();
            _maxCacheAgeInSeconds = 60;
            // The age timer starts at construction, so a new cache needs no refresh for 60
            // seconds.
            _lastChangeOn = DateTime.Now;
        }

        /// <summary>
        /// Contains the last change date (set every time a item is get or add)
        /// </summary>
        public DateTime LastChangeOn => _lastChangeOn;

        /// <summary>
        /// By default the Cache has a lifetime of 60 seconds after this time the extended
        /// converting will recalculate the available connections
        /// </summary>
        public int MaxCacheAgeInSeconds
        {
            get { return _maxCacheAgeInSeconds; }
            set { _maxCacheAgeInSeconds = value; }
        }

        /// <summary>
        /// True if it is time to refresh all cache items
        /// </summary>
        public bool MustBeRefreshed => (LastChangeOn.AddSeconds(MaxCacheAgeInSeconds) < DateTime.Now);


        /// <summary>
        /// Gets an object identified by key, returns default(T) if the key is not available
        /// </summary>
        /// <param name="key">the key for the cache item</param>
        /// <returns>the object</returns>
        public T Get(K key)
        {
            lock (_cache)
            {
                if (_cache.ContainsKey(key))
                {
                    return _cache[key];
                }
            }
            // A missing key and a stored default(T) both return default(T); use ContainsKey to
            // tell them apart.
            return default(T);
        }

        /// <summary>
        /// Returns true, if the sync item is containing the given key
        /// </summary>
        /// <param name="key">the key</param>
        /// <returns>true if the key is found</returns>
        public bool ContainsKey(K key)
        {
            lock (_cache)
            {
                return _cache.ContainsKey(key);
            }
        }

        /// <summary>
        /// Adds or replaces a 
        /// </summary>
        /// <param name="key">the key of the item to get</param>
        /// <param name="value">the value of the item to get</param>
        public void Add(K key, T value)
        {
            lock (_cache)
            {
                // Existing keys are overwritten, so Add never throws on a duplicate key.
                if (!_cache.ContainsKey(key))
                {
                    _cache.Add(key, value);
                }
                else
                {
                    _cache[key] = value;
                }
            }
        }

        /// <summary>
        /// Updates the last refreshed time
        /// </summary>
        public void Refreshed()
        {
            // Written outside the lock; callers should call this after rebuilding the cached
            // items.
            _lastChangeOn = DateTime.Now;
        }
    }
}
