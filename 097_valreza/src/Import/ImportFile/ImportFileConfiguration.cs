using System;

namespace valreza.Import.ImportFile
{
    /// <summary>
    /// Configuration for importing files.
    /// </summary>
    [Serializable]
    public class ImportFileConfiguration : ImportFileConfigurationBase
    {
        /// <summary>
        /// Import definition for copying or converting the files
        /// </summary>
        public IImportFile ImportFile { get; set; }
    }
}
