using System.Collections.Generic;

namespace valreza.Import.Programmability
{
    /// <summary>
    /// Holds FilePackages created by a PackageCollector and optional additional information.
    /// </summary>
    public class FilePackageCollection
    {
        /// <summary>
        /// The collected PackageCollection
        /// </summary>
        public List<FilePackage> Packages { set; get; }

        /// <summary>
        /// Generic field - to fill with whatever the PackageCollector wants.
        /// In most occassions a table name or anything else describing the source of the collected data
        /// </summary>
        public object AdditionalInformations { set; get; }

        /// <summary>
        /// Gets or sets whether the additional export is ready.
        /// </summary>
        public bool AdditionalExportReady { set; get; }

    }
}
