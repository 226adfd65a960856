/*
 * Shared bookkeeping for the cache containers: the times of the last full fill, the last change
 * and the last database check, plus the rule that decides whether a cache must be reloaded.
 * ShouldReloadCache first checks the disable switches and forces a reload while no fill has
 * happened. Within the cool-down it repeats its previous answer; otherwise it asks the optional
 * count and last-change delegates. Subclasses supply Count, the non-deleted count and Clear, and
 * update the protected time fields themselves. Between BeginUpdate and EndUpdate the check always
 * answers false.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;

// ReSharper disable AccessToStaticMemberViaDerivedType

namespace valreza.Learning.Data.Cache.Cache
{
    public abstract class CacheContainerBase<TValue> : ICacheContainer
    {
        /// <summary>
        /// Minimum time between two database checks. Zero is never stored; it is replaced by 500
        /// ms.
        /// </summary>
        private TimeSpan _coolDownInterval;
        private volatile bool _disableShouldReloadCache = false;
        protected DateTime _lastFill;
        protected DateTime _lastChangeOn; // last time cache change
        protected DateTime _lastDBCheck;
        protected bool _lastShouldReloadCacheState;
        private static readonly ILog _log = LogManager.GetLogger(typeof(CacheContainerBase<TValue>));

        public abstract int Count { get; }

        protected abstract int GetNonDeletedObjects();


        /// <summary>
        /// Subclasses that call no other constructor get a 2-second cool-down.
        /// </summary>
        protected CacheContainerBase() : this(TimeSpan.FromSeconds(2))
        {
            _lastFill = DateTime.MinValue;
            _lastChangeOn = DateTime.MinValue;
            _lastDBCheck = DateTime.MinValue;
            _lastShouldReloadCacheState = false;   
        }

        protected CacheContainerBase(TimeSpan coolDownInterval)
        {
            if (coolDownInterval == TimeSpan.Zero)
            {
                coolDownInterval = TimeSpan.FromMilliseconds(500);
            }

            _coolDownInterval = coolDownInterval;
        }

        public DateTime LastDbCheck => _lastDBCheck;

        public bool IsEmpty => Count <= 0;

        

        /// <summary>
        /// time of the last complete fill of the cache
        /// </summary>
        public DateTime LastFill => _lastFill;

        /// <summary>
        /// time of the last change of the cache
        /// </summary>
        public DateTime LastChangeOn
        {
           // Reading this property also raises _lastChangeOn to _lastFill, so a full fill counts
           // as a change.
           get
           {
              if (_lastFill > _lastChangeOn)
                 _lastChangeOn = _lastFill;
              return _lastChangeOn;
            }
        }

        public TimeSpan CoolDownInterval
        {
            get => _coolDownInterval;
            set
            {
                if (value == TimeSpan.Zero)
                {
                    _coolDownInterval = TimeSpan.FromMilliseconds(500);
                }
                else
                {
                    _coolDownInterval = value;
                }
            }
        }

        public bool CoolDownExpired
        {
            get
            {
                // A fill counts as a database check, so the cool-down also runs from the last
                // fill.
                if(LastFill > _lastDBCheck) 
                   _lastDBCheck = LastFill;

                var differenzeToLastDBCheck = DateTime.Now - _lastDBCheck;
                // Example: with a 500 ms cool-down and the last check at 10:00:00.000, a call at
                // 10:00:00.300 is not expired, so ShouldReloadCache returns its stored previous
                // answer.
                var result = differenzeToLastDBCheck > CoolDownInterval;
                return result;
            }
        }

        public bool ShouldReloadCache()
        {
            return ShouldReloadCache(null, null);
        }
        public bool ShouldReloadCache(IShouldReloadCacheAdapter adapter)
        {
            return ShouldReloadCache(new LastChangeOnInDB(adapter.GetMaxLastChangeOnInDB), new ValueCountInDB(adapter.GetValueCountInDB));
        }
        public bool ShouldReloadCache(LastChangeOnInDB lastChangeOnInDB)
        {
            return ShouldReloadCache(lastChangeOnInDB, null);
        }

        public bool ShouldReloadCacheWithValueCount(ValueCountInDB valueCountInDB)
        {
           return ShouldReloadCache(null, valueCountInDB);
        }
        public bool ShouldReloadCache(LastChangeOnInDB lastChangeOnInDB, ValueCountInDB valueCountInDB)
        {
            // These early returns leave both _lastShouldReloadCacheState and _lastDBCheck
            // untouched.
            if (DisableCacheReloading)
                return false;

            if (DisableCacheReloadingIfNotEmpty && !IsEmpty)
                return false;

            if (_disableShouldReloadCache)
                return false;

            bool shouldReloadCache = false;

            if (_lastFill == DateTime.MinValue) // Cache ist immer zu reloaden, wenn ich erstmalig geholt habe / also bei init
            {
                shouldReloadCache = true;

                if (_log.IsInfoEnabled)
                {
                    string msg = $"Init Cache for: {typeof(TValue)}";
                    DebugCTTools.WriteLine4Debug(msg, true);
                    _log.Info(msg);
                }
            }
            else
            {
                if (CoolDownExpired == false)
                {
                    shouldReloadCache = _lastShouldReloadCacheState;
                }
                else
                {
                    try
                    {
                        if (!shouldReloadCache && valueCountInDB != null)
                        {
                            var currentCountInDB = valueCountInDB();
                            var cachedCountValues = Count;
                            // Raw counts are compared first. Only if they differ is the count of
                            // non-deleted entries used, and a reload is requested only when that
                            // count also differs. Example: 98 in the database and 100 cached, 2 of
                            // them marked deleted, gives no reload.
                            if (currentCountInDB != cachedCountValues)
                            {
                                cachedCountValues = GetNonDeletedObjects(); // count alle nicht gelöschte Objekte des Caches
                            }
                            if (currentCountInDB != cachedCountValues)
                            {
                                shouldReloadCache = true;
                            }
                        }

                        if (!shouldReloadCache && lastChangeOnInDB != null)
                        {
                            var lastChange = lastChangeOnInDB();
                            if (lastChange > DateTime.MinValue)
                            {
                                // A database change newer than the last full fill forces a reload;
                                // otherwise subclasses can still ask for one through
                                // CacheValueDateOlderThanDateFromDB. A delegate result of MinValue
                                // is ignored.
                                if (_lastFill < lastChange)
                                    shouldReloadCache = true;
                                else if (CacheValueDateOlderThanDateFromDB(lastChange))
                                    shouldReloadCache = true;
                            }
                        }

                        // wenn LastChangeOnInDB und Wenn ValueCountInDB null ist muss alles im cache sein

                        if (!shouldReloadCache && lastChangeOnInDB == null && valueCountInDB == null)
                        {
                            // With no delegate to compare against, every expired cool-down leads
                            // to a reload.
                            shouldReloadCache = true;
                        }


                        ///////////// LOGGING
                        if (shouldReloadCache)
                        {
                            if (_log.IsInfoEnabled)
                            {
                                string msg = $"Reload Cache for: {typeof(TValue)}";
                                DebugCTTools.WriteLine4Debug(msg, true);
                                _log.Info(msg);
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if a delegate throws, so the next check still waits out the
                        // cool-down. The exception then skips storing the state below.
                        _lastDBCheck = DateTime.Now;
                    }
                }
            }

            // Stored so that calls made within the cool-down give the same answer.
            _lastShouldReloadCacheState = shouldReloadCache;
            return shouldReloadCache;
        }

        /// <summary>
        /// Hook for subclasses; by default it never asks for a reload.
        /// </summary>
        protected virtual bool CacheValueDateOlderThanDateFromDB(DateTime lastChangeOnFromDatabase)
        {
            return false;
        }

        public bool LastShouldReloadCacheState
        {
            get { return _lastShouldReloadCacheState; }
        }

        public abstract void Clear();

        public void BeginUpdate()
        {
            // The field is volatile, so threads calling ShouldReloadCache read its current value
            // rather than a cached one.
            _disableShouldReloadCache = true;
        }

        public void EndUpdate()
        {
            _disableShouldReloadCache = false;
        }

        public bool DisableCacheReloading { get; set; }
        public bool DisableCacheReloadingIfNotEmpty { get; set; }

        // Each subclass re-implements IEnumerable through its own container interface.
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => throw new NotSupportedException();
    }
}
