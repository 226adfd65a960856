/*
 * Collects RecognitionField elements. XmlElement on the list reads them as repeated siblings with
 * no wrapping element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "RecognitionFields")]
    public class RecognitionFields
    {
        [XmlElement(ElementName = "RecognitionField")]
        public List<RecognitionField> RecognitionField { get; set; }
    }
}
