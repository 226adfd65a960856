/*
 * Copies each converted file of a package into the destination directory under a folder path and
 * file name built from configured name elements. A numeric suffix is added when the name is taken,
 * and an index file with the same base name can be written beside it.
 */
using System;
using System.IO;
using System.Linq;
using valreza.Converter.Export;
using valreza.Import.Export;
using valreza.Workflow.Core;

namespace valreza.Import
{
    /// <summary>
    /// Class, which exports a whole <see cref="FilePackage"/> with the help of an <see cref="ExportConfiguration"/>.
    /// </summary>
    public class FilePackageExporter
    {
        /// <summary>
        /// Exports a givven package with an given <see cref="ExportConfiguration"/>.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="configuration"></param>
        public void Export(FilePackage package, ExportConfiguration configuration)
        {
            if (package == null) throw new ArgumentNullException("package");
            if (configuration == null) throw new ArgumentNullException("configuration");


            foreach (var file in package.ExportFiles)
            {
                //create files with names
                var filename = BuildFileName(configuration.FileNameConfiguration, package, file);
                //create folders
                var folderName = BuildFolderName(configuration.FolderConfiguration, package, file);
                // A leading backslash would make Path.Combine treat the folder as rooted and drop
                // DestinationDirectory; BuildFolderName produces one when the first name element
                // has a Level other than 1.
                if (folderName.StartsWith("\\")) 
                { 
                  folderName = folderName.TrimStart(new char[] { '\\' });
                }
                //create directory for files
                var destinationDirWithSubs = Path.Combine(configuration.DestinationDirectory, folderName);
                // The extension comes from the converted temp file and is lower-cased, so
                // "0converted.PDF" gives ".pdf".
                var fileExtension = Path.GetExtension(file.FileName).ToLower();
                var filePath = Path.Combine(destinationDirWithSubs, filename + fileExtension);
                if (!Directory.Exists(destinationDirWithSubs))
                {
                    Directory.CreateDirectory(destinationDirWithSubs);
                }
                //copy temp file in destination
                var baseFilename = filename;
                // Tries suffixes until a free name is found: if "Inv42.pdf" and "Inv42_1.pdf"
                // exist, the file is written as "Inv42_2.pdf".
                for (var counter = 1; File.Exists(filePath); counter++)
                {
                    filename = baseFilename + "_" + counter;
                    filePath = Path.Combine(destinationDirWithSubs, filename + fileExtension);
                }
                if (!File.Exists(filePath))
                {
                    File.Copy(file.FileName, filePath);
                }

                //Create the Index-Document if an IIndexFileCreator was defined.
                if (configuration.CreateIndexFile != null)
                {
                    var indexCreator = configuration.CreateIndexFile;
                    var indexFileExtension = configuration.FileNameConfiguration.IndexFileExtension;
                    // Uses the final, possibly suffixed name, so "Inv42_2.pdf" gets "Inv42_2.xml"
                    // when IndexFileExtension is "xml"; the extension is configured without its
                    // dot.
                    var indexFilePath = Path.Combine(destinationDirWithSubs, filename + "." + indexFileExtension);

                    // The creator receives the whole package rather than the single exported file.
                    indexCreator.CreateIndexFile(package, indexFilePath);
                }
            }
        }

        /// <summary>
        /// Elements whose Level is 1 are joined with the separator, and every element of another
        /// Level starts a new path segment with a backslash and no separator. For example, levels
        /// 1, 1 and 2 with values "A", "B" and "C" and separator "-" give "A-B\C". An empty result
        /// puts files straight into DestinationDirectory.
        /// </summary>
        private string BuildFolderName(FolderNameConfiguration folderNameConfiguration, FilePackage package, PackageFile file)
        {
            if (folderNameConfiguration == null) return "";
            if (folderNameConfiguration.FolderNameElements == null ||
                folderNameConfiguration.FolderNameElements.Count == 0) return "";

            string name = "";
            int level = 1;

            foreach (var nameElement in folderNameConfiguration.FolderNameElements)
            {
                if(nameElement.Level != level)
                {
                    name += "\\";
                }
                else if(!string.IsNullOrEmpty(name) && folderNameConfiguration.FoldernameSeperator != null)
                {
                    name += folderNameConfiguration.FoldernameSeperator.GetElement(package, file, null);
                }
                name += nameElement.GetElement(package, file, null);
            }

            return name;
        }

        /// <summary>
        /// Without name elements each file gets a new Guid, which keeps names unique. Otherwise the
        /// elements are joined with the separator, each given the file's first page or null when it
        /// has none; "Inv" and "42" with "_" give "Inv_42".
        /// </summary>
        private string BuildFileName(FileNameConfiguration fileNameConfiguration, FilePackage package, PackageFile file)
        {
            string name = Guid.NewGuid().ToString();
            if (fileNameConfiguration == null) return name;
            if (fileNameConfiguration.FilenameElements == null ||
                fileNameConfiguration.FilenameElements.Count == 0) return name;

            name = "";

            PackageFilePage page = null;
            if (file.Pages != null)
            {
                page = file.Pages.ElementAtOrDefault(0);
            }

            foreach (var nameElement in fileNameConfiguration.FilenameElements)
            {
                // The separator is skipped while the name is still empty, so an element yielding
                // "" at the start adds no leading separator.
                if (!string.IsNullOrEmpty(name) && fileNameConfiguration.FilenameSeperator != null)
                {
                    name += fileNameConfiguration.FilenameSeperator.GetElement(package, file, page);
                }
                name += nameElement.GetElement(package, file, page);
            }

            return name;
        }
    }
}
