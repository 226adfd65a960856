/*
 * An unkeyed cache that stores values in a HashSet, so the values' own equality decides what
 * counts as a duplicate. It uses the parameterless base constructor, which gives a 2-second reload
 * cool-down. It records fill and change times for the reload check in CacheContainerBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.Data.Cache.Cache
{
    public class SimpleCacheContainer<TValue> : CacheContainerBase<TValue>, ICacheContainer<TValue>
    {
        private readonly HashSet<TValue> _dataContainer = new HashSet<TValue>();

        public SimpleCacheContainer(CacheConfig cacheConfig)
        {
        }

        public override int Count
        {
           get { return _dataContainer.Count; }
        }

        /// <summary>
        /// Values that do not implement IDeletedMarker always count; only values flagged Deleted
        /// are left out.
        /// </summary>
        protected override int GetNonDeletedObjects()
        {
            return _dataContainer.Count(x => !(x is IDeletedMarker deletedMarker) || !deletedMarker.Deleted);
        }

        public override void Clear()
        {
            lock (_dataContainer)
            {
                _dataContainer.Clear();
                _lastFill = DateTime.MinValue;
                _lastShouldReloadCacheState = false;
                // Unlike CacheContainer.Clear, this also stamps the clear as a change.
                _lastChangeOn = DateTime.Now;
            }
        }

        public void AddOrReplace(TValue value)
        {
            // An equal existing value is removed first, so the new one replaces it.
            _dataContainer.Remove(value);
            _dataContainer.Add(value);
            _lastChangeOn = DateTime.Now;
        }

        public bool Remove(TValue value)
        {
            var result = _dataContainer.Remove(value);
            _lastChangeOn = DateTime.Now;
            return result;
        }

        public IEnumerable<TValue> GetValues()
        {
            // Returns a list copy, so the caller can enumerate it while the set changes.
            return _dataContainer.ToList();
        }

        public void Fill(IEnumerable<TValue> values, DateTime dateOfData)
        {
            // Existing values are not cleared first, and Add ignores values equal to one already
            // held.
            foreach (var entity in values)
            {
                _dataContainer.Add(entity);
            }

            _lastFill = dateOfData;
            _lastChangeOn = DateTime.Now;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return _dataContainer.GetEnumerator();
        }
    }
}
