using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace valreza.Learning.MainManagement
{
    /// <summary>
    /// The free-form field mappings (Properties.Resources.FieldMapping): which script names and
    /// keywords stand for a field, found by its internal name or by its name.
    /// </summary>
    public class FreeformMappingContainer
    {
        public FreeformMappingContainer()
        {
            FreeformFieldMappings = new List<FreeformFieldMapping>();
        }

        public List<FreeformFieldMapping> FreeformFieldMappings { get; set; }

        public void Initialize(string mappingXml)
        {
            var serializer = new XmlSerializer(typeof(FreeformMappingContainer));
            using (var reader = new StringReader(mappingXml))
            {
                FreeformFieldMappings = ((FreeformMappingContainer)serializer.Deserialize(reader)).FreeformFieldMappings;
            }
        }
    }

    public class FreeformFieldMapping
    {
        public string InternalName { get; set; }
        public string FieldName { get; set; }
        public List<string> Keywords { get; set; }
        public List<string> ScriptNames { get; set; }
    }
}
