/*
 * Wraps repeated Template elements. XmlElement on the list reads them as siblings without a
 * separate wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace valreza.Syrinia.Config
{
    [XmlRoot(ElementName = "Templates")]
    public class Templates
    {
        [XmlElement(ElementName = "Template")]
        public List<Template> ListOfTemplates { get; set; }
    }
}
