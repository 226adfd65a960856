/*
 * Holds two keyword lists read from repeated SplitBeforeKeyword and SplitAfterKeyword elements,
 * with each element's text giving one string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "SplitWords")]
    public class SplitWords
    {
        [XmlElement(ElementName = "SplitBeforeKeyword")]
        public List<string> SplitBeforeKeyword { get; set; }
        [XmlElement(ElementName = "SplitAfterKeyword")]
        public List<string> SplitAfterKeyword { get; set; }
    }
}
