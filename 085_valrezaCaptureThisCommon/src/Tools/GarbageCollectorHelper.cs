/*
 * Limits explicit full garbage collections. Collect calls GC.Collect only when forced or when
 * CollectionCoolDownInSeconds (300 by default) have passed since the last successful collection.
 * It also returns at once while its _isRunning flag is set. _lastCollect starts at
 * DateTime.MinValue, so the first unforced call always collects.
 */
using System;
using System.Threading;
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    public static class GarbageCollectorHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GarbageCollectorHelper));

        private static DateTime _lastCollect = DateTime.MinValue;

        public static int CollectionCoolDownInSeconds {
            get { return _collectionCoolDownInSeconds;}
            set { _collectionCoolDownInSeconds = value; } 
        }
         
        private static volatile int _collectionCoolDownInSeconds = 300;
        private static volatile bool _isRunning = false;

        public static void Collect(bool force = false)
        {
            if (force || _lastCollect.AddSeconds(CollectionCoolDownInSeconds) < DateTime.Now) // only collect every 5min
            {
                // Even a forced call returns without collecting while this flag is set.
                if (_isRunning)
                    return;
                _isRunning = true;

                try
                {
                    try
                    {                        
                        GC.Collect();

                        // Set only after success, so a failed collection leaves the cooldown open
                        // and the next call tries again.
                        _lastCollect = DateTime.Now;
                    }
                    catch (System.Exception ex) // Just in case it fails...
                    {
                        _log.Fatal(ex);
                        // After a failure the caller is held for one second before the flag is
                        // cleared.
                        Thread.Sleep(1000);
                    }



                }
                finally
                {
                    _isRunning = false;
                }
            }
        }  
        
    }
}
