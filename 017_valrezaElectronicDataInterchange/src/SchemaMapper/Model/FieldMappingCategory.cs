namespace valreza.ElectronicDataInterchange.SchemaMapper.Model
{
    /// <summary>
    /// Defines a <see cref="CaptureThisToEdiMapping"/> field category.
    /// </summary>
    public enum FieldMappingCategory
    {
        /// <summary>
        /// Some unknown category was given or the category field was empty or null.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Category Classification.
        /// </summary>
        Classification = 0,

        /// <summary>
        /// Category HeadData.
        /// </summary>
        HeadData = 1,

        /// <summary>
        /// Category LineItemData.
        /// </summary>
        LineItemData = 2
    }
}
