/*
 * A key/value cache built on a ConcurrentDictionary, where every read and write also takes a lock
 * on that dictionary object. Full loads through Fill set the inherited _lastFill, while
 * AddOrReplace, InsertOrUpdate and Remove advance _lastChangeOn.
 * CacheContainerBase.ShouldReloadCache uses these times to decide whether callers should reload.
 * Clear resets _lastFill to MinValue, so the next reload check reports a first initialisation.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;

// ReSharper disable AccessToStaticMemberViaDerivedType

namespace valreza.Learning.Data.Cache.Cache
{
    public class CacheContainer<TKey, TValue> : CacheContainerBase<TValue>, ICacheContainer<TKey, TValue>
    {
        protected readonly IDictionary<TKey, TValue> _dataContainer;

        /// <summary>
        /// The configured cool-down goes to the base, where 0 becomes 500 ms. InitCapacity sizes
        /// the dictionary, with a concurrency level of one per processor.
        /// </summary>
        public CacheContainer(CacheConfig cacheConfig)
           : base(TimeSpan.FromSeconds(cacheConfig.CoolDownInSeconds))
        {
           _dataContainer = new ConcurrentDictionary<TKey, TValue>(Environment.ProcessorCount, cacheConfig.InitCapacity);
        }
        public CacheContainer(int coolDownSeconds) : this(TimeSpan.FromSeconds(coolDownSeconds))
        {
        }

        public CacheContainer(TimeSpan coolDownInterval)  : base(coolDownInterval)
        {
            _dataContainer = new ConcurrentDictionary<TKey, TValue>(Environment.ProcessorCount, 1000);
        }

        /// <summary>
        /// Passes a cool-down of 0, so the base ends up with 500 ms.
        /// </summary>
        public CacheContainer() : this(0)
        {
        }

        /// <summary>
        /// A missing key gives default(TValue) instead of throwing. The setter is private, so
        /// outside code writes through AddOrReplace.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                lock (_dataContainer)
                {
                    if (_dataContainer.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                return default(TValue);
            }
            private set
            {
                lock (_dataContainer)
                {
                    _dataContainer[key] = value;
                }
            }
        }

        /// <summary>
        /// Entities supply their own LastChangeOn as the change time, and any other value is
        /// stamped with the current local time.
        /// </summary>
        public void AddOrReplace(TKey key, TValue value)
        {
           DateTime dataTime;
            if (value is IEntityBase)
            {
                dataTime = (value as IEntityBase).LastChangeOn;
            }
            else
            {
                dataTime = DateTime.Now;
            }
            AddOrReplace(key, value, dataTime);
        }

        public void AddOrReplace(TKey key, TValue value, DateTime dateOfData)
        {
            lock (_dataContainer)
            {
                _dataContainer[key] = value;

                // _lastChangeOn only moves forward, so an older timestamp never rolls back the
                // recorded last change.
                if(dateOfData > _lastChangeOn)
                    _lastChangeOn = dateOfData;
            }
        }

        public override void Clear()
        {
            lock (_dataContainer)
            {
                _dataContainer.Clear();
                // With _lastFill at MinValue, ShouldReloadCache takes its init branch and asks for
                // a full reload.
                _lastFill = DateTime.MinValue;
                _lastShouldReloadCacheState = false;
            }
        }

        public bool ContainsKey(TKey key) => _dataContainer.ContainsKey(key);
        public bool Remove(TKey key)
        {
            lock (_dataContainer)
            {
                // The change time is set even when the key was absent and false is returned.
                _lastChangeOn = DateTime.Now;
                return _dataContainer.Remove(key);
            }
        }

        public void Remove(IEnumerable<TKey> keys)
        {
            lock (_dataContainer)
            {
                foreach (var key in keys)
                {
                    // Keys that are not present are passed over without error, and the change time
                    // is stamped once after the loop.
                    _dataContainer.Remove(key);
                }

                _lastChangeOn = DateTime.Now;
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_dataContainer)
            {
                return _dataContainer.TryGetValue(key, out value);
            }
        }

        public override int Count
        {
            get { 
                lock (_dataContainer)
                {
                    return _dataContainer.Count;
                } 
            }
        }

        protected override int GetNonDeletedObjects()
        {
            lock (_dataContainer)
            {
                // Values that do not implement IDeletedMarker always count; only values flagged
                // Deleted are left out.
                return _dataContainer.Count(x => !(x.Value is IDeletedMarker deletedMarker) || !deletedMarker.Deleted);
            }
        }


        public ICollection<TValue> Values
        {
            get
            {
               lock (_dataContainer)
               {
                  return _dataContainer.Values;
               }
            }
        }

        /// <summary>
        /// Copies the values into an array while the lock is held, so the caller gets a fixed
        /// snapshot.
        /// </summary>
        public ICollection<TValue> ValuesWithLock
        {
            get
            {
                lock (_dataContainer)
                {
                    var list = _dataContainer.Values.ToArray();
                    return list;
                }
            }
        }

        public IEnumerable<TKey> Keys
        {
            get
            {
                lock (_dataContainer)
                {
                    return _dataContainer.Keys;
                }
            }
        }

        public IEnumerable<TKey> KeysWithLock
        {
            get
            {
                lock (_dataContainer)
                {
                    var list = _dataContainer.Keys.ToArray();
                    return list;
                }
            }
        }

        /// <summary>
        /// Behaves like the indexer: default(TValue) when the key is missing.
        /// </summary>
        public TValue TryGetValue(TKey key)
        {
            lock (_dataContainer)
            {
                if (_dataContainer.ContainsKey(key))
                {
                    return _dataContainer[key];
                }
            }

            return default(TValue);
        }

        [Obsolete("use Version with DateTime")]
        public void Fill(IDictionary<TKey, TValue> dictionary)
        {
            Fill(dictionary, DateTime.Now);
        }
        public void Fill(IDictionary<TKey, TValue> dictionary, DateTime dateOfData)
        {
            lock (_dataContainer)
            {
                // The old content is dropped first, so afterwards the cache holds exactly the
                // given entries. The source is a dictionary, so its keys are already unique for
                // Add.
                _dataContainer.Clear();
                foreach (var entry in dictionary)
                {
                    _dataContainer.Add(entry.Key, entry.Value);
                }

                // Only _lastFill is set here. The LastChangeOn getter lifts _lastChangeOn to
                // _lastFill when it is older.
                _lastFill = dateOfData;
                _lastShouldReloadCacheState = false;
            }
        }
        [Obsolete("use Version with DateTime")]
        public void InsertOrUpdate(IDictionary<TKey, TValue> dictionary)
        {
            InsertOrUpdate(dictionary, DateTime.Now, false);
        }

        public void InsertOrUpdate(IDictionary<TKey, TValue> dictionary, DateTime dateOfData, bool dateOfDataIsLastFill = false)
        {
            lock (_dataContainer)
            {
                // Entries are upserted and nothing is removed, unlike Fill.
                foreach (var entry in dictionary)
                {
                    _dataContainer[entry.Key] = entry.Value;
                }

                if (dateOfData > _lastChangeOn)
                    _lastChangeOn = dateOfData;

                // _lastFill takes _lastChangeOn rather than dateOfData. Example: with an earlier
                // change at 10:05 and dateOfData 10:00, the fill time becomes 10:05.
                if (dateOfDataIsLastFill)
                {
                    _lastFill = _lastChangeOn;
                }
            }
        }

        /// <summary>
        /// Scans every entry using Equals and returns the key of the first match in enumeration
        /// order, or default(TKey) when no value matches.
        /// </summary>
        public TKey GetKeyForValue(TValue value)
        {
            lock (_dataContainer)
            {
                foreach (var keyValuePair in _dataContainer)
                {
                    if (Equals(keyValuePair.Value, value))
                    {
                        return keyValuePair.Key;
                    }
                }

                return default(TKey);
            }
        }

        public IEnumerator GetEnumerator()
        {
            lock (_dataContainer)
            {
                return _dataContainer.GetEnumerator();
            }
        }
        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            lock (_dataContainer)
            {
                return _dataContainer.GetEnumerator();
            }
        }
    }
}
