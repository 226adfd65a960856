/*
 * Carries the document values that the duplicate check compares, as a serializable entity. It can
 * be created empty or filled through a constructor that turns a missing date or amount into fixed
 * defaults. It also offers a one-line text summary of its main values.
 */
using System;

namespace valreza.Learning.Domain.Entities.DuplicateCheck
{
    /// <summary>
    /// The values of a document that the duplicate check compares.
    /// </summary>
    [Serializable]
    public class DuplicateRecord : EntityBase
    {
        public DuplicateRecord()
        {
        }

        /// <summary>
        /// Kreditor and EntryCreationDate are not set here, so they keep their default values.
        /// </summary>
        public DuplicateRecord(string barcode, string archiveId, string clientNumber, string sender, string receiver, string documentNumber, DateTime? documentDate, decimal? totalAmount)
        {
            Barcode = barcode;
            ArchiveId = archiveId;
            ClientNumber = clientNumber;
            Sender = sender;
            Receiver = receiver;
            DocumentNumber = documentNumber;
            // DocumentDate is not nullable, so a missing date becomes DateTime.MinValue, and code
            // comparing dates has to treat MinValue as no date.
            DocumentDate = documentDate ?? DateTime.MinValue;
            // Likewise a missing amount becomes 0, which afterwards can't be told apart from a
            // real zero total.
            TotalAmount = totalAmount ?? 0m;
        }

        public virtual string Barcode { get; set; }
        public virtual string ArchiveId { get; set; }
        public virtual string ClientNumber { get; set; }
        public virtual string Sender { get; set; }
        public virtual string Receiver { get; set; }
        public virtual string Kreditor { get; set; }
        public virtual string DocumentNumber { get; set; }
        public virtual DateTime DocumentDate { get; set; }
        public virtual decimal TotalAmount { get; set; }
        public virtual DateTime EntryCreationDate { get; set; }

        /// <summary>
        /// Joins the values with " | " and formats the date as a short date in the current culture;
        /// Receiver, Kreditor and EntryCreationDate are left out.
        /// </summary>
        public virtual string FullDetails => $"{Barcode} | {ArchiveId} | {ClientNumber} | {Sender} | {DocumentNumber} | {DocumentDate:d} | {TotalAmount}";
    }
}
