/*
 * A time-limited cache of reference-type values under reference-type keys, with no size bound.
 * Each entry carries the local time it was added. TryGet returns null for entries older than the
 * configured lifetime and then runs a cleanup that removes every expired entry. All access locks
 * on the instance itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Data.Cache
{
    public class SimpleCacheV2<TKey, TValue> where TKey : class where TValue: class
    {
        private readonly int _cacheTimeInSeconds;
        private readonly Dictionary<TKey, CacheValue<TValue>> _cacheValues = new Dictionary<TKey, CacheValue<TValue>>();
        private DateTime _lastCleanup = DateTime.MinValue;


        /// <summary>
        /// The lifetime applies to every entry; the default is 30 seconds.
        /// </summary>
        public SimpleCacheV2(int cacheTimeInSeconds = 30)
        {
            _cacheTimeInSeconds = cacheTimeInSeconds;
        }




        public TValue TryGet(TKey key)
        {
            lock (this)
            {
                // A null key makes the dictionary throw ArgumentNullException.
                if (!_cacheValues.ContainsKey(key))
                {
                    return null;
                }

                var cacheValue = _cacheValues[key];
                // Example: with a 30 s lifetime and an entry added at 10:00:00, it is still served
                // at exactly 10:00:30, since the test is strictly greater. At 10:00:31 it is
                // expired and null is returned.
                if (cacheValue.IsCacheExpired(TimeSpan.FromSeconds(_cacheTimeInSeconds)))
                {
                    // CleanupOldEntries takes the same lock again, which C# allows on the same
                    // thread.
                    CleanupOldEntries();
                    return null;
                }

                return cacheValue.Value;
            }
        }

        public void Add(TKey key, TValue value)
        {
            lock (this)
            {
                // Replacing a key restarts its age.
                _cacheValues[key] = new CacheValue<TValue>(value);
            }
        }

        public void CleanupOldEntries(bool force = false)
        {
            lock (this)
            {
                // force skips the check on _lastCleanup.
                if (force || _lastCleanup.AddSeconds(1) < DateTime.Now)
                {
                    // The keys are copied to an array first, because removing from the dictionary
                    // while enumerating its Keys would throw.
                    TKey[] keys = _cacheValues.Keys.ToArray();

                    foreach (var key in keys)
                    {
                        var cacheValue = _cacheValues[key];
                        if (cacheValue.IsCacheExpired(TimeSpan.FromSeconds(_cacheTimeInSeconds)))
                            _cacheValues.Remove(key);
                    }
                }
            }
        }

        public void Clear()
        {
            lock (this)
            {
                _cacheValues.Clear();
            }
        }






        internal class CacheValue<T2> where T2: class
        {
            private readonly T2 _value;
            private readonly DateTime _dateOfCache;

            public CacheValue(T2 value) : this(value, DateTime.Now)
            {
            }

            public CacheValue(T2 value, DateTime dateOfCache)
            {
                _value = value;
                _dateOfCache = dateOfCache;
            }

            public T2 Value => _value;

            public DateTime DateOfCache => _dateOfCache;

            public bool IsCacheExpired(TimeSpan maxCacheDate)
            {
                // Age is measured with local DateTime.Now, the same clock used when the entry was
                // created.
                var expired = AgeOfCache > maxCacheDate;
                return expired;
            }

            private TimeSpan AgeOfCache => DateTime.Now - _dateOfCache;

            public override string ToString()
            {
                return $"{DateOfCache}: ({Value})";
            }
        }


    }
}
