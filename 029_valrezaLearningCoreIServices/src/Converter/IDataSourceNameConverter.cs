namespace valreza.Learning.Core.IServices.Converter
{
    /// <summary>
    /// Searches in pre-defined data sources (e.g an Excel-file that contains two kinds of tags) for the names to map a name to a corresponding tag.
    /// </summary>
    public interface IDataSourceNameConverter
    {
        /// <summary>
        /// mappingFile is optional. When it is null the implementation chooses the source.
        /// </summary>
        string GetMappedDataSourceName(string dataSourceInput, string mappingFile = null);
    }
}
