using System;
using System.Linq;

namespace valreza.Recognition
{
    [Serializable]
    //if the result is bad due to warnings then add it here! UserInput is more important then warnings!
    public enum Warnings
    {
        /// <summary>
        /// Only None is explicit; the rest follow implicitly from 1, so new warnings go at the end.
        /// This is not a Flags enum, so values cannot be combined.
        /// </summary>
        None = 0,
        MultipleBankData,           // CAP-2416 reduce  human error rate for these files! 
        MultipleValidGrossAmounts,  // do not use this value from any other value source especially not the OCR
        BankDataNotExact,           // e.g. fuzzy, when network is down and the SafeDatabase does not work
        CashPayed,                  // it is definitely a bill, but was cash payed? 
        FoundReclamationInvoice,    // check if the status "reclamation invoice" has been set correctly!
        GrossOnFirstPageButNotSupplier, // gross, -> indicates non bill
        DeliveryDateNotFound,
        MultipleSupplierIds,        // several values found
        // used by the recognition engine (106), core classes
        BankCodeAccountNumberCombinationsMultiple,
        BankDataVagueAccurracy,
        BillEndAmountsMultipleValues,
        CashDocument,
        CustomerNumberNotFound,
        InvoicePagesInvalid,
        MultipleValidSuppliers,
        ServiceDateNotFound,
        // used by the post-script actions (106)
        FailedDeliveryDateSearch
    }
}
