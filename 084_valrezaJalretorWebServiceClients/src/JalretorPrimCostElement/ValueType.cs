namespace valreza.Jalretor.WebServiceClients.JalretorPrimCostElement {

    // The type of an AddedField's value: which of its value members (StringValue, IntValue, DecimalValue, DateTimeValue) holds it.
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jalretor-software/webservices/")]
    public enum ValueType {
        String,
        Integer,
        Decimal,
        DateTime,
    }
}
