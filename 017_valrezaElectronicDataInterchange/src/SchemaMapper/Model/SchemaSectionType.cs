namespace valreza.ElectronicDataInterchange.SchemaMapper.Model
{
    /// <summary>
    /// Defines a <see cref="SchemaSection"/> type.
    /// </summary>
    public enum SchemaSectionType
    {
        /// <summary>
        /// Some unknown section type was given or the type field was empty or null.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// SectionType Position.
        /// </summary>
        Position = 0
    }
}
