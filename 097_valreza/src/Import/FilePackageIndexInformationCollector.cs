using valreza.Converter.Export;
using valreza.Import;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.Import
{
    /// <summary>
    /// Class which handles the data_structures between ImportProcess and the IndexInformationCollector.
    /// </summary>
    public class FilePackageIndexInformationCollector
    {
        /// <summary>
        /// Collects the IndexInformations for one package and configuration.
        /// </summary>
        /// <param name="package">Package to import</param>
        /// <param name="configuration">used configuration</param>
        public void Collect(FilePackage package, ImportConfiguration configuration)
        {
            //Fetch IndexInformations from Typename if specified
            if (!string.IsNullOrEmpty(configuration.IndexInformationCollectorTypeName))
            {
                var indexInfoCollector = Kernel.Instance.Get<IAssemblyService>().GetInterfaceObject<IIndexInformationCollector>(configuration.IndexInformationCollectorTypeName);

                indexInfoCollector.GetIndexInformations(package, configuration);
            }
            else
            {
                //whole indexdata from external programm
                if (configuration.IndexInformationCollector != null)
                {
                    configuration.IndexInformationCollector.GetIndexInformations(package, configuration);
                }

                //index from document
                foreach (var indexFileConfiguration in configuration.ImportFileConfigurations)
                {
                    // Inactive configurations contribute no index data.
                    if (!indexFileConfiguration.Active)
                        continue;

                    //Skip each datafileconfiguration here.
                    if (indexFileConfiguration is ImportFile.ImportFileConfiguration)
                        continue;

                    //Order Files and prepare for a filter in the Step thereafter.
                    var orderer = new FileOrder.MainFileOrder();
                    var orderedFiles = orderer.GetOrderdFiles(package.Files, indexFileConfiguration.FileOrders);
                    var fileFilter = new FileFilters.MainFileFilter();
                    var filteredFiles = fileFilter.GetFilteredFiles(orderedFiles, indexFileConfiguration.FileFilters);

                    //Import of Data from an Data-file (e.g XML, TXT)
                    var dataFileConfiguration = indexFileConfiguration as ImportData.ImportDatafileConfiguration;

                    //Import of Data from an Ocr-file or a data-source Xml, Filemaker or Ocr.
                    if (package.IndexInformations == null) package.IndexInformations = new Workflow.Core.DocumentContainer();
                    // Header data is read before line item data for the same filtered files.
                    dataFileConfiguration.ImportData.ImportData(filteredFiles, package.IndexInformations);
                    dataFileConfiguration.ImportData.ImportLineItemData(filteredFiles, package.IndexInformations);
                }
            }
        }
    }
}
