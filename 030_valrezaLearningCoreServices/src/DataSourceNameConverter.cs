/*
 * Maps an incoming data source name to the name to use, via a CSV mapping file. It uses the given
 * file, or asks IValueMappingService for one keyed by "DataSourceName", then falls back to
 * Global.mapping. When no file exists it returns the input unchanged.
 */
namespace valreza.Learning.Core.Services
{
    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Converter;
    using valreza.Learning.Domain.Entities.ValueMapping;
    using Ninject;
    using System.IO;

    public class DataSourceNameConverter : IDataSourceNameConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataSourceNameConverter));
        public string GetMappedDataSourceName(string dataSourceInput, string mappingFile = "DataSourceName.mapping")
        {
            const string fieldname = "DataSourceName";
            // The service is resolved from the Ninject kernel on every call, so it must be bound
            // before the first call.
            var valueMappingService = IoC_Kernel.Kernel.Instance.Get<IValueMappingService>();

            // Only a null, empty or whitespace argument triggers this lookup. The default
            // "DataSourceName.mapping" skips it, and a path returned here still goes through the
            // existence check below.
            if (string.IsNullOrWhiteSpace(mappingFile))
                mappingFile = valueMappingService.GetMappingFile(fieldname);

            if (!File.Exists(mappingFile))
            {
                var message = string.Format("Mappingdatei '{0}' nicht vorhanden!", mappingFile);
                _log.Info(message);

                // "Global.mapping" is a relative path, so it is resolved against the process
                // working directory.
                if (File.Exists("Global.mapping"))
                {
                    message = string.Format("Verwendet {0}!", "Global.mapping");                    
                    mappingFile = "Global.mapping";
                    _log.Info(message);
                }
                else
                {
                    return dataSourceInput;
                }
            }
            
            var mappingEntries = valueMappingService.GetAllFromCSVFile(mappingFile);

            var mappingValue = valueMappingService.GetMappedValue(mappingEntries, fieldname, dataSourceInput);

            _log.Info("Use Mapped File " + mappingValue + " for " + dataSourceInput + " (by " + mappingFile + ")");

            return mappingValue;
        }
    }
}
