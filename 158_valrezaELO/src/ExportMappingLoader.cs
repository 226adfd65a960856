/*
 * Fills a mapping list from a semicolon-separated CSV file read in code page 1252. A missing file
 * throws before the list is touched. Otherwise the list is cleared first, so afterwards it holds
 * only the file's rows. Header names select the MappingList.Mapping properties each column fills,
 * and MissingFieldFound set to null lets rows with fewer columns load instead of throwing.
 */
using valreza.AF.Common.Logging;
using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace valreza.ELO
{
    public class ExportMappingLoader
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ExportMappingLoader));

        public void LoadMapping(string configCsv, List<MappingList.Mapping> mappingByConfigFile)
        {
            if (!File.Exists(configCsv)) throw new FileNotFoundException(configCsv);
            if (mappingByConfigFile == null) throw new ArgumentNullException(nameof(mappingByConfigFile));

            _log.Info("Load " + configCsv);
            mappingByConfigFile.Clear();

            using (StreamReader reader = new StreamReader(configCsv, Encoding.GetEncoding(1252)))
            {
                CsvConfiguration conf = new CsvConfiguration(System.Globalization.CultureInfo.InvariantCulture)
                {
                    NewLine = Environment.NewLine,
                    Delimiter = ";",
                    HasHeaderRecord = true,
                    Quote = '"',
                    Escape = '"',
                    MissingFieldFound = null,
                };
                using (CsvReader csvRead = new CsvReader(reader, conf, false))
                {
                    // CsvHelper needs one Read before ReadHeader; each later Read advances to the
                    // next data row.
                    csvRead.Read();
                    csvRead.ReadHeader();
                    while (csvRead.Read())
                    {
                        MappingList.Mapping mapping = csvRead.GetRecord<MappingList.Mapping>();
                        mappingByConfigFile.Add(mapping);
                    }
                }
            }
            _log.Info($"Found {mappingByConfigFile.Count} Mappings in {configCsv}");
        }
    }
}
