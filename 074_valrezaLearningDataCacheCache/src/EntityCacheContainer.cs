/*
 * Keeps entities in an int-keyed cache by their Id, built on the CacheContainer base, which
 * supplies the storage, lock, update bracketing and fill timestamp. Fill swaps the whole content
 * in one locked step. The AddOrReplace overloads and AddOrReplaceAndRemoveOldEntries change single
 * entries through the base's key-based AddOrReplace. CacheValueDateOlderThanDateFromDB compares
 * the newest cached LastChangeOn and the last fill time against a database timestamp to decide
 * whether a reload is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Domain;

namespace valreza.Learning.Data.Cache.Cache
{
    /// <summary>
    /// Caches Entities.
    /// </summary>
    public class EntityCacheContainer<TValue> : CacheContainer<int, TValue>, IEntityCacheContainer<TValue>
        where TValue : IEntityBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(EntityCacheContainer<TValue>));
        public EntityCacheContainer(CacheConfig cacheConfig) : base(cacheConfig)
        {
        }
        public EntityCacheContainer(TimeSpan coolDownInterval) : base(coolDownInterval)
        {
        }

        public EntityCacheContainer()
        {
        }

        /// <summary>
        /// Converts whole seconds into the TimeSpan cool-down, so 90 becomes 1 minute 30 seconds.
        /// </summary>
        public EntityCacheContainer(int coolDownSeconds) : this(TimeSpan.FromSeconds(coolDownSeconds))
        {
        }

        public void Fill(IEnumerable<TValue> entities, DateTime dateOfData)
        {
            // Clearing and refilling under the container lock means other code that locks it sees
            // either the old set or the complete new one, never a half-filled cache.
            lock (_dataContainer)
            {
                _dataContainer.Clear();
                // A null sequence leaves the cache empty but still counts as a fill, so the
                // timestamp and reload flag below are updated either way.
                if (entities != null)
                {
                    foreach (TValue entity in entities)
                    {
                        _dataContainer.Add(entity.Id, entity);
                    }
                }
                _lastFill = dateOfData;
                // Resets the remembered reload decision so the fresh data is not treated as stale.
                _lastShouldReloadCacheState = false;
            }
        }

        [Obsolete("use Version with DateTime")]
        public void Fill(IEnumerable<TValue> entities)
        {
            Fill(entities, DateTime.Now);
        }
        public void AddOrReplace(TValue value, DateTime dateOfData)
        {
            // A null entity is ignored, except on a developer machine where it throws so the
            // caller is noticed.
            if (value == null)
            {
                if (DebugTools.IsDeveloperPC())
                    throw new ArgumentNullException(nameof(value));
            }
            else
            {
                AddOrReplace(value.Id, value, dateOfData);
            }
        }

        public void AddOrReplace(IEnumerable<TValue> entities, DateTime dateOfData)
        {
            foreach (TValue entity in entities)
            {
                AddOrReplace(entity.Id, entity, dateOfData);
            }
        }

        public void AddOrReplaceAndRemoveOldEntries(IEnumerable<TValue> entities, ISet<int> existingIdsInDatabase,
            DateTime dateOfData)
        {
            BeginUpdate();
            // Ids are copied into an array first so that removals do not modify the collection
            // being enumerated.
            int[] cachedIds = Values.Select(x => x.Id).ToArray();
            // The removal pass runs in parallel, so existingIdsInDatabase is read from several
            // threads at once.
            Parallel.ForEach(cachedIds, cachedId =>
            {
                if (!existingIdsInDatabase.Contains(cachedId))
                {
                    _log.InfoFormatOrConsole($"Remove {cachedId} from {nameof(TValue)}-Cache by DB-IDs");
                    // ReSharper disable once AccessToModifiedClosure
                    Remove(cachedId);
                }
            });
            foreach (TValue entity in entities)
            {
                AddOrReplace(entity.Id, entity, dateOfData);
            }
            // Recording the fill time here lets the staleness check skip database changes older
            // than this sync.
            _lastFill = dateOfData;
            EndUpdate();
        }

        [Obsolete("use Version with DateTime")]
        public void AddOrReplace(TValue value)
        {
            if (value == null)
            {
                if (DebugTools.IsDeveloperPC())
                {
                    DebugTools.BreakIfDebuggerIsAttached();
                }
            }
            else
                AddOrReplace(value, value.LastChangeOn);
        }

        /// <summary>
        /// Returns true when the cache should be reloaded. For example, with newest cached change
        /// 10:00 and database 10:05, it returns true if the last fill was 10:02, but false if the
        /// last fill was 10:10.
        /// </summary>
        protected override bool CacheValueDateOlderThanDateFromDB(DateTime lastChangeOnFromDatabase)
        {
            //Wenn nichts aus DB geliefert, dann nicht invalidieren.
            if (lastChangeOnFromDatabase == DateTime.MinValue)
            {
                return false;
            }
            // An empty cache always counts as stale once the database has reported a date.
            if (!Values.Any())
            {
                return true;
            }
            TValue[] valuesWithDate = ValuesWithLock.Where(x => x.LastChangeOn != DateTime.MinValue).ToArray();
            // If no cached entity carries a change date, there is nothing to compare, so no reload
            // is requested.
            if (valuesWithDate.Length == 0)
            {
                return false;
            }
            DateTime cachedTime = valuesWithDate.Max(x => x.LastChangeOn);
            bool result = cachedTime < lastChangeOnFromDatabase;
            if (result)
            {
                if (_lastFill > lastChangeOnFromDatabase)
                {
                    result = false;
                }
            }
            return result;
        }
    }
}
