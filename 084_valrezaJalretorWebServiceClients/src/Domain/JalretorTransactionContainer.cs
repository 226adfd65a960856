/*
 * Holds one document's header data, check results and account assignments as a mutable record that
 * other code fills in. The constructor fixes the archive id and barcode and creates every
 * collection empty, so callers can add to them without null checks. The vendor booking is found by
 * type among the account assignments. The total and its zero test are derived from that booking on
 * each read. ToString turns the identifying fields and the assignments into one log line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.Domain
{
    /// <summary>
    /// One document as DocumentContainerConverter prepares it for the invoice receipt book: header
    /// data, checks, account assignments, payment terms and approval-workflow steps.
    /// </summary>
    public class JalretorTransactionContainer
    {
        /// <summary>
        /// Neither argument is checked, so null is stored as given.
        /// </summary>
        public JalretorTransactionContainer(string archiveId, string barcode)
        {
            ArchiveId = archiveId;
            Barcode = barcode;
            // The collection properties have private setters and are only assigned here, so their
            // references never change; callers change only their contents.
            Kontierungen = new List<Belegkontierung>();
            DeliveryNoteNumbers = new List<string>();
            OrderNumbers = new List<string>();
            WorkflowSteps = new WorkflowSteps();
        }

        /// <summary>
        /// The document id in the archive; the document log is keyed by it.
        /// </summary>
        public string ArchiveId { get; private set; }

        /// <summary>
        /// Unlike ArchiveId, the barcode can be replaced after construction.
        /// </summary>
        public string Barcode { get; set; }

        public int CompanyId { get; set; }

        public string ExternalClientNumber { get; set; }

        public string ArchiveKey { get; set; }

        public string Belegnummer { get; set; }

        /// <summary>
        /// The date fields are nullable; null means no value has been set.
        /// </summary>
        public DateTime? Belegdatum { get; set; }

        public DateTime? Eingangsdatum { get; set; }

        public DateTime? Buchungsperiode { get; set; }

        public string BelegArt { get; set; }

        public string Currency { get; set; }

        public string Ref { get; set; }

        public string Origin { get; set; }

        public string InternalTransNo { get; set; }

        public string PaymentType { get; set; }

        public string InvoiceType { get; set; }

        public string SenderType { get; set; }

        public string SenderVatId { get; set; }

        public bool SkipREB { get; set; }

        public bool AllowDuplicateBarcode { get; set; }

        public bool AmountsValid { get; set; }

        public bool FormalCheckSuccessful { get; set; }

        public string FormalCheckText { get; set; }

        public bool OrderNoCheckSuccessful { get; set; }

        public string OrderNoCheckText { get; set; }

        public bool DeliveryCheckSuccessful { get; set; }

        public string DeliveryCheckText { get; set; }

        public List<string> DeliveryNoteNumbers { get; private set; }

        public List<string> OrderNumbers { get; private set; }

        public PaymentCondition PaymentCondition { get; set; }

        public List<Belegkontierung> Kontierungen { get; private set; }

        public WorkflowSteps WorkflowSteps { get; private set; }

        public string OIDataAdditionalField1 { get; set; }
        public string OIDataAdditionalField2 { get; set; }
        public string OIDataAdditionalField3 { get; set; }
        public string OIDataAdditionalField4 { get; set; }
        public string OIDataAdditionalField5 { get; set; }
        public string OIDataAdditionalField6 { get; set; }
        public string OIDataAdditionalField7 { get; set; }
        public string OIDataAdditionalField8 { get; set; }
        public string OIDataAdditionalField9 { get; set; }
        public string OIDataAdditionalField10 { get; set; }

        /// <summary>
        /// The booking on the vendor's personal account; null while there is none.
        /// </summary>
        public BuchungAufPersonenkonto KreditorenBuchung
        {
            // OfType keeps only BuchungAufPersonenkonto entries, including subclasses, and
            // FirstOrDefault takes the first in list order. Any further such bookings are ignored,
            // and the list is searched again on every read.
            get { return Kontierungen.OfType<BuchungAufPersonenkonto>().FirstOrDefault(); }
        }

        /// <summary>
        /// The amount of the personal-account booking: the document's total.
        /// </summary>
        public decimal? AmountOfPerAccount
        {
            get { return KreditorenBuchung?.Amount; }
        }

        public bool IsTotalAmountZero
        {
            // A missing booking counts as zero. With no personal-account booking,
            // AmountOfPerAccount is null, ?? turns it into 0m and the result is true. An amount of
            // 0.00m also compares equal to 0m, while 12.50m gives false.
            get { return (AmountOfPerAccount ?? 0m) == 0m; }
        }

        public override string ToString()
        {
            // Each booking shows through its own ToString, and the bookings are joined by "; ".
            // For example, Barcode "B1", CompanyId 3, Belegnummer "R-7" and two bookings a and b
            // give "Barcode: B1 Mandant: 3 Belegnummer: R-7 Kontierungen: a; b". A null Barcode
            // prints as nothing.
            return string.Format("Barcode: {0} Mandant: {1} Belegnummer: {2} Kontierungen: {3}", Barcode, CompanyId, Belegnummer, string.Join("; ", Kontierungen));
        }
    }
}
