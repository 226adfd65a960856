/*
 * Names which Address fields a request loads or saves, one string per field, on top of the Key and
 * AddedFieldTab selectors inherited from ServiceDataUsedFields. XmlSerializer writes it under the
 * service namespace.
 */
namespace valreza.Jalretor.WebServiceClients.JalretorAddress {

    // The fields of a Address that a call loads or saves: "Y" selects a field.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class AddressUsedFields : ServiceDataUsedFields {

        /// <summary>
        /// XmlSerializer leaves out any property that is null, so only fields given a value reach
        /// the service.
        /// </summary>
        public string Street { get; set; }

        public string Town { get; set; }

        public string AddressNumber { get; set; }

        public string Country { get; set; }

        public string EMail { get; set; }

        public string Fax { get; set; }

        public string FirstName { get; set; }

        public string Homepage { get; set; }

        public string Name1 { get; set; }

        public string POBox { get; set; }

        public string POBoxPostcode { get; set; }

        public string POBoxTown { get; set; }

        public string Postcode { get; set; }

        public string Telephone { get; set; }

        public string VendorAccAddress { get; set; }

        public string VendorAccount { get; set; }

        public string CustomerAccount { get; set; }

        public string Addresstype { get; set; }
    }
}
