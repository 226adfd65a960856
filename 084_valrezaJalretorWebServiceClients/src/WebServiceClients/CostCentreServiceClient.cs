/*
 * Reads cost centres from the cost-centre web service. GetAll fetches everything in one LoadTab
 * call. The step-by-step path first asks only for keys and change dates, filters them by a minimum
 * change date on the client and sorts the keys. It then loads each key on its own through
 * GetByKey. A key that fails is logged and skipped, and the rest still load. Each service call
 * runs in RetryLogic and uses a new proxy for each attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorCostCenter;
using valreza.Jalretor.WebServiceClients.Tools;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class CostCentreServiceClient
    {
        /// <summary>
        /// Used only to record cost centres that fail to load in GetAllStepByStep.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CostCentreServiceClient));

        public static CostCenter[] GetAll(string session)
        {
            Func<CostCenter[]> function = () =>
            {
                using (var service = new CostCenterService().CorrectURL())
                {
                    var searchParameters = new SearchParameters();
                    var result = service.LoadTab(session, new CostCenter(), 0, FieldsToLoad(), searchParameters,
                        out var messages);
                    result.Print();
                    return result;
                }
            };

            return RetryLogic<CostCenter[]>.Run(function);
        }

        /// <summary>
        /// Liefert nur die Key der Kostenstellen, mindDate wirkt nur clientseitig (geht nicht anders, da man nur den Timestamp abfragen kann)
        /// </summary>
        public List<string> GetAllKeys(string session, DateTime minChangeDate)
        {
            var search = new CostCenter();
            // Only the key and change date are requested, because the change-date filter runs
            // afterwards on the client.
            CostCenterUsedFields fields_to_load = new CostCenterUsedFields() { Key = "Y", ChangeDate = "Y" };

            Func<CostCenter[]> function = () =>
            {
                using (var service = new CostCenterService().CorrectURL())
                {
                    var result = service.LoadTab(session, search, 0, fields_to_load, null, out var messages);
                    result.Print();
                    return result.ToArray();
                }
            };

            var data = RetryLogic<CostCenter[]>.Run(function);
            // Because the comparison uses minChangeDate.Date, the time of day is dropped: a
            // minimum of 15:30 on some day admits everything changed from midnight of that day.
            // DateTime.MinValue admits every entry.
            data = data.Where(v => v.ChangeDate >= minChangeDate.Date).ToArray();
            // The keys are sorted with the default string comparer, so the per-key loads below run
            // in a stable order.
            var keys = data.Select(v => v.Key).OrderBy(v => v).ToList();
            return keys;
        }

        /// <summary>
        /// Lädt alle Kostenstellen Schritt für Schritt und printet sie je nachdem auch auf die Console
        /// </summary>
        public CostCenter[] GetAllStepByStep(string sessionId)
        {
            // DateTime.MinValue turns off the change-date filter, so every key is loaded.
            return GetAllStepByStep(sessionId, DateTime.MinValue);
        }

        /// <summary>
        /// Lädt alle Kostenstellen mit Min ChangeDate und printet sie je nachdem auch auf die Console
        /// </summary>
        public CostCenter[] GetAllStepByStep(string sessionId, DateTime minChangeDate)
        {
            var costCenters = new List<CostCenter>();
            var keys = GetAllKeys(sessionId, minChangeDate);

            // Counts every key tried, including failed ones, so the progress line runs up to
            // keys.Count.
            var counter = 0;
            foreach (var key in keys)
            {
                counter++;
                // Any exception that escapes GetByKey, including one that RetryLogic lets through,
                // is logged for this key only. The result can therefore hold fewer cost centres
                // than there are keys.
                try
                {
                    var costCenterData = GetByKey(sessionId, key);
                    costCenterData.Print();
                    // Progress is written only in an interactive session, so services and
                    // scheduled runs stay silent.
                    if (Environment.UserInteractive) Console.WriteLine("Kostenstellen geladen {0} ({1}/{2})", key, counter, keys.Count);
                    // GetByKey returns an array, so a key that matches several entries adds all of
                    // them, and a key that matches none adds nothing.
                    costCenters.AddRange(costCenterData);
                }
                catch (Exception e)
                {
                    _log.ErrorFormat("Fehler beim Laden von Kostenstelle #{0} ERR: {1}",key,e.Message);
                }
            }

            return costCenters.ToArray();
        }

        public CostCenter[] GetByKey(string session, string key)
        {
            var search = new CostCenter();
            search.Key = key;
            Func<CostCenter[]> function = () =>
            {
                using (var service = new CostCenterService().CorrectURL())
                {
                    var result = service.LoadTab(session, search, 0, FieldsToLoad(), null, out var messages);
                    result.Print();
                    return result.ToArray();
                }
            };

            return RetryLogic<CostCenter[]>.Run(function);
        }

        /// <summary>
        /// Returns null, so every LoadTab call that uses it sends no field selection.
        /// </summary>
        private static CostCenterUsedFields FieldsToLoad()
        {
            return null;
        }
    }
}
