using System;

namespace valreza.Import.ImportData
{
    /// <summary>
    /// Configuration for a data import file.
    /// </summary>
    [Serializable]
    public class ImportDatafileConfiguration : ImportFileConfigurationBase
    {
        /// <summary>
        /// The type of the import file
        /// <see cref="DatafileType"/>
        /// </summary>
        public DatafileType DatafileType { get; set; }
        
        /// <summary>
        /// Gets or sets the data import to use.
        /// </summary>
        public IImportData ImportData { get; set; }
    }
}
