/*
 * Maps a SplitField element, reading only its name attribute into Name.
 */
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "SplitField")]
    public class SplitField
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
    }
}
