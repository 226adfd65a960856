/*
 * Holds a sender classification's Keyword elements, each read as a Keyword object from its name
 * attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "SenderClassification")]
    public class SenderClassification
    {
        [XmlElement(ElementName = "Keyword")]
        public List<Keyword> Keyword { get; set; }
    }
}
