using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;
using valreza.Converter.Programmability;
using valreza.Import.Programmability;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.Import
{
    /// <summary>
    /// Drives one import run: collect packages, convert them into a temp folder, gather index data,
    /// export, then run the post file action and remove the temp folders.
    /// </summary>
    public class FileImportExportProcessor
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileImportExportProcessor));

        /// <summary>
        /// Runs the Import and export of multiple <see cref="ImportConfiguration"/>
        /// </summary>
        /// <param name="configurations">a list of import configurations</param>
        public void RunImport(List<ImportConfiguration> configurations)
        {
            //check if all fields are correct
            if (configurations == null) throw new ArgumentNullException("configurations");

            //run import on each configuration
            foreach (var configuration in configurations)
            {
                // Configurations run in list order; an exception stops the remaining ones.
                RunImport(configuration);
            }
        }

        /// <summary>
        /// Runs the Import and the export of single <see cref="ImportConfiguration"/>
        /// </summary>
        /// <param name="configuration">the import configuration</param>
        public void RunImport(ImportConfiguration configuration)
        {
            //check if all fields are correct
            if (configuration == null) throw new ArgumentNullException("configuration");
            // An inactive configuration is skipped with only a log entry.
            if (!configuration.Active)
            {
                _log.InfoFormat("ImportConfiguration is not active", configuration);
                return;
            }
            else if (!string.IsNullOrWhiteSpace(configuration.ImportTypeName))
            {
                var executer = Kernel.Instance.Get<IAssemblyService>().GetInterfaceObject<IExecuteImportConfiguration>(configuration.ImportTypeName);
                executer.Execute(configuration);
            }
            else
            {
                //seach for files in folder
                var fileCollector = GetFilePackageCollector(configuration);
                // Cleanup runs only for packages in this result, so source files are processed
                // only when collection succeeds.
                var collectionResult = fileCollector.Collect(configuration);

                // Resolved once per configuration and reused for every package.
                var additionalExportProcessor = GetAdditionalExportProcessor(configuration);

                if (collectionResult.Packages.Count > 0)
                {
                    //load each package
                    foreach (var package in collectionResult.Packages)
                    {
                        //prepare temporary directory for files
                        var index = Guid.NewGuid().ToString();
                        // Each package gets its own folder named by a new Guid, so converted file
                        // names like "0converted.pdf" cannot collide between packages; a folder
                        // that the collector already gave the package (extracted archives) is kept.
                        var tempDirTmp = Path.GetTempPath();
                        var tempDirWithIndex = package.TempPathForFiles ?? Path.Combine(tempDirTmp, index);
                        if (!Directory.Exists(tempDirWithIndex))
                        {
                            Directory.CreateDirectory(tempDirWithIndex);
                        }
                        package.TempPathForFiles = tempDirWithIndex;

                        //convert Files and export to temp directory
                        FilePackageConversationProcessor fileConverter = new FilePackageConversationProcessor();
                        // Conversion must come before export because the exporter reads only
                        // package.ExportFiles, which Convert fills.
                        fileConverter.Convert(package, configuration);

                        //gets index file for this file(s).
                        FilePackageIndexInformationCollector indexCollector = new FilePackageIndexInformationCollector();
                        indexCollector.Collect(package, configuration);

                        //Run additional export if needed. 
                        if (additionalExportProcessor != null)
                            additionalExportProcessor.RunAdditionalExport(collectionResult, configuration.ExportConfiguration.DestinationDirectory);

                        //export
                        FilePackageExporter exporter = new FilePackageExporter();
                        // An exception during convert, index or export leaves the loop before
                        // cleanup, so source files and temp folders stay in place.
                        exporter.Export(package, configuration.ExportConfiguration);

                    }
                }
                else
                {
                    // With no packages the additional export still runs once, so it can act on the
                    // collection result alone.
                    if (additionalExportProcessor != null)
                        additionalExportProcessor.RunAdditionalExport(collectionResult, configuration.ExportConfiguration.DestinationDirectory);
                }

                //Cleanup
                foreach (var package in collectionResult.Packages)
                {
                    // Cleanup runs only after all packages have been exported.
                    FilePackageCleaner cleaner = new FilePackageCleaner();
                    cleaner.Cleanup(package, configuration);
                }
            }
        }

        private static IAdditionalExportProcessor GetAdditionalExportProcessor(ImportConfiguration configuration)
        {
            IAdditionalExportProcessor additionalExportProcessor = null;
            // Without a type name no additional export runs; the object is created through the
            // assembly service by that name.
            if (!string.IsNullOrWhiteSpace(configuration.ExportConfiguration.AdditionalExportTypeName))
            {
                var iAssemblyService = Kernel.Instance.Get<IAssemblyService>();
                additionalExportProcessor = iAssemblyService.GetInterfaceObject<IAdditionalExportProcessor>(configuration.ExportConfiguration.AdditionalExportTypeName);
            }

            return additionalExportProcessor;
        }

        //Determines the FilePackageCollector to use from the given configuration object.
        private static IFilePackageCollector GetFilePackageCollector(ImportConfiguration configuration)
        {
            IFilePackageCollector filePackageCollector = null;

            if (!string.IsNullOrEmpty(configuration.FilePackageCollectorTypeName))
            {
                //Get the PackageCollector by its type name through the assembly service.
                filePackageCollector = Kernel.Instance.Get<IAssemblyService>().GetInterfaceObject<IFilePackageCollector>(configuration.FilePackageCollectorTypeName);
            }
            else if (configuration.FilePackageCollector != null)
            {
                //Get the PackageCollector by a fully initialized Object.
                filePackageCollector = configuration.FilePackageCollector;
            }
            else
            {
                //No valid Configuration found -> Use default.
                filePackageCollector = new FilePackageFileCollector();
                // Only the default collector requires the folder to exist; a supplied collector is
                // used as is.
                if (!Directory.Exists(configuration.Folder))
                {
                    throw new DirectoryNotFoundException(configuration.Folder);
                }
            }

            return filePackageCollector;
        }
    }
}
