/*
 * Maps one named Template element, gathering its sender keywords, recognition fields, split field,
 * split words and page limit, plus any text placed directly inside the element.
 */
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "Template")]
    public class Template
    {
        [XmlElement(ElementName = "SenderClassification")]
        public SenderClassification SenderClassification { get; set; }
        [XmlElement(ElementName = "RecognitionFields")]
        public RecognitionFields RecognitionFields { get; set; }
        [XmlElement(ElementName = "FieldsToSplitFrom")]
        public FieldsToSplitFrom FieldsToSplitFrom { get; set; }
        [XmlElement(ElementName = "SplitWords")]
        public SplitWords SplitWords { get; set; }
        /// <summary>
        /// If the MaxPagesPerDocument element is absent, this keeps the int default of 0.
        /// </summary>
        [XmlElement(ElementName = "MaxPagesPerDocument")]
        public int MaxPagesPerDocument { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
        [XmlText]
        public string Text { get; set; }
    }
}
