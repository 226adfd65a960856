/*
 * Maps the root SplitConfiguration element that ConfigReader deserializes, which has one Templates
 * child and one SplitWords child.
 */
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "SplitConfiguration")]
    public class SplitConfiguration
    {
        [XmlElement(ElementName = "Templates")]
        public Templates Templates { get; set; }
        [XmlElement(ElementName = "SplitWords")]
        public SplitWords SplitWords { get; set; }
    }
}
