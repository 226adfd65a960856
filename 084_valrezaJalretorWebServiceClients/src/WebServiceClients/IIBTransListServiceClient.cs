/*
 * Queries transaction list entries and single transactions from two web services. Three simple
 * lookups send a one-field search object, with no field selection, through RetryLogic. The first
 * filters on internal transaction number, the second on personal account number, the third on
 * barcode. The barcode-and-status overload uses GetExistingIIBTransactions to find matching list
 * entries, then loads the full transaction for the first entry's key. GetByBarcodeWithTimeout
 * searches the transaction service by barcode directly and then loads the same way. These last
 * three methods do not use RetryLogic. Their searches log exceptions and fall back to an empty
 * array or null, but the final Load call is not guarded.
 */
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransList;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Tools;
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using IIBTransaction = valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService.IIBTransaction;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    /// <summary>
    /// Eine Abfrage der noch nicht verarbeiteten Transaktionen (immer zumindest nach einer Kundenummer filtern wegen der Serverlast)
    /// </summary>
    public class IIBTransListServiceClient
    {
        /// <summary>
        /// Records search failures, and warnings when one barcode matches more than one document.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(IIBTransListServiceClient));

        public IIBTransList[] GetByInternalTransNumber(string session, string internalTransNo)
        {
            var searchObject = new IIBTransList
            {
                InternalTransNo = internalTransNo
            };

            // With a null selection, no fields are chosen. The lambda captures the same search
            // object, so every retry sends an identical request.
            IIBTransListUsedFields fields_to_load = null;
            Func<IIBTransList[]> function = () =>
            {
                using (var service = new IIBTransListService().CorrectURL())
                {
                    var result = service.LoadTab(session, searchObject, 0, fields_to_load, null, out var messages);
                    return result;
                }
            };

            return RetryLogic<IIBTransList[]>.Run(function);
        }

        /// <summary>
        /// The customer key is sent as the PersAccountNo filter.
        /// </summary>
        public IIBTransList[] GetByCustomerKey(string session, string persAccountNo)
        {
            var searchObject = new IIBTransList
            {
                PersAccountNo = persAccountNo
            };

            IIBTransListUsedFields fields_to_load = null;
            Func<IIBTransList[]> function = () =>
            {
                using (var service = new IIBTransListService().CorrectURL())
                {
                    var result = service.LoadTab(session, searchObject, 0, fields_to_load, null, out var messages);
                    return result;
                }
            };

            return RetryLogic<IIBTransList[]>.Run(function);
        }

        public IIBTransList[] GetByBarcode(string session, string barcode)
        {
            var searchObject = new IIBTransList
            {
                Barcode = barcode
            };
            IIBTransListUsedFields fields_to_load = null;
            Func<IIBTransList[]> function = () =>
            {
                using (var service = new IIBTransListService().CorrectURL())
                {
                    var result = service.LoadTab(session, searchObject, 0, fields_to_load, null, out var messages);
                    return result;
                }
            };

            return RetryLogic<IIBTransList[]>.Run(function);
        }

        public IIBTransaction GetByBarcode(JalretorSessionContainer sessionContainer, string barcode,
            GeneralStatus status)
        {
            // The status filter is applied in the list query. If that query throws, an empty array
            // comes back, so this code falls through and returns null.
            var iibTransactions = GetExistingIIBTransactions(sessionContainer, barcode, status);
            using (var iibService = new JalretorIIBTransactionService.IIBTransactionService().CorrectURL())
            {
                // A duplicate barcode only logs a warning. The first entry, in the order the
                // service returned them, is the one used.
                if (iibTransactions.Length > 1)
                {
                    _log.WarnFormat("Mehr als ein Dokument über den Barcode " + barcode + " gefunden!");
                }

                var transaction = iibTransactions.FirstOrDefault();
                if (transaction != null)
                {
                    // The list entry's key is used to load the full transaction with no field
                    // selection. This Load is outside any try, so its exceptions reach the caller.
                    var key = transaction.Key;
                    IIBTransactionUsedFields fields_to_load = null;
                    var result = iibService.Load(sessionContainer.SessionId, key, 0, fields_to_load, out var messages);
                    return result;
                }
            }

            // Reached when no entry matched the barcode and status.
            return null;
        }

        public IIBTransList[] GetExistingIIBTransactions(JalretorSessionContainer sessionContainer,
            string barcode,
            GeneralStatus generalSelectionStation)
        {
            // Starts as an empty array so that a failed query returns an empty result rather than
            // null.
            var transactions = new IIBTransList[0];
            using (var iibListService = new IIBTransListService().CorrectURL())
            {
                var searchObject = new IIBTransList();
                // A blank or null barcode leaves the barcode filter unset, so only the status
                // selection limits the result.
                if (!string.IsNullOrWhiteSpace(barcode))
                {
                    searchObject.Barcode = barcode;
                }

                // The enum is sent as its integer value. The Specified flag is needed, or the
                // serializer leaves the selection out of the request.
                searchObject.GeneralStatusSelection = (int)generalSelectionStation;
                searchObject.GeneralStatusSelectionSpecified = true;

                try
                {
                    var field_to_load = new IIBTransListUsedFields
                    {
                        Key = "Y",
                        Barcode = "Y",
                        IIBStatus = "Y",
                        GeneralStatus = "Y",
                        GeneralStatusSelection = "Y",
                        LastChanged = "Y",
                        LastChangedBy = "Y",
                        ArchivKey = "Y",
                        InternalTransNo = "Y",
                    };

                    // When DebugTools.IsDeveloperPC reports true, the account and transaction
                    // numbers are also requested, so they show up in the debug printout.
                    if (DebugTools.IsDeveloperPC())
                    {
                        field_to_load.PersAccountNo = "Y";
                        field_to_load.TransNumber = "Y";
                    }

                    transactions = iibListService.LoadTab(sessionContainer.SessionId, searchObject, 0, field_to_load,
                        null, out var messages);

                    // Each entry is printed to the console, followed by an 80-dash separator, only
                    // when debug logging is on.
                    if (_log.IsDebugEnabled)
                    {
                        foreach (var transaction in transactions)
                        {
                            ObjectPrinter.Print(transaction);
                            Console.WriteLine("".PadRight(80, '-'));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, and the method returns whatever
                    // transactions holds at that point.
                    _log.Error(ex);
                }
            }
            return transactions;
        }

        public IIBTransaction GetByBarcodeWithTimeout(JalretorSessionContainer sessionContainer, string barcode)
        {
            using (var iibService = new JalretorIIBTransactionService.IIBTransactionService().CorrectURL())
            {
                // Searches the transaction service directly by barcode only, with no status
                // filter, unlike GetExistingIIBTransactions.
                var searchObject = new IIBTransaction
                {
                    Barcode = barcode
                };

                // Stays null if the search throws or finds nothing, and then the method returns
                // null.
                IIBTransaction transaction = null;
                try
                {
                    IIBTransactionUsedFields fields_to_load = new IIBTransactionUsedFields
                    {
                        Key = "Y",
                        Barcode = "Y",
                        IIBStatus = "Y",
                        ArchiveKey = "Y",
                        LastChanged = "Y",
                        LastChangedBy = "Y",
                    };

                    var transactions = iibService.LoadTab(sessionContainer.SessionId, searchObject, 0, fields_to_load, null, out var messages);
                    if (transactions.Length > 1)
                    {
                        _log.WarnFormat("Mehr als ein Dokument über den Barcode " + barcode + " gefunden!");
                    }

                    transaction = transactions.FirstOrDefault();
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }

                // The full Load runs outside the try block, so a failure here reaches the caller
                // instead of being logged.
                if (transaction != null)
                {
                    var key = transaction.Key;
                    IIBTransactionUsedFields fields_to_load = null;
                    var result = iibService.Load(sessionContainer.SessionId, key, 0, fields_to_load, out var messages);
                    return result;
                }
            }

            return null;
        }
    }
}
