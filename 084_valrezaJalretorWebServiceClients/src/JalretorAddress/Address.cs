/*
 * Holds the vendor and customer account links of an address-book entry. It extends ServiceData and
 * is serialized as XML in the web service's namespace.
 */
namespace valreza.Jalretor.WebServiceClients.JalretorAddress {

    // An address of the address book; the members are those that the searches set.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class Address : ServiceData {

        public bool VendorAccAddress { get; set; }

        /// <summary>
        /// By the XmlSerializer's Specified pattern, VendorAccAddress is only written when this
        /// flag is true, and XmlIgnore keeps the flag itself out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VendorAccAddressSpecified { get; set; }

        public string VendorAccount { get; set; }

        public bool CustomerAccAddress { get; set; }

        /// <summary>
        /// This flag gates CustomerAccAddress in the same way.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomerAccAddressSpecified { get; set; }

        public string CustomerAccount { get; set; }
    }
}
