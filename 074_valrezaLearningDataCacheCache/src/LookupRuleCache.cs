/*
 * Wraps an EntityCacheContainer<LookupRule> keyed by int rule id and passes most calls straight
 * through to it, including fill, removal, the update brackets and the reload check. Only the
 * indexer and Clear add their own lock on the container object.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Data.Cache.Cache
{
    public class LookupRuleCache
    {
        readonly IEntityCacheContainer<LookupRule> _dataContainer;

        public LookupRuleCache(CacheConfig cacheConfig)
        {
           _dataContainer = new EntityCacheContainer<LookupRule>(cacheConfig);
        }

        public ICollection<LookupRule> Values => _dataContainer.Values;
        public DateTime LastFill => _dataContainer.LastFill;

        public LookupRule this[int key]
        {
            get
            {
                // The presence check and the read happen under one lock on the container object.
                // An id that is not present gives null instead of an exception.
                lock (_dataContainer)
                {
                    if (_dataContainer.ContainsKey(key))
                    {
                        return _dataContainer[key];
                    }
                }

                return null;
            }
        }

        internal void Clear()
        {
            lock (_dataContainer)
            {
                // Runs under the same lock on the container object that the indexer uses.
                _dataContainer.Clear();
            }
        }
        public void BeginUpdate()
        {
            _dataContainer.BeginUpdate();
        }
        public void EndUpdate()
        {
            _dataContainer.EndUpdate();
        }

        public bool Remove(int ruleId)
        {
            return _dataContainer.Remove(ruleId);
        }

        public void AddOrReplace(LookupRule rule, DateTime lastChangeOn)
        {
            _dataContainer.AddOrReplace(rule, lastChangeOn);
        }

        public void AddOrReplaceAndRemoveOldEntries(IEnumerable<LookupRule> entities, ISet<int> existingIdsInDatabase, DateTime dateOfData)
        {
            _dataContainer.AddOrReplaceAndRemoveOldEntries(entities, existingIdsInDatabase, dateOfData);
        }

        public bool ContainsKey(int id) => _dataContainer.ContainsKey(id);

        public bool ShouldReloadCache(LastChangeOnInDB lastChangeOnInDB, ValueCountInDB valueCountInDB)
        {
            return _dataContainer.ShouldReloadCache(lastChangeOnInDB, valueCountInDB);
        }

        public void Fill(List<LookupRule> rules, DateTime dateOfData)
        {
            _dataContainer.Fill(rules, dateOfData);
        }
    }
}
