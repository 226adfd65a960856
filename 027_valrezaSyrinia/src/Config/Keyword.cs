/*
 * Maps a Keyword XML element whose name attribute supplies the Name string.
 */
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "Keyword")]
    public class Keyword
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
    }
}
