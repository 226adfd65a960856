/*
 * Loads every payment condition in one call: a lambda opens a URL-corrected
 * PaymentConditionService, calls LoadTab with an empty search object, no field selection and
 * default search parameters, prints the result and returns it through RetryLogic.
 */
using valreza.Jalretor.WebServiceClients.JalretorPaymentCondition;
using valreza.Jalretor.WebServiceClients.Tools;
using System;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class PaymentConditionServiceClient
    {
        public static PaymentCondition[] GetAll(string session)
        {
            var func = new Func<PaymentCondition[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new PaymentConditionService()))
                {
                    Message[] messages;
                    var pSearchParameters = new SearchParameters();
                    // The messages returned by LoadTab are not inspected here.
                    var result = webService.LoadTab(session, new PaymentCondition(), 0, null, pSearchParameters, out messages);
                    ObjectPrinter.Print(result);
                    return result;
                }
            });

            var result = RetryLogic<PaymentCondition[]>.Run(func);
            return result;
        }
    }
}
