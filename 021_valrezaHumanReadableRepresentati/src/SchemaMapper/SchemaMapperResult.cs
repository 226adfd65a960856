// ReSharper disable once CheckNamespace
namespace valreza.ElectronicDataInterchange.SchemaMapper
{
    /// <summary>
    /// One value read from an e-invoice XML for a field internal name, with the XPath it came from
    /// and, for line item fields, the line position it belongs to.
    /// </summary>
    public class SchemaMapperResult
    {
        public SchemaMapperResult(string internalFieldName)
        {
            InternalFieldName = internalFieldName;
        }

        public string InternalFieldName { get; }

        public object Value { get; set; }

        public string XPath { get; set; }

        public bool IsLineItemField { get; set; }

        public string LinePositionNo { get; set; } = string.Empty;
    }
}
