/*
 * Writes one text export per document container. The output holds the field name/value pairs from
 * the first data row of the first table built from the export configuration, followed by the image
 * file path. YAMBSCSVExport always reads a fixed configuration file. CustomYAMBSCSVExport
 * overrides only GetConfigFiles and takes the file list from a profile custom setting. Everything
 * else runs through the inherited ExportToFile: it first handles the old file, then GetCSV builds
 * the text, and the text is written using the profile's encoding.
 */
namespace valreza.cyvator {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using System.Data;

    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.ImportExport.DocumentContainerExport;
    using valreza.ImportExport.DocumentContainerExport.StandardExport;
    using valreza.Learning.Core.IServices.Programmability;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Workflow.Core;


    /// <summary>
    ///     Erstellt die CYVATOR CSV Exportdatei
    /// </summary>
    [CaptureThis.Common.Assemblies.ProgrammabilityAttribute("CYVATOR", "CYVATOR - Konfigurierter CSV Export für CYVATOR  -> CUSTOMSETTING.CUSTOM_CYVATOR_CSV_EXPORT_CONFIG_FILES", 999999)]
    public class CustomYAMBSCSVExport : YAMBSCSVExport, IPreExportFileProcessing
    {
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            string[] files = profile.GetCustomSettingValues(ProfileCustomSettingConstants.CUSTOM_CYVATOR_CSV_EXPORT_CONFIG_FILE);
            // Having no configured files cancels the export instead of falling back to the
            // standard CYVATOR.csv configuration.
            if (files.Length == 0)
                throw new OperationCanceledException("Keine Konfigurationsdateien angegeben!");

            return files;
        }
    }

    /// <summary>
    ///     Erstellt die CYVATOR CSV Exportdatei
    /// </summary>
    [CaptureThis.Common.Assemblies.ProgrammabilityAttribute("CYVATOR", "CYVATOR - Standard CSV Export für CYVATOR", 999999)]
    public class YAMBSCSVExport : StandardCSVExportBase, IPreExportFileProcessing
    {
          private static readonly ILog _log = LogManager.GetLogger(typeof(YAMBSCSVExport));
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            var retList = new List<string>();
            retList.Add(@"ExportConfigurationFiles\CYVATOR.csv");
            return retList;
        }

        protected override void ExportToFile(Profile profile, string csvFilename, DocumentContainer dc, bool appendFile = false)
        {
            // Only the extension is swapped, so "out\doc.csv" becomes "out\doc.txt"; the directory
            // and base name are kept.
            csvFilename = Path.ChangeExtension(csvFilename, "txt");
            _log.InfoFormat("Write to: '{0}'", csvFilename);
            // The base class deals with any existing file before the new content is written.
            CheckAndHandleOldFile(csvFilename, appendFile);

            string csv = GetCSV(profile, dc);
            // If the profile sets no encoding, the text is written as UTF-8.
            Encoding encoding = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STANDARD_CSV_EXPORT_FileEncoding, Encoding.UTF8);
            File.WriteAllText(csvFilename, csv, encoding);
        }

        private string GetCSV(Profile profile, DocumentContainer dc)
        {
            var sb = new StringBuilder();
            List<ImportExportSettingsDataTablePair> result = GetDataTablesByConfig(profile, dc);

            // This produces "Name1","Value1","Name2","Value2", with a trailing comma, so the image
            // path appended next becomes the last field.
            ConvertTableToSingleRowCSV(result, sb);

            // Bildabgabepfad hinzufügen
            string imageFile = GetImageFileName(profile, dc);
            // The path is appended without quotes and without a line terminator.
            sb.Append(imageFile);

            string retVal = sb.ToString();
            return retVal;
        }

        /// <summary>
        /// The two breaks limit output to the first row of the first table. With an empty list, or
        /// a first table that has no rows, nothing is appended, and the export consists of the
        /// image path alone.
        /// </summary>
        private static void ConvertTableToSingleRowCSV(List<ImportExportSettingsDataTablePair> dataTablesByConfig,
                                                       StringBuilder sb)
        {
            // Es wird immer nur die erste Datatabelle genommen
            foreach (ImportExportSettingsDataTablePair importExportSettingsDataTablePair in dataTablesByConfig)
            {
                DataTable dataTable = importExportSettingsDataTablePair.DataTable;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        string name = column.ColumnName;
                        // Attribut-Name wird auch in Anführungszeichen gesetzt!!!
                        sb.AppendFormat("\"{0}\"", name);
                        sb.Append(",");

                        string s = FormatValue(dataRow[column]);
                        sb.AppendFormat("\"{0}\"", s);
                        sb.Append(",");
                    }
                    break;
                }
                break;
            }
        }

        /// <summary>
        /// Reads the "FileName" result and applies an optional "source=destination" replacement
        /// setting. For example, "C:\scan=\\srv\share" turns "C:\scan\a.tif" into
        /// "\\srv\share\a.tif". Text after a second '=' is ignored, and a setting without '='
        /// changes nothing.
        /// </summary>
        private static string GetImageFileName(Profile profile, DocumentContainer dc)
        {
            DocumentField documentFieldByInternalName = dc.GetResultByInternalName("FileName");
            string text = documentFieldByInternalName.Text;
            string expressionReplacement = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.STANDARD_CSV_EXPORT_IMAGE_PATH_REPLACEMENT);
            if (!string.IsNullOrWhiteSpace(expressionReplacement))
            {
                string[] split = expressionReplacement.Split(new[] { '=' });
                if (split.Length > 1)
                {
                    string source = split[0];
                    string destination = split[1];
                    text = text.Replace(source, destination);
                }
            }

            bool useUnixPathLayout = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.STANDARD_CSV_EXPORT_USE_UNIX_PATH_LAYOUT);
            if (useUnixPathLayout)
            {
                // Runs after the replacement, so replaced text is converted too:
                // "\\srv\share\a.tif" becomes "//srv/share/a.tif".
                text = text.Replace("\\", "/");
            }
            return text;
        }

        /// <summary>
        /// Null becomes an empty string. Quotes, apostrophes, line breaks and tabs are removed
        /// rather than escaped, so a value cannot end its quoted field or split the row: O'Neil "X"
        /// becomes ONeil X.
        /// </summary>
        private static string FormatValue(object value)
        {
            string s = value?.ToString() ?? "";
            s = s.Replace("\"", "").Replace("'", "").Replace("\n", "").Replace("\r", "").Replace("\t", "");
            return s;
        }
    }
}
