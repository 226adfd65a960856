namespace valreza.ElectronicDataInterchange.SchemaMapper.Model
{
    /// <summary>
    /// A field of an EDI schema: where its values stand (XPaths) and which parser reads them.
    /// </summary>
    public class SchemaField
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public FieldMappingCategory Category { get; set; }
        public string[] XPaths { get; set; }
        public string ParserFullName { get; set; }
    }
}
