/*
 * Calls the AdviceService web service. Save sends an advice under a session id and returns the new
 * advice key. A failed Save becomes an OperationCanceledByJalretorException carrying the formatted
 * service messages. A successful Save still logs any returned messages at info level. Each call
 * builds its own service proxy, passes it through UrlCorrector.CorrectURL and disposes it
 * afterwards. Load runs its service call through RetryLogic.
 */
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorAdvice;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Tools;
using System;

namespace valreza.Jalretor.WebServiceClients.PaymentAdvice
{
    public class AdviceServiceClient 
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AdviceServiceClient));

        public string Save(string sessionId, Advice advice)
        {
            using (AdviceService service = UrlCorrector.CorrectURL(new AdviceService()))
            {
                string adviceKey;
                Message[] messageTab;
                // Success comes back as the return value, while the new key and the service
                // messages come back through the out parameters.
                bool ok = service.Save(sessionId, advice, 0, null, out adviceKey,
                    out messageTab);
                if (!ok)
                {
                    string errorText = MessageFormatter.FormatMessage(messageTab);
                    throw new OperationCanceledByJalretorException(errorText);
                }
                // messageTab can contain warnings. Keine Exception erzeugen, aber dennoch
                // Warnung logen
                if (messageTab.Length != 0)
                {
                    string text = MessageFormatter.FormatMessage(messageTab);
                    _log.InfoFormat(text);
                }
                return adviceKey;
            }
        }

        public void Load(string session, string key)
        {
            // The call is wrapped in a lambda so that RetryLogic can run it again, and each
            // attempt builds and disposes a fresh proxy.
            Func<Advice> loadFunc = () =>
            {
                using (AdviceService service = UrlCorrector.CorrectURL(new AdviceService()))
                {
                    Message[] messageTab;
                    Advice advice = service.Load(session, key, 0, null,
                        out messageTab);
                    return advice;
                }
            };
            Advice result = RetryLogic<Advice[]>.Run(loadFunc);
        }
    }
}
