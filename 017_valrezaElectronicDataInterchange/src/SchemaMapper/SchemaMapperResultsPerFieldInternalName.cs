using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace valreza.ElectronicDataInterchange.SchemaMapper
{
    /// <summary>
    /// Results of one XML file: head values per field internal name, line item values per internal
    /// position number and field internal name, and the values no mapping claimed per label.
    /// </summary>
    public class SchemaMapperResultsPerFieldInternalName : Dictionary<string, List<SchemaMapperResult>>
    {
        public Dictionary<int, Dictionary<string, List<SchemaMapperResult>>> LineItems { get; } = new Dictionary<int, Dictionary<string, List<SchemaMapperResult>>>();

        public Dictionary<string, List<UnmappedXmlValue>> UnmappedValues { get; } = new Dictionary<string, List<UnmappedXmlValue>>();

        public void AddSchemaMapperResult(string internalFieldName, SchemaMapperResult schemaMapperResult)
        {
            Add(this, internalFieldName, schemaMapperResult);
        }

        public void AddLineItem(int internalPositionNo, string internalFieldName, SchemaMapperResult schemaMapperResult)
        {
            if (!LineItems.TryGetValue(internalPositionNo, out var lineItem))
            {
                LineItems[internalPositionNo] = lineItem = new Dictionary<string, List<SchemaMapperResult>>();
            }

            Add(lineItem, internalFieldName, schemaMapperResult);
        }

        public void AddUnmappedValue(string label, UnmappedXmlValue unmappedXmlValue)
        {
            Add(UnmappedValues, label, unmappedXmlValue);
        }

        private static void Add<T>(IDictionary<string, List<T>> dictionary, string key, T value)
        {
            if (!dictionary.TryGetValue(key, out var list))
            {
                dictionary[key] = list = new List<T>();
            }

            list.Add(value);
        }
    }
}
