/*
 * Reads and saves customers through the remote customer service. Every request builds a fresh
 * service proxy inside a delegate run by Tools.RetryLogic.Run. GetAllKeys returns a sorted key
 * list, loading only key and change date and filtering by change date, while GetByKey loads the
 * records for one key. All members are static, so no instance or shared state is involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class CustomerServiceClient
    {
        public static JalretorCustomer.Customer[] GetAll(string session)
        {
            Func<JalretorCustomer.Customer[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorCustomer.CustomerService()))
                {
                    var search = new JalretorCustomer.Customer();
                    // A null field set and null search parameters are passed as they are, so what
                    // gets loaded is decided by the service.
                    JalretorCustomer.CustomerUsedFields fieldsToLoad = null;
                    JalretorCustomer.SearchParameters searchParameter = null;
                    var result = service.LoadTab(session, search, 0, fieldsToLoad, searchParameter, out var msg);
                    Tools.ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            };
            return Tools.RetryLogic<JalretorCustomer.Customer[]>.Run(function);
        }

        public static List<string> GetAllKeys(string session, DateTime minChangeDate)
        {
            var search = new JalretorCustomer.Customer();
            var fieldsToLoad = new JalretorCustomer.CustomerUsedFields
            {
                Key = "Y",
                ChangeDate = "Y"
            };
            JalretorCustomer.SearchParameters searchParameter = null;
            Func<JalretorCustomer.Customer[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorCustomer.CustomerService()))
                {
                    var result = service.LoadTab(session, search, 0, fieldsToLoad, searchParameter, out var _);
                    Tools.ObjectPrinter.Print(result);
                    return result;
                }
            };
            var data = Tools.RetryLogic<JalretorCustomer.Customer[]>.Run(function);
            // Date-only comparison: a record changed at any time on the minChangeDate day is kept,
            // even earlier in that day than minChangeDate's time.
            data = data.Where(v => v.ChangeDate.Date >= minChangeDate.Date).ToArray();
            // Keys come back sorted with the default string comparer.
            return data.Select(v => v.Key).OrderBy(v => v).ToList();
        }

        public static JalretorCustomer.Customer[] GetByKey(string session, string customerKey)
        {
            var search = new JalretorCustomer.Customer { Key = customerKey };
            Func<JalretorCustomer.Customer[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorCustomer.CustomerService()))
                {
                    // Only Key is set in the template, with null fields and search parameters.
                    var result = service.LoadTab(session, search, 0, null, null, out var _);
                    Tools.ObjectPrinter.Print(result);
                    return result;
                }
            };
            return Tools.RetryLogic<JalretorCustomer.Customer[]>.Run(function);
        }

        public static Domain.JalretorResultMessage Save(string session, JalretorCustomer.Customer customer)
        {
            Func<Domain.JalretorResultMessage> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorCustomer.CustomerService()))
                {
                    // The key returned by the service is written back to the passed customer, so
                    // callers see the assigned key on their own object.
                    var result = service.Save(session, customer, 0, null, out var key, out var msg);
                    customer.Key = key;
                    // The service result and the text of each returned message are wrapped in a
                    // JalretorResultMessage for the caller.
                    return new Domain.JalretorResultMessage(result,
                        msg.Select(m => m.Text));
                }
            };
            return Tools.RetryLogic<Domain.JalretorResultMessage>.Run(function);
        }
    }
}
