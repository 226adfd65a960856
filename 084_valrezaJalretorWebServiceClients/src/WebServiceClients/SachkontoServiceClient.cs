/*
 * Reads general ledger accounts from the GenLedgAccountService, either in one LoadTab call or key
 * by key. GetAllStepByStep drives the key-by-key path. GetAllKeys fetches Key and ChangeDate for
 * the accounts, filters them by change date and sorts the keys, and then GetByKey loads each
 * account separately. Every service call is wrapped in a delegate passed to RetryLogic, and each
 * invocation creates and disposes its own service instance.
 */
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorGenLedgAccount;
using valreza.Jalretor.WebServiceClients.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class SachkontoServiceClient
    {
        /// <summary>
        /// Shared static logger, used by GetAllStepByStep to record accounts that fail to load.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SachkontoServiceClient));

        public static GenLedgAccount[] GetAll(string session)
        {
            var func = new Func<GenLedgAccount[]>(() =>
            {
                // The service is built inside the delegate, so each invocation run by RetryLogic
                // gets a fresh URL-corrected instance, which the using block disposes.
                using (var webService = UrlCorrector.CorrectURL(new GenLedgAccountService()))
                {
                    Message[] messages;
                    var pSearchParameters = new SearchParameters();
                    var used_fields = FieldsToLoad();
                    var result = webService.LoadTab(session, new GenLedgAccount(), 0, used_fields, pSearchParameters, out messages);
                    ObjectPrinter.Print(result);
                    return result;
                }
            });

            var result = RetryLogic<GenLedgAccount[]>.Run(func);
            return result;
        }

        public static List<string> GetAllKeys(string session, DateTime minChangeDate)
        {
            // The search object carries no key, and only Key and ChangeDate are marked "Y" for
            // loading. Both objects are captured by the delegate and reused on each invocation.
            var search = new GenLedgAccount();
            var fields_to_load = new GenLedgAccountUsedFields();
            fields_to_load.Key = "Y";
            fields_to_load.ChangeDate = "Y";

            var func = new Func<GenLedgAccount[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new GenLedgAccountService()))
                {
                    Message[] messages;

                    var result = webService.LoadTab(session, search, 0, fields_to_load, null, out messages);
                    ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            });

            var result = RetryLogic<GenLedgAccount[]>.Run(func);
            // Filtering happens on the client after the list comes back and compares against the
            // date part of minChangeDate. With a cutoff of 14:30 on a given day, an account
            // changed at 00:00 that day is still kept.
            result = result.Where(v => v.ChangeDate >= minChangeDate.Date).ToArray();

            return result.Select(v => v.Key).OrderBy(v => v).ToList();
        }

        public static GenLedgAccount[] GetByKey(string session, string key)
        {
            var search = new GenLedgAccount();
            search.Key = key;

            var func = new Func<GenLedgAccount[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new GenLedgAccountService()))
                {
                    Message[] messages;
                    var used_fields = FieldsToLoad();
                    var result = webService.LoadTab(session, search, 0, used_fields, null, out messages);
                    ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            });

            var result = RetryLogic<GenLedgAccount[]>.Run(func);
            return result;
        }

        public static GenLedgAccount[] GetAllStepByStep(string sessionId, DateTime minChangeDate)
        {
            var result = new List<GenLedgAccount>();
            // The keys come back already filtered and sorted, so the accounts load in key order.
            var keys = GetAllKeys(sessionId, minChangeDate);

            for (var index = 0; index < keys.Count; index++)
            {
                var key = keys[index];

                // A failing key is logged and skipped. The loop continues, and the returned array
                // simply lacks that account.
                try
                {
                    var v = GetByKey(sessionId, key);
                    ObjectPrinter.Print(v);

                    if (Environment.UserInteractive)
                        Console.WriteLine("Sachkonto geladen {0} ({1}/{2})", key, index + 1, keys.Count);

                    result.AddRange(v);
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("Fehler beim Laden von Sachkonto #{0}: {1}", key, ex.Message);
                }
            }

            return result.ToArray();
        }

        private static GenLedgAccountUsedFields FieldsToLoad()
        {
            GenLedgAccountUsedFields used_fields = new GenLedgAccountUsedFields();
            used_fields.Key = "Y";
            used_fields.ChangeDate = "Y";
            used_fields.AccountType = "Y";
            used_fields = null;

            return used_fields;
        }
    }
}
