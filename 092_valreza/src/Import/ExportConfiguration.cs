using System;
using valreza.Converter.Export;
using valreza.Import.Export;

namespace valreza.Import
{
    /// <summary>
    /// Configuration data for exporting import files
    /// </summary>
    [Serializable]
    public class ExportConfiguration : ICloneable
    {
        /// <summary>
        /// <see cref="FolderNameConfiguration"/>
        /// </summary>
        public FolderNameConfiguration FolderConfiguration { get; set; }

        /// <summary>
        /// <see cref="FileNameConfiguration"/>
        /// </summary>
        public FileNameConfiguration FileNameConfiguration { get; set; }

        /// <summary>
        /// <see cref="IIndexFileCreator"/>
        /// </summary>
        public string IndexFileCreatorTypeName { get; set; }

        /// <summary>
        /// the destination directory of the exported files and indexfiles
        /// </summary>
        public string DestinationDirectory { get; set; }

        /// <summary>
        /// <see cref="IIndexFileCreator"/>
        /// </summary>
        public IIndexFileCreator CreateIndexFile { get; set; }

        /// <summary>
        /// creates new Object with data
        /// </summary>
        /// <returns>new cloned object</returns>
        public object Clone()
        {
            // The clone starts from a fresh object, so only the members copied by WriteDataTo
            // carry over.
            var c = new ExportConfiguration();
            WriteDataTo(c);

            return c;
        }

        /// <summary>
        /// Writes data to target
        /// </summary>
        /// <param name="target">write destination</param>
        public void WriteDataTo(ExportConfiguration target)
        {
            // Nested configurations are cloned rather than shared, so editing the target's folder
            // or file name settings leaves this instance unchanged; a null source leaves the
            // target's existing value in place.
            if (FolderConfiguration != null)
            {
                target.FolderConfiguration = (FolderNameConfiguration)FolderConfiguration.Clone();
            }
            target.IndexFileCreatorTypeName = IndexFileCreatorTypeName;
            if (FileNameConfiguration != null)
            {
                target.FileNameConfiguration = (FileNameConfiguration)FileNameConfiguration.Clone();
            }
            target.DestinationDirectory = DestinationDirectory;
            target.CreateIndexFile = CreateIndexFile;
            target.AdditionalExportTypeName = AdditionalExportTypeName;
        }

        /// <summary>
        /// compares object to another object
        /// </summary>
        /// <param name="other">object to compare</param>
        /// <returns>bool, true if is the same</returns>
        public bool CompareTo(ExportConfiguration other)
        {
            // Compares member by member rather than by reference; returns true only if every
            // checked member matches.
            if (other == null) return false;

            // The index file creator is compared by reference, so two equal but separate creator
            // instances count as different.
            if (other.CreateIndexFile != CreateIndexFile) return false;
            if (other.DestinationDirectory != DestinationDirectory) return false;
            if (other.IndexFileCreatorTypeName != IndexFileCreatorTypeName) return false;
            // A null configuration on only one side is a mismatch; null on both sides counts as
            // equal.
            if (other.FileNameConfiguration != null && FileNameConfiguration == null) return false;
            if (other.FileNameConfiguration == null && FileNameConfiguration != null) return false;

            if (other.FileNameConfiguration != null)
            {
                if (!FileNameConfiguration.CompareTo(other.FileNameConfiguration)) return false;
            }

            if (other.FolderConfiguration != null && FolderConfiguration == null) return false;
            if (other.FolderConfiguration == null && FolderConfiguration != null) return false;

            if (other.FolderConfiguration != null)
            {
                if (!FolderConfiguration.CompareTo(other.FolderConfiguration)) return false;
            }

            // String comparison is ordinal and case sensitive, so names that differ only in case
            // do not match.
            if (other.AdditionalExportTypeName != AdditionalExportTypeName)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the name of the type which converts the Files to each other on Import.
        /// </summary>
        public string AdditionalExportTypeName { get; set; }
    }
}
