/*
 * Static registry for finding units of work left unused too long. It acts only when
 * EnableObservation is set, which starts out equal to the logger's debug level. Entries map a
 * UnitOfWorkBase to a text and are guarded by locking the dictionary itself. GetToOldConnections
 * picks entries that are not disposed and whose LastUsage is older than the age limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;

namespace valreza.AF.Data.UnitOfWork
{
    public static class UnitOfWorkObservation
    {
        static UnitOfWorkObservation()
        {
            EnableObservation = _log.IsDebugEnabled;
            // Age limit used when GetToOldConnections is called with 0.
            DefaultMaxAgeInSeconds = 300;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(UnitOfWorkObservation));


        private static readonly Dictionary<UnitOfWorkBase, string> _activeUnitOfWorks = new Dictionary<UnitOfWorkBase, string>(500);

        private static int DefaultMaxAgeInSeconds { get; set; }

        public static bool EnableObservation { get; set; }

        public static void Remove(UnitOfWorkBase unitOfWorkBase)
        {
            if (!EnableObservation) return;

            lock (_activeUnitOfWorks)
            {
                _activeUnitOfWorks.Remove(unitOfWorkBase);

                CheckForToOldConnections();
            }
        }

        public static void Add(UnitOfWorkBase unitOfWorkBase)
        {
            if (!EnableObservation) return;
        }

        public static void CheckForToOldConnections()
        {
            if (!EnableObservation) return;
        }

        /// <summary>
        /// Calls to this method are kept only in builds that define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckForToOldConnectionsInternal()
        {
            var toOldUnitOfWorks = GetToOldConnections();

            if (toOldUnitOfWorks.Count > 0)
            {
                foreach (var toOldUnitOfWork in toOldUnitOfWorks)
                {
                    _log.ErrorFormat("UOW: {0}: {1}", toOldUnitOfWork.Key.LastUsage, toOldUnitOfWork.Value);
                }

                // Pauses in an attached debugger after the errors are logged.
                if (Debugger.IsAttached)
                    Debugger.Break();

                Remove(toOldUnitOfWorks.Select(x => x.Key).ToList());
            }

        }

        public static void Remove(IEnumerable<UnitOfWorkBase> unitOfWorkBases)
        {
            // Monitor locks are re-entrant, so the nested lock in Remove(UnitOfWorkBase) on the
            // same thread does not deadlock; each single removal also runs the age check.
            lock (_activeUnitOfWorks)
            {
                foreach (var unitOfWorkBase in unitOfWorkBases)
                {
                    Remove(unitOfWorkBase);
                }
            }
        }

        public static List<KeyValuePair<UnitOfWorkBase, string>> GetToOldConnections(int maxAgeInSeconds = 0)
        {
            // Returns null, not an empty list, when observation is off.
            if (!EnableObservation) return null;

            if (maxAgeInSeconds == 0)
                maxAgeInSeconds = DefaultMaxAgeInSeconds;

            // Positive and negative limits mean the same age. Example: 300 becomes -300, so the
            // cutoff is now minus five minutes.
            if (maxAgeInSeconds > 0)
                maxAgeInSeconds *= -1;

            var time = DateTime.Now.AddSeconds(maxAgeInSeconds);
            List<KeyValuePair<UnitOfWorkBase, string>> toOldUnitOfWorks;
            lock (_activeUnitOfWorks)
            {
                toOldUnitOfWorks = _activeUnitOfWorks.Where(x => x.Key.LastUsage < time && !x.Key.IsDisposed).ToList();
            }
            return toOldUnitOfWorks;
        }
    }
}
