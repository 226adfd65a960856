using System;
using System.Collections.Generic;
using valreza.Converter.Export;
using valreza.Import.Programmability;

namespace valreza.Import
{
    /// <summary>
    /// Configuration for each custom defined import process.
    /// </summary>
    [Serializable]
    public class ImportConfiguration
    {
        #region Fields

        /// <summary>
        /// A new configuration is active until set otherwise.
        /// </summary>
        private bool _active = true;

        #endregion


        /// <summary>
        /// <see cref="ProfileId"/>
        /// </summary>
        public int ProfileId { get; set; }

        /// <summary>
        /// <see cref="ClientId"/>
        /// </summary>
        public int ClientId { get; set; }

        /// <summary>
        /// <see cref="SupplierId"/>
        /// </summary>
        public int SupplierId { get; set; }

        /// <summary>
        /// <see cref="Active"/>
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        /// <summary>
        /// <see cref="Folder"/>
        /// </summary>
        public string Folder { get; set; }

        /// <summary>
        /// <see cref="EmailIsNewDocument"/>
        /// </summary>
        public bool EmailIsNewDocument { get; set; }

        /// <summary>
        /// <see cref="SearchInEmails"/>
        /// </summary>
        public bool SearchInEmails { get; set; }

        /// <summary>
        /// <see cref="ArchiveIsNewDocument"/>
        /// </summary>
        public bool ArchiveIsNewDocument { get; set; }

        /// <summary>
        /// <see cref="SearchInArchives"/>
        /// </summary>
        public bool SearchInArchives { get; set; }

        /// <summary>
        /// <see cref="SubFolderIsNewDocument"/>
        /// </summary>
        public bool SubFolderIsNewDocument { get; set; }

        /// <summary>
        /// <see cref="SearchInSubFolders"/>
        /// </summary>
        public bool SearchInSubFolders { get; set; }

        /// <summary>
        /// <see cref="FileIsNewDocument"/>
        /// </summary>
        public bool FileIsNewDocument { get; set; }

        /// <summary>
        /// <see cref="ImportFileConfiguration"/>
        /// </summary>
        public List<ImportFileConfigurationBase> ImportFileConfigurations { get; set; }

        /// <summary>
        /// <see cref="IPostFileAction"/>
        /// </summary>
        public IPostFileAction PostFileAction { get; set; }

        /// <summary>
        /// <see cref="ImportExport.ImportTypeName"/>
        /// </summary>
        public string ImportTypeName { get; set; }

        /// <summary>
        /// Defines the Filepackage-Collector to use.
        /// </summary>
        public string FilePackageCollectorTypeName { get; set; }

        /// <summary>
        /// <see cref="IFilePackageCollector"/>
        /// </summary>
        public IFilePackageCollector FilePackageCollector { get; set; }

        /// <summary>
        /// <see cref="IndexInformationCollectorTypeName"/>
        /// </summary>
        public string IndexInformationCollectorTypeName { get; set; }

        /// <summary>
        /// <see cref="IIndexInformationCollector"/>
        /// </summary>
        public IIndexInformationCollector IndexInformationCollector { get; set; }

        /// <summary>
        /// configuration for exporting data
        /// </summary>
        public ExportConfiguration ExportConfiguration { get; set; }
    }
}
