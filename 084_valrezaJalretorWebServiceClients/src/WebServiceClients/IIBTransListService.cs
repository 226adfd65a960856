/*
 * Looks up IIBTransList records through the remote IIBTransListService by one search key: internal
 * transaction number, customer account number or barcode. Each method fills just that one property
 * on an otherwise empty template record and passes it to LoadTab with the given session. The call
 * is wrapped in a delegate that RetryLogic.Run executes and whose array it returns. The delegate
 * builds and disposes its own service client each time it runs, so no client is kept between
 * calls. Messages returned by the service are discarded.
 */
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransList;
using valreza.Jalretor.WebServiceClients.Tools;
using System;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
	public class IIBTransListService
	{
        static readonly ILog _log = LogManager.GetLogger(typeof(IIBTransListService));
		#region interne Methoden

		/// <summary>
		/// Only InternalTransNo is set on the template, so it is the sole search criterion.
		/// </summary>
		public JalretorIIBTransList.IIBTransList[] GetByInternalTransNumber(string session, string internalTransNo)
		{
            var searcha = new JalretorIIBTransList.IIBTransList();
            searcha.InternalTransNo = internalTransNo;
            // Passes the type's default value as the field selection instead of naming specific
            // fields.
            var fieldsToLoad = default(IIBTransListUsedFields);

            Func<JalretorIIBTransList.IIBTransList[]> func = () =>
                {
                    // UrlCorrector.CorrectURL is applied to a new client inside the delegate, so
                    // every run of the delegate gets a freshly configured client that is disposed
                    // afterwards.
                    using (var jalretor = UrlCorrector.CorrectURL(new JalretorIIBTransList.IIBTransListService()))
                    {
                        JalretorIIBTransList.Message[] loadMessages;

                        // The out parameter loadMessages is required by LoadTab but never read, so
                        // any service messages are lost.
                        return jalretor.LoadTab(session, searcha, 0, fieldsToLoad, null, out loadMessages);
                    }
                };
            return RetryLogic<IIBTransList[]>.Run(func);
		}
        
        /// <summary>
        /// Same lookup as the other methods, keyed only on PersAccountNo.
        /// </summary>
        public JalretorIIBTransList.IIBTransList[] GetByCustomerKey(string session, string persAccountNo)
        {
            var searcha = new JalretorIIBTransList.IIBTransList();
            searcha.PersAccountNo = persAccountNo;
            var fieldsToLoad = default(IIBTransListUsedFields);

            Func<JalretorIIBTransList.IIBTransList[]> func = () =>
                {
                    using (var jalretor = UrlCorrector.CorrectURL(new JalretorIIBTransList.IIBTransListService()))
                    {
                        JalretorIIBTransList.Message[] loadMessages;

                        return jalretor.LoadTab(session, searcha, 0, fieldsToLoad, null, out loadMessages);
                    }
                };
            return RetryLogic<IIBTransList[]>.Run(func);
        }

        /// <summary>
        /// Same lookup as the other methods, keyed only on Barcode.
        /// </summary>
        public JalretorIIBTransList.IIBTransList[] GetByBarcode(string session, string barcode)
        {
            var searcha = new JalretorIIBTransList.IIBTransList();
            searcha.Barcode = barcode;
            var fieldsToLoad = default(IIBTransListUsedFields);

            Func<JalretorIIBTransList.IIBTransList[]> func = () =>
                {
                    using (var jalretor = UrlCorrector.CorrectURL(new JalretorIIBTransList.IIBTransListService()))
                    {
                        JalretorIIBTransList.Message[] loadMessages;

                        return jalretor.LoadTab(session, searcha, 0, fieldsToLoad, null, out loadMessages);
                    }
                };
            // Returns whatever array RetryLogic.Run yields from the delegate.
            return RetryLogic<IIBTransList[]>.Run(func);
		}

		#endregion
	}
}
