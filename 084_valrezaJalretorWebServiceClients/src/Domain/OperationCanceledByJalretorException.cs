using System;
using valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService;

namespace valreza.Jalretor.WebServiceClients.Domain
{
    /// <summary>
    /// A call to Jalretor that failed with a readable message. DoNotHandle marks an error that a
    /// retry cannot mend; Transaction is the IIB transaction that was being sent, where known.
    /// </summary>
    public class OperationCanceledByJalretorException : OperationCanceledException
    {
        public OperationCanceledByJalretorException(string message, bool doNotHandle = false, IIBTransaction transaction = null)
            : base(message)
        {
            DoNotHandle = doNotHandle;
            Transaction = transaction;
        }

        public bool DoNotHandle { get; private set; }

        public IIBTransaction Transaction { get; private set; }
    }
}
