/*
 * Builds a semicolon-separated field catalogue and writes it to a CSV file. Each row holds a
 * recognition field's display name, category, names, type, id, value-list flag, .NET type, usage
 * and translations, then one column per standard export version with the destination name the
 * field is mapped to. WriteFile picks the field list, loads the export configuration files once,
 * writes the header, and passes the same dictionary to both row writers. Both writers walk its
 * keys in ascending order, so every row's export cells line up with the header. When all fields
 * are exported, internal names known in code but missing from the list are added as placeholder
 * rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;


namespace valreza.Learning.Core.Services
{
    public class FieldListExport
    {
        /// <summary>
        /// writeOnlyUsedFields switches the source from every field to the default profile's
        /// relevant fields and also suppresses the code-only rows.
        /// </summary>
        public void WriteFile(string fileName, bool writeOnlyUsedFields = false)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // Whitespace-only names are rejected as well.
                throw new ArgumentNullException("fileName");
            }

            List<Field> fields;

            if (writeOnlyUsedFields)
            {
                var profileService = Kernel.Instance.Get<IProfileService>();
                Profile profile = profileService.GetDefaultProfile();
                // The profile's list keeps the service's order; only the all-fields branch sorts.
                fields = profileService.GetRelevantFieldsAndColumnsForProfile(profile);
            }
            else
            {
                var fieldService  =Kernel.Instance.Get<IFieldService>();
                fields = fieldService.GetFields().OrderBy(x => x.DisplayName).ToList();
            }
            
            var fieldCategoryNameSetter = new FieldCategoryNameSetter();

            string separator =";";

            var sb = new StringBuilder();
            // Keys are export version numbers; each value gathers every configuration file of that
            // version.
            var exportConfigByVersion = GetExportConfigsByVersion();

            // Keys are sorted so header order matches the loops in both row writers; versions 2
            // and 1 give "Export_V1;Export_V2".
            string exportFieldNameHeaders = string.Join(separator, exportConfigByVersion.Keys.OrderBy(x => x).Select(x => "Export_V" + x));
            // Header and rows both end with a trailing separator, so each line has the same ten
            // fixed columns plus one per version.
            string head = "Anzeigename" + separator + "Kategorie" + separator + "InternerName" + separator + "Name" + separator + "Feldtyp" + separator + "Id" + separator + "Werteliste" + separator + "DotNetValueType" + separator + "Verwendung" + separator +  "Translation+LCID" + separator + exportFieldNameHeaders + separator;
            sb.AppendLine(head);

            AppendByFieldsInDatabase(fields, sb, separator, fieldCategoryNameSetter, exportConfigByVersion);

            // Code-only names are appended only in all-fields mode, keeping used-only output
            // limited to the profile.
            if (false == writeOnlyUsedFields)
            {
                AppendByInternalNameOfFieldsInCode(fields, sb, separator, fieldCategoryNameSetter, exportConfigByVersion);
            }

            string csvText = sb.ToString();

            // An existing file is replaced, and Encoding.UTF8 writes a byte order mark first.
            File.WriteAllText(fileName, csvText, Encoding.UTF8);
        }

        /// <summary>
        /// Writes one row per field in header column order, skipping fields whose internal name is
        /// blank or equals "Custom".
        /// </summary>
        private static void AppendByFieldsInDatabase(List<Field> fields, StringBuilder sb, string separator, FieldCategoryNameSetter fieldCategoryNameSetter, Dictionary<int, List<CSVImportExportSettings>> exportConfigByVersion)
        {
            foreach (Field field in fields)
            {
                if (string.IsNullOrWhiteSpace(field.InternalName) || field.InternalName == "Custom")
                {
                    continue;
                }
                
                sb.Append(field.DisplayName);
                sb.Append(separator);

                string category = GetCategory(field, fieldCategoryNameSetter);
                sb.Append(category );
                sb.Append(separator);

                sb.Append(field.InternalName);
                sb.Append(separator);

                sb.Append(field.Name);
                sb.Append(separator);

                // An empty FieldTypes collection yields null, which StringBuilder appends as
                // nothing, leaving an empty cell.
                sb.Append(field.FieldTypes.FirstOrDefault()?.DisplayName);
                sb.Append(separator);

                sb.Append(field.Id);
                sb.Append(separator);

                sb.Append(field.IsValueList);
                sb.Append(separator);

                sb.Append(field.DotNetValueType);
                sb.Append(separator);

                 
                // Verwendung

                string usage = field.InternalName.GetUsage();
                sb.Append(usage);
                sb.Append(separator);


                // Inner quotes are doubled and semicolons become "|" so the cell stays one column;
                // de;"A" is written as "de|""A""".
                sb.Append("\"" + field.DisplayNameTranslationCSV.Replace("\"", "\"\"").Replace(separator,"|") + "\"");
                sb.Append(separator);


                // Export

                foreach (int version in exportConfigByVersion.Keys.OrderBy(x => x))
                {
                    // A mapping matches when its SourceFieldname, split on commas and semicolons,
                    // contains the field's internal name or Name. For example,
                    // "InvoiceNo;InvoiceNumber" matches a field named InvoiceNumber. All files of
                    // the version are searched as one sequence.
                    var foundField = exportConfigByVersion[version]?.SelectMany(x =>
                        x.FieldSettings.Fields.Where(y =>
                        {
                            var splitted = y.SourceFieldname.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                            return splitted.Any(z => z == field.InternalName) || splitted.Any(z => z == field.Name);
                        }));

                    // The first match in load order wins; with no match the cell stays empty but
                    // its separator is still written.
                    string fieldName = foundField?.FirstOrDefault()?.DestinationFieldname;
                    sb.Append(fieldName);
                    sb.Append(separator);
                }

                sb.AppendLine();
            }
        
        }

        /// <summary>
        /// Adds rows for InternalNameFieldMapper names that no listed field carries, writing "N/A"
        /// where a database field would supply a value so the column count stays the same.
        /// </summary>
        private static void AppendByInternalNameOfFieldsInCode(List<Field> fields, StringBuilder sb, string separator, FieldCategoryNameSetter fieldCategoryNameSetter, Dictionary<int, List<CSVImportExportSettings>> exportConfigByVersion)
        {
            var internalNames = InternalNameFieldMapper.GetAllInternalNames();
            foreach (var internalNameOfField in internalNames)
            {
                bool foundInFields = fields.Any(x => x.InternalName == internalNameOfField);
                if (foundInFields)
                {
                    continue;
                }


                sb.Append("N/A");
                sb.Append(separator);

                // The string overload retries the category lookup with the internal name, since
                // there is no separate Name here.
                string category = GetCategory(internalNameOfField, fieldCategoryNameSetter);
                sb.Append(category);
                sb.Append(separator);

                sb.Append(internalNameOfField);
                sb.Append(separator);

                sb.Append("N/A");
                sb.Append(separator);

                sb.Append("N/A");
                sb.Append(separator);

                sb.Append("N/A");
                sb.Append(separator);

                sb.Append("N/A");
                sb.Append(separator);

                sb.Append("N/A");
                sb.Append(separator);


                // Verwendung

                string usage = internalNameOfField.GetUsage();
                sb.Append(usage);
                sb.Append(separator);

                sb.Append("N/A");
                sb.Append(separator);

                // Export
                foreach (int version in exportConfigByVersion.Keys.OrderBy(x => x))
                {
                    // Without a Field object, only the internal name can match a source name.
                    var fieldName = exportConfigByVersion[version]?.SelectMany(x => x.FieldSettings.Fields.Where(y =>
                    {
                        var splitted = y.SourceFieldname.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                        return splitted.Any(z => z == internalNameOfField);
                    })).FirstOrDefault()?.DestinationFieldname;

                    sb.Append(fieldName);
                    sb.Append(separator);
                }

                sb.AppendLine();
            }
        }




        /// <summary>
        /// Reads files named StandardExport_*.csv from ExportConfigurationFiles relative to the
        /// working directory, falling back to ExportConfigurationFiles\..\Server. A missing folder
        /// only logs a warning and returns an empty dictionary, so the CSV gets no export columns.
        /// </summary>
        private static Dictionary<int, List<CSVImportExportSettings>> GetExportConfigsByVersion()
        {
            var dic = new Dictionary<int, List<CSVImportExportSettings>>();

            string exportConfigDirectory = "ExportConfigurationFiles";
            if (false == Directory.Exists(exportConfigDirectory))
            {
                exportConfigDirectory = Path.Combine(exportConfigDirectory, "..","Server");
            }

            if (Directory.Exists(exportConfigDirectory))
            {
                string[] exportConfigurationFiles = Directory.GetFiles(exportConfigDirectory, "StandardExport_*.csv");
                var creator = new CsvImportExportSettingsCreator();

                foreach (var configFile in exportConfigurationFiles)
                {
                    try
                    {
                        // Files whose name yields version 0 or less are skipped without logging.
                        int version = GetVersion(configFile, exportConfigDirectory);
                        if (version > 0)
                        {
                            if (false == dic.ContainsKey(version))
                            {
                                // The Buchungsdaten, Positionsdaten and Lieferscheindaten variants
                                // stripped in GetVersion share one version, so each version holds
                                // a list.
                                dic[version] = new List<CSVImportExportSettings>(3);
                            }

                            CSVImportExportSettings settings = creator.CreateFromConfigurationFile(configFile);
                            dic[version].Add(settings);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A file that fails is logged and skipped; the remaining files are still
                        // read.
                        _log.Error(ex);
                    }
                }
            }
            else
            {
                _log.Warn("Can not find " + exportConfigDirectory);
            }


            return dic;
        }


        private static int GetVersion(string configFile, string exportConfigDirectory)
        {
            // ExportConfigurationFiles\StandardExport_V3Positionsdaten.csv reduces step by step to
            // "V3", then "3". StandardExport_Buchungsdaten.csv reduces to an empty string, which
            // counts as version 1.
            string version = configFile.Replace(".csv", "").Replace(exportConfigDirectory, "").Replace(@"\", "").Replace("StandardExport_", "").Replace("Buchungsdaten", "").Replace("Positionsdaten", "").Replace("Lieferscheindaten", "").TrimStart('V');
            int versionResult;
            if (string.IsNullOrWhiteSpace(version))
            {
                versionResult = 1;
            }
            else
            {
                // A remainder such as "2a" fails to parse and leaves 0, which the caller skips.
                int.TryParse(version, out versionResult);
            }

            return versionResult;
        }



        /// <summary>
        /// Looks up the category by internal name first. A blank result or the Sonstiges catch-all
        /// triggers a second lookup by field name, which here receives the internal name again.
        /// </summary>
        private static string GetCategory(string internalNameOfField, FieldCategoryNameSetter fieldCategoryNameSetter)
        {
            string category = string.Empty;
            if (false == string.IsNullOrWhiteSpace(internalNameOfField))
            {
                category = fieldCategoryNameSetter.GetCategoryByInternalName(internalNameOfField); 
            }

            if (string.IsNullOrWhiteSpace(category) || category == fieldCategoryNameSetter.Sonstiges)
            {
                category = fieldCategoryNameSetter.GetCategoryByFieldName(internalNameOfField);
            }

            return category;
        }

        private static string GetCategory(Field field, FieldCategoryNameSetter fieldCategoryNameSetter)
        {
            string category = string.Empty;
            if (false == string.IsNullOrWhiteSpace(field.InternalName))
            {
                category = fieldCategoryNameSetter.GetCategoryByInternalName(field.InternalName); 
            }

            if (string.IsNullOrWhiteSpace(category) || category == fieldCategoryNameSetter.Sonstiges)
            {
                // Unlike the string overload, the fallback uses the field's Name, and its result
                // is returned even if blank.
                category = fieldCategoryNameSetter.GetCategoryByFieldName(field.Name);
            }

            return category;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldListExport));
    }
}
