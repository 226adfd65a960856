/*
 * Loads cost objects from the remote cost object service. Each request builds its own service
 * proxy inside a delegate and hands it to Tools.RetryLogic.Run. GetAll fetches everything in one
 * LoadTab request. GetAllStepByStep instead asks GetAllKeys for a sorted key list, which loads
 * only a few fields and is filtered by change date, then calls GetByKey once per key and collects
 * the rows. A failure for one key is logged and skipped, so the combined array can be shorter than
 * the key list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class CostObjectServiceClient
    {
        /// <summary>
        /// Static logger shared by all instances, used by GetAllStepByStep to report keys whose
        /// load threw.
        /// </summary>
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(CostObjectServiceClient));

        public JalretorCostObject.CostObject[] GetAll(string session)
        {
            Func<JalretorCostObject.CostObject[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorCostObject.CostObjectService()))
                {
                    var search = new JalretorCostObject.CostObject();
                    var fieldsToLoad = FieldsToLoad();
                    var searchParameter = new JalretorCostObject.SearchParameters();
                    // The search template has no properties set and the full field set from
                    // FieldsToLoad is requested; the out message is discarded.
                    var result = service.LoadTab(session, search, 0, fieldsToLoad, searchParameter, out var msg);
                    Tools.ObjectPrinter.Print(result);
                    return result;
                }
            };
            return Tools.RetryLogic<JalretorCostObject.CostObject[]>.Run(function);
        }

        public List<string> GetAllKeys(string session, DateTime minChangeDate, bool importBlockedAccounts = true)
        {
            var searchParameter = new JalretorCostObject.SearchParameters();
            var search = new JalretorCostObject.CostObject();
            // When blocked accounts are excluded, PostBlocked and DeleteRegistered are set to
            // false and their Specified flags to true, so both are sent as search criteria;
            // otherwise they stay unspecified.
            if (!importBlockedAccounts)
            {
                search.PostBlocked = false;
                search.PostBlockedSpecified = true;
                search.DeleteRegistered = false;
                search.DeleteRegisteredSpecified = true;
            }
            // A reduced field set for the key listing; full records are fetched later, one key at
            // a time, by GetByKey.
            var fieldsToLoad = new JalretorCostObject.CostObjectUsedFields
            {
                Key = "Y",
                ChangeDate = "Y",
                PostBlocked = "Y",
                DeleteRegistered = "Y"
            };
            Func<JalretorCostObject.CostObject[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorCostObject.CostObjectService()))
                {
                    var result = service.LoadTab(session, search, 0, fieldsToLoad, searchParameter, out var _);
                    Tools.ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            };
            var data = Tools.RetryLogic<JalretorCostObject.CostObject[]>.Run(function);
            // Compares dates only, so a minChangeDate of 10:00 on a day still keeps a row changed
            // at 08:00 that day; DateTime.MinValue keeps every row.
            data = data.Where(v => v.ChangeDate.Date >= minChangeDate.Date).ToArray();
            if (!importBlockedAccounts)
            {
                // The returned rows are checked again for PostBlocked on the client side,
                // independent of the search template.
                data = data.Where(v => !v.PostBlocked).ToArray();
            }
            // Keys are sorted with the default string comparer, which sets the order in which
            // GetAllStepByStep loads them.
            return data.Select(v => v.Key).OrderBy(v => v).ToList();
        }

        public JalretorCostObject.CostObject[] GetByKey(string session, string key)
        {
            var search = new JalretorCostObject.CostObject { Key = key };
            Func<JalretorCostObject.CostObject[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorCostObject.CostObjectService()))
                {
                    var result = service.LoadTab(session, search, 0, FieldsToLoad(), null, out var _);
                    Tools.ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            };
            return Tools.RetryLogic<JalretorCostObject.CostObject[]>.Run(function);
        }

        public JalretorCostObject.CostObject[] GetAllStepByStep(string sessionId, bool importBlockedAccounts = true)
        {
            return GetAllStepByStep(sessionId, DateTime.MinValue, importBlockedAccounts);
        }

        public JalretorCostObject.CostObject[] GetAllStepByStep(string sessionId, DateTime minChangeDate, bool importBlockedAccounts = true)
        {
            var result = new List<JalretorCostObject.CostObject>();
            var keys = GetAllKeys(sessionId, minChangeDate, importBlockedAccounts);
            for (var i = 0; i < keys.Count; i++)
            {
                var key = keys[i];
                try
                {
                    var objects = GetByKey(sessionId, key);
                    Tools.ObjectPrinter.Print(objects);
                    // Only the first row is checked for the block flag; an empty result throws
                    // here and lands in the catch, which logs the key and goes on.
                    var ob = objects[0];
                    if (!importBlockedAccounts && ob.PostBlocked)
                    {
                        if (Environment.UserInteractive)
                        {
                            // Progress is printed only in interactive sessions; the counter is
                            // one-based, e.g. (3/120) for the third of 120 keys.
                            Console.WriteLine($"Kostenträger wird übersprungen: {key} {ob.Designation} ({i + 1}/{keys.Count})");
                        }
                        continue;
                    }
                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine($"Kostenträger geladen: {key} {ob.Designation} ({i + 1}/{keys.Count})");
                    }
                    result.AddRange(objects);
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("Fehler beim Laden von Kostenträger {0}: {1}", key, ex.Message);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Full field set used by GetAll and GetByKey, built anew on every call.
        /// </summary>
        private static JalretorCostObject.CostObjectUsedFields FieldsToLoad()
        {
            return new JalretorCostObject.CostObjectUsedFields
            {
                Key = "Y",
                ChangeDate = "Y",
                CostObjectType = "Y",
                Designation = "Y",
                CostObjectArea = "Y",
                CostObjectArea_Text = "Y",
                PostBlocked = "Y",
                DeleteRegistered = "Y",
                ValidFrom = "Y",
                ValidTo = "Y"
            };
        }
    }
}
