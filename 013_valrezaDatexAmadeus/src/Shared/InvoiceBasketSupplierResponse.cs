/*
 * Supplier record that RetrieveSuppliers binds from snake-case JSON. Non-nullable numbers and
 * flags such as SupplierNumber and IsBlocked fall back to 0 or false when the key is absent, while
 * the nullable dates stay null.
 */
using System;

namespace valreza.DatexAmadeus.Shared
{
    public class InvoiceBasketSupplierResponse
    {
        /// <summary>
        /// Name1, Name2 and Name3 are kept as three separate strings, exactly as the API delivers
        /// them.
        /// </summary>
        public int BusinessPartnerNumber { get; set; }
        public string SearchCode { get; set; }
        public string Salutation { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Name3 { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public string FaxNumber { get; set; }
        public string PrivatePhoneNumber { get; set; }
        public string BusinessPhoneNumber { get; set; }
        public string BusinessMobilePhoneNumber { get; set; }
        public string PrivateMobilePhoneNumberMobile { get; set; }
        public string EmailAddress { get; set; }
        public string WebAddress { get; set; }
        public DateTime? FollowUpOn { get; set; }
        public string FollowUpBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public int SupplierNumber { get; set; }
        public bool IsBlocked { get; set; }
        public bool IsInactive { get; set; }
        public string IndustryOfSupplier { get; set; }
        public string FinancialAccountingNumber { get; set; }
        public string TaxNumber { get; set; }
        public string SupplierId { get; set; }
    }
}
