/*
 * Declares TaxCode, a ServiceData record that inherits Key and AddedFieldTab and adds its own
 * text, percentage and change date.
 */
namespace valreza.Jalretor.WebServiceClients.JalretorTaxCode {

    // A tax code: its key, text and percentage.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public partial class TaxCode : ServiceData {

        public string Text { get; set; }

        public decimal Percentage { get; set; }

        /// <summary>
        /// Percentage and ChangeDate are written only when their Specified flags are set, which
        /// callers must do by hand.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PercentageSpecified { get; set; }

        public System.DateTime ChangeDate { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangeDateSpecified { get; set; }
    }
}
