/*
 * Maps a FieldsToSplitFrom XML element that holds one SplitField child, which XmlSerializer reads.
 */
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "FieldsToSplitFrom")]
    public class FieldsToSplitFrom
    {
        [XmlElement(ElementName = "SplitField")]
        public SplitField SplitField { get; set; }
    }
}
