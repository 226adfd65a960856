using System;
using valreza.AF.Common.Logging;
using valreza.Converter.Export;
using valreza.Imaging.Common;

namespace valreza.Import
{
    /// <summary>
    /// Class which handels the convertion from one input <see cref="PackageFile"/> 
    /// to another output <see cref="PackageFile"/>.
    /// </summary>
    public class FilePackageConversationProcessor
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FilePackageConversationProcessor));

        /// <summary>
        /// Converts the input <see cref="PackageFile"/> to the output <see cref="PackageFile"/>.
        /// </summary>
        /// <param name="package">Package, which should be converted</param>
        /// <param name="configuration">Configuration for conversation</param>
        public void Convert(FilePackage package, ImportConfiguration configuration)
        {
            // Runs every active file import configuration in order; their outputs are appended to
            // ExportFiles.
            if (package == null) throw new ArgumentNullException("package");
            if (configuration == null) throw new ArgumentNullException("configuration");

            //Order and Filter
            var orderer = new FileOrder.MainFileOrder();
            var fileFilter = new FileFilters.MainFileFilter();
            //Convert only documents configured with ImportFileConfiguration - Skip this for more specific configurations
            foreach (var conversationConfiguration in configuration.ImportFileConfigurations)
            {
                if (!conversationConfiguration.Active)
                    continue;

                //Skip this for more specific configurations
                if (conversationConfiguration is ImportData.ImportDatafileConfiguration)
                    continue;

                //Set the defaults if neccessary
                if (conversationConfiguration.FileOrders == null) conversationConfiguration.FileOrders = new System.Collections.Generic.List<IFileOrder>();
                if (conversationConfiguration.FileFilters == null) conversationConfiguration.FileFilters = new System.Collections.Generic.List<IFileFilter>();

                //Orders and Filter the Files in the package
                var orderedFiles = orderer.GetOrderdFiles(package.Files, conversationConfiguration.FileOrders);
                var filteredFiles = fileFilter.GetFilteredFiles(orderedFiles, conversationConfiguration.FileFilters);

                //Imports the Files with a file import.
                var importFileConfiguration = conversationConfiguration as ImportFile.ImportFileConfiguration;
                // Any other configuration type is logged and skipped rather than failing the
                // package.
                if (importFileConfiguration == null)
                {
                    _log.Error("ImportFileConfiguration is not valid!");
                    continue;
                }

                // The importer marks source files as converted, so a later configuration skips
                // files an earlier one already handled.
                var resultFile = importFileConfiguration.ImportFile.ImportFiles(filteredFiles, package.TempPathForFiles);

                //Add converted files to the list for this package.
                if (package.ExportFiles == null) package.ExportFiles = new System.Collections.Generic.List<PackageFile>();
                package.ExportFiles.AddRange(resultFile);
            }
        }
    }
}
