using System;

namespace valreza.CaptureThis.Common.Addresses
{
    /// <summary>
    /// The sender (supplier) of a document as read from a supplier table: address, contact and
    /// bank data, and the supplier's own number.
    /// </summary>
    [Serializable]
    public class Sender
    {
        public string SupplierRefId { get; set; }
        public string Name { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
        public string VatId { get; set; }
        public string TaxNo { get; set; }
        public string BankCode { get; set; }
        public string AccountNo { get; set; }
    }
}
