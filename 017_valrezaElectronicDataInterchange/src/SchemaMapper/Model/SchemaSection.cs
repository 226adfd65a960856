namespace valreza.ElectronicDataInterchange.SchemaMapper.Model
{
    /// <summary>
    /// A section of an EDI schema, e.g. the XPaths under which the line items stand.
    /// </summary>
    public class SchemaSection
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public SchemaSectionType SectionType { get; set; }
        public string[] XPaths { get; set; }
    }
}
