/*
 * Shape of one invoice record: counterparty name and id, invoice and reference numbers, optional
 * amount and invoice date, currency, direction and status flags, owning client id, a combined
 * search string and a booking date.
 */
using System;
using valreza.Learning.Domain.Entities;

namespace Bookkeepers.Domain
{
    public class RechnungItem : EntityBase
    {
        public string KredDebName { get; set; }
        public string KredDebId { get; set; }
        public string RechnungsNr { get; set; }
        public string ReferenzNr { get; set; }
        public decimal? Betrag { get; set; }
        public string Währung { get; set; }
        public DateTime? Rechnungsdatum { get; set; }
        public bool IsEingang { get; set; }
        public bool IsAusgang { get; set; }
        public bool IsAnlage { get; set; }
        public bool IsVollständig { get; set; }
        public bool NachErf { get; set; }
        public int ClientId { get; set; }
        /// <summary>
        /// One string that joins the counterparty, amount, dates and numbers under labels, built in
        /// ExportToPortal.GetFullTextString.
        /// </summary>
        public string FullTextSearch { get; set; }
        public DateTime? Buchungsdatum { get; set; }
    }
}
