using System;
namespace valreza.CaptureThis.Common.Doctypes
{
    /// <summary>
    /// High-level enumeration with the name of the Standard-Dokumenttyps
    /// </summary>
    public enum StandardDoctype
    {
        /// <summary>
        /// default dokument type
        /// </summary>
        [Name("Neuer Dokumenttyp")]
        None,

        /// <summary>
        /// indicates document is invoice
        /// </summary>
        [Name("Rechnung")]
        InvoiceFi,

        /// <summary>
        /// indicates document is invoice
        /// </summary>
        [Name("Rechnung")]
        InvoiceMM,

        /// <summary>
        /// indicates document is invoice
        /// </summary>
        [Name("Rechnung")]
        InvoiceMMFI,

        /// <summary>
        /// indicates document is credit note
        /// </summary>
        [Name("Gutschrift")]
        CreditNoteFi,

        /// <summary>
        /// indicates document is credit note
        /// </summary>
        [Name("Gutschrift")]
        CreditNoteMM,

        /// <summary>
        /// indicates document is credit note
        /// </summary>
        [Name("Gutschrift")]
        CreditNoteMMFI,

        /// <summary>
        /// indicates document is partial invoice
        /// </summary>
        [Name("Abschlagsrechnung")]
        PartialInvoiceFi,

        /// <summary>
        /// indicates document is partial invoice
        /// </summary>
        [Name("Abschlagsrechnung")]
        PartialInvoiceMM,

        /// <summary>
        /// indicates document is partial invoice
        /// </summary>
        [Name("Abschlagsrechnung")]
        PartialInvoiceMMFi,

        /// <summary>
        /// indicates document is final invoice
        /// </summary>
        [Name("Schlussrechnung")]
        FinalInvoiceFi,

        /// <summary>
        /// indicates document is final invoice
        /// </summary>
        [Name("Schlussrechnung")]
        FinalInvoiceMM,

        /// <summary>
        /// indicates document is final invoice
        /// </summary>
        [Name("Schlussrechnung")]
        FinalInvoiceMMFi,

        /// <summary>
        /// indicates document is delivery note
        /// </summary>
        [Name("Lieferschein")]
        DeliveryNote,

        /// <summary>
        /// indicates document is remittance advice
        /// </summary>
        [Name("Zahlungsavis")]
        RemittanceAdvice,

        /// <summary>
        /// indicates document is  debit advice
        /// </summary>
        [Name("Lastschriftavis")]
        DirectDebitAdvice,

        /// <summary>
        /// indicates document is order confirmation
        /// </summary>
        [Name("Auftragsbestätigung")]
        ConfirmationOfOrder,

        /// <summary>
        /// indicates document is order
        /// </summary>
        [Name("Bestellung")]
        Order,

        /// <summary>
        /// indicates document is misc.
        /// </summary>
        [Name("Sonstige")]
        Miscellaneous,

        /// <summary>
        /// indicates document is payment reminder
        /// </summary>
        [Name("Mahnung")]
        RequestForPayment,

        /// <summary>
        /// indicates document is attachment
        /// </summary>
        [Name("Beleganhang")]
        InvoiceAttachment,

        // used by the learning services (030)
        CreditNote = 21,
        CreditNote_AufhebungRechnung = 22,
        CreditNote_Gutschrift = 23,
        CreditNote_Rechnungskorrektur = 24,
        DirectDebit = 25,
        Invoice = 26,
        Invoice_Advance = 27,
        Invoice_Cash = 28,
        Invoice_CollectiveInvoice = 29,
        Invoice_Final = 30,
        Invoice_FinalAmount = 31,
        Invoice_FinalPartial = 32,
        Invoice_Partial_AmountDue = 33,
        Invoice_Partial_PercentDue = 34,
        Invoice_Standard = 35,
        OrderConfirmation = 36,
        Payment = 37,
        Prompt_Reminder = 38,
        Sonstige_Dokumenttypen = 39,
        SwitzerlandCreditNoteFI = 40,
        SwitzerlandCreditNoteMM = 41,
        SwitzerlandCreditNoteMMFI = 42,
        SwitzerlandInvoice = 43,
        SwitzerlandInvoiceMM = 44,
        SwitzerlandInvoiceMMFI = 45,
        // used by the version updater (046)
        [Name("Kontoauszug")]
        BankStatement = 46
    }

    /// <summary>
    /// Groups of standard doctypes, as the CI conditions and validations (136) ask for them.
    /// </summary>
    public static class StandardDoctypeExtensions
    {
        /// <summary>
        /// The name given in the value's <see cref="NameAttribute"/>; the value's own name when it has none.
        /// </summary>
        public static string GetName(this StandardDoctype doctype)
        {
            var field = typeof(StandardDoctype).GetField(doctype.ToString());
            var attribute = field == null ? null : (NameAttribute)Attribute.GetCustomAttribute(field, typeof(NameAttribute));
            return attribute != null ? attribute.Name : doctype.ToString();
        }

        public static bool IsInvoice(this StandardDoctype doctype)
        {
            switch (doctype)
            {
                case StandardDoctype.InvoiceFi:
                case StandardDoctype.InvoiceMM:
                case StandardDoctype.InvoiceMMFI:
                case StandardDoctype.PartialInvoiceFi:
                case StandardDoctype.PartialInvoiceMM:
                case StandardDoctype.PartialInvoiceMMFi:
                case StandardDoctype.FinalInvoiceFi:
                case StandardDoctype.FinalInvoiceMM:
                case StandardDoctype.FinalInvoiceMMFi:
                    return true;
            }
            return false;
        }

        public static bool IsCreditNote(this StandardDoctype doctype)
        {
            return doctype == StandardDoctype.CreditNoteFi || doctype == StandardDoctype.CreditNoteMM || doctype == StandardDoctype.CreditNoteMMFI;
        }

        /// <summary>
        /// Whether a doctype's internal name names one of the invoice standard doctypes.
        /// </summary>
        public static bool IsInvoice(this string internalNameOfDoctype)
        {
            StandardDoctype doctype;
            return System.Enum.TryParse(internalNameOfDoctype, true, out doctype) && doctype.IsInvoice();
        }

        /// <summary>
        /// Whether a doctype's internal name names one of the credit note standard doctypes.
        /// </summary>
        public static bool IsCreditNote(this string internalNameOfDoctype)
        {
            StandardDoctype doctype;
            return System.Enum.TryParse(internalNameOfDoctype, true, out doctype) && doctype.IsCreditNote();
        }

        public static bool IsFinalInvoice(this StandardDoctype doctype)
        {
            return doctype == StandardDoctype.FinalInvoiceFi || doctype == StandardDoctype.FinalInvoiceMM || doctype == StandardDoctype.FinalInvoiceMMFi;
        }

        public static bool IsPartialInvoice(this StandardDoctype doctype)
        {
            return doctype == StandardDoctype.PartialInvoiceFi || doctype == StandardDoctype.PartialInvoiceMM || doctype == StandardDoctype.PartialInvoiceMMFi;
        }

        /// <summary>
        /// An incoming invoice is booked on the debit side, an incoming credit note on the credit
        /// side; other doctypes are neither.
        /// </summary>
        public static bool IncomingDocumentAsDebit(this StandardDoctype doctype)
        {
            return doctype.IsInvoice();
        }

        public static bool IncomingDocumentAsCredit(this StandardDoctype doctype)
        {
            return doctype.IsCreditNote();
        }

        public static bool IsAvis(this StandardDoctype doctype)
        {
            return doctype == StandardDoctype.RemittanceAdvice || doctype == StandardDoctype.DirectDebitAdvice;
        }
    }
}
