/*
 * Reads tax codes from the TaxCodeService through instance methods. GetAll loads everything in one
 * LoadTab call. GetAllStepByStep first gets sorted, date-filtered keys from GetAllKeys and then
 * loads each code with GetByKey. Each call runs inside a delegate passed to RetryLogic, and each
 * invocation creates and disposes its own service instance.
 */
using valreza.Jalretor.WebServiceClients.JalretorTaxCode;
using valreza.Jalretor.WebServiceClients.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class TaxCodeServiceClient
    {
        public TaxCode[] GetAll(string session)
        {
            var func = new Func<TaxCode[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new TaxCodeService()))
                {
                    var pSearch = new TaxCode();
                    var pSearchParameters = new SearchParameters();
                    Message[] pLoadTabMessages = null;
                    var result = webService.LoadTab(session, pSearch, 0, null, pSearchParameters, out pLoadTabMessages);
                    ObjectPrinter.Print(result);
                    return result;
                }
            });

            var result = RetryLogic<TaxCode[]>.Run(func);
            return result;
        }

        public List<string> GetAllKeys(string session, DateTime minChangeDate)
        {
            var search = new TaxCode();
            var fields_to_load = new TaxCodeUsedFields();
            fields_to_load.Key = "Y";
            fields_to_load.ChangeDate = "Y";

            var func = new Func<TaxCode[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new TaxCodeService()))
                {
                    Message[] messages;

                    var result = webService.LoadTab(session, search, 0, fields_to_load, null, out messages);
                    // Unlike GetAll, this path writes the service messages out through
                    // MessagePrinter before printing the result.
                    MessagePrinter.WriteMessages(messages);
                    ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            });

            var result = RetryLogic<TaxCode[]>.Run(func);
            // The cutoff compares against minChangeDate.Date, so the time of day is ignored. The
            // one-argument overload passes DateTime.MinValue, the lowest possible cutoff.
            result = result.Where(v => v.ChangeDate >= minChangeDate.Date).ToArray();

            return result.Select(v => v.Key).OrderBy(v => v).ToList();
        }

        public TaxCode[] GetByKey(string session, string key)
        {
            var search = new TaxCode();
            search.Key = key;

            var func = new Func<TaxCode[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new TaxCodeService()))
                {
                    Message[] messages;
                    // No field selection is passed here, unlike GetAllKeys, which requests only
                    // Key and ChangeDate.
                    var result = webService.LoadTab(session, search, 0, null, null, out messages);
                    MessagePrinter.WriteMessages(messages);
                    ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            });

            var result = RetryLogic<TaxCode[]>.Run(func);
            return result;
        }

        public TaxCode[] GetAllStepByStep(string sessionId)
        {
            // Delegates to the two-argument overload with DateTime.MinValue as the cutoff date.
            return GetAllStepByStep(sessionId, DateTime.MinValue);
        }

        public TaxCode[] GetAllStepByStep(string sessionId, DateTime minChangeDate)
        {
            var result = new List<TaxCode>();
            var keys = GetAllKeys(sessionId, minChangeDate);

            for (var index = 0; index < keys.Count; index++)
            {
                var key = keys[index];
                // There is no try/catch here. An exception from any single key leaves the method,
                // and the codes already collected are not returned.
                var v = GetByKey(sessionId, key);
                ObjectPrinter.Print(v);

                if (Environment.UserInteractive)
                    Console.WriteLine("TaxCode geladen {0} ({1}/{2})", key, index + 1, keys.Count);

                // AddRange appends whatever GetByKey returned, so a key that matches several codes
                // contributes all of them.
                result.AddRange(v);
            }

            return result.ToArray();
        }
    }
}
