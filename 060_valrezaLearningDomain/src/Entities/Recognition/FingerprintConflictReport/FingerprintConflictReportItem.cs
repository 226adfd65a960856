using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.Learning.Domain.Entities.Recognition.FingerprintConflictReport
{
    /// <summary>
    /// One sender fingerprint that contains a keyword, as the fingerprint conflict report of the
    /// developer tools lists it: the fingerprint, its sender and the client numbers it counts for.
    /// </summary>
    public class FingerprintConflictReportItem
    {
        public int FingerprintId { get; set; }

        public int SupplierFingerprintId { get; set; }

        public DateTime SupplierFingerprintLastChangeOn { get; set; }

        public int SupplierId { get; set; }

        public Supplier Supplier { get; set; }

        public string SenderName { get; set; }

        public string SenderNo { get; set; }

        /// <summary>
        /// The client number, or those of a sender group's members joined with "|".
        /// </summary>
        public string ClientNo { get; set; }

        public List<string> ClientNumbers { get; set; } = new List<string>();

        /// <summary>
        /// All keywords of the fingerprint, joined with ", ".
        /// </summary>
        public string Keywords { get; set; }
    }
}
