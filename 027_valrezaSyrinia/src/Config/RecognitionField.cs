/*
 * Maps a named recognition field: its name attribute, its inner text, and its Keyword children,
 * with each child's text content becoming one string.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "recognitionField")]
    public class RecognitionField
    {
        [XmlElement(ElementName = "Keyword")]
        public List<string> Keywords { get; set; }
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
        [XmlText]
        public string Text { get; set; }
    }
}
