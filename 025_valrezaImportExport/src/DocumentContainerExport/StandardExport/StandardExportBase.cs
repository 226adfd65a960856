/*
 * Builds the data for the standard exports from a list of CSV configuration files that each
 * subclass supplies. GetDataTablesByConfig filters that list by a profile setting and builds one
 * settings/table pair per file through a table creator. It decides per file whether dummy rows are
 * required and aborts when a required table comes back empty. ExportToDataTable prepares the
 * container, merges the collected tables into one and throws if there are none. Helpers resolve
 * the output directory from profile settings and handle old output files before they are written.
 */
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    public abstract class StandardExportBase : ExportBase
    {

        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardExportBase));

        /// <summary>
        /// The order of the returned list sets the order in which tables are built, collected and
        /// merged.
        /// </summary>
        protected abstract ICollection<string> GetConfigFiles(Profile profile);

        /// <summary>
        /// Resolves the directory by precedence. A doctype-specific setting (the setting key plus
        /// "_" and the doctype name, such as "_Rechnung") comes first, then the general setting,
        /// and finally the passed directoryName. Both settings are looked up for the container's
        /// client or globally. The directory is created if missing.
        /// </summary>
        protected string PrepareOutputDirectory(string directoryName, Profile profile, DocumentContainer documentContainer)
        {
            var clientExternalNumber = GetClientExternalNumber(documentContainer);

            int doctypeId = documentContainer.GetDoctypeId();
            var customSettings = string.Empty;
            // A doctype id of 0 or below skips the doctype-specific lookup.
            if (doctypeId > 0)
            {
                var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                var doctype = doctypeService.GetDoctype(doctypeId);
                var doctypeName = doctype.Name;
                customSettings = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.EXPORT_DIRECTORY_FOR_STANDARD_EXPORT + "_" + doctypeName, "", clientExternalNumber);
                if (!string.IsNullOrWhiteSpace(customSettings))
                {
                    _log.InfoFormat("Override {0} with {1} for Exportdirectory from Doctype!", directoryName, customSettings);
                    directoryName = customSettings;
                }
            }

            // customSettings still holds the doctype result here, so the general setting is
            // consulted only when the doctype-specific one was empty.
            if (string.IsNullOrWhiteSpace(customSettings))
            {
                customSettings = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.EXPORT_DIRECTORY_FOR_STANDARD_EXPORT, "", clientExternalNumber);
                if (!string.IsNullOrWhiteSpace(customSettings))
                {
                    _log.InfoFormat("Override {0} with {1} for Exportdirectory!", directoryName, customSettings);
                    directoryName = customSettings;
                }
            }

            if (!Directory.Exists(directoryName))
            {
                _log.InfoFormat("Create Output Directory: {0}", directoryName);
                Directory.CreateDirectory(directoryName);
            }
            _log.InfoFormat("Output Directory prepared: {0}", directoryName);
            return directoryName;
        }

        private List<ImportExportSettingsDataTablePair> GetDataTablesByConfig(Profile profile, DocumentContainer documentContainer, IDataTableImportExportCreator dataTableForCsvImportExportCreator, ExportFieldHelperService exportFieldHelperService)
        {
            if (exportFieldHelperService == null)
            {
                exportFieldHelperService = new ExportFieldHelperService(profile, documentContainer);
            }


            // When no creator is given, the default creator receives the same helper instance, so
            // both work with the same profile and container.
            if (dataTableForCsvImportExportCreator == null) dataTableForCsvImportExportCreator = new DataTableForCsvImportExportCreator(exportFieldHelperService);

            


            var result = new List<ImportExportSettingsDataTablePair>();
            var configFiles = GetConfigFiles(profile);
            configFiles = FilterConfigFilesByProfile(profile, configFiles);
            if (configFiles.Any())
            {
                var configSettingNamePartsToCreateDummyRows = profile.GetCustomSettingValues(ProfileCustomSettingConstants.STANDARD_EXPORT_CONFIGSETTINGNAMEPARTS_TO_CREATE_DUMMY_ROWS, new[] { "Buchungsdaten" });
                // Falls back to "Buchungsdaten" when the setting yields nothing or only blank
                // entries.
                if (!configSettingNamePartsToCreateDummyRows.Any() || configSettingNamePartsToCreateDummyRows.All(string.IsNullOrWhiteSpace)) 
                    configSettingNamePartsToCreateDummyRows = new[] { "Buchungsdaten" }; //Defaultwert wenn nichts angegeben wird
                var version = GetVersion(configFiles);

                //Wenn Lieferschein und eigene Lieferscheindaten vorhanden -> nur die Lieferdaten
                var isLieferschein = DoctypeHelper.IsOfDoctype(documentContainer, "Lieferschein");
                // For a Lieferschein, if any config file name contains "Lieferscheindaten", that
                // becomes the only name part for dummy rows. Otherwise, from version 12 on, the
                // export aborts. Below version 12 it continues with the previous name parts.
                if (isLieferschein)
                {
                    var lieferdaten = "Lieferscheindaten";
                    if (configFiles.Any(x => x.Contains(lieferdaten)))
                    {
                        configSettingNamePartsToCreateDummyRows = new[] { lieferdaten };
                    }
                    else
                    {
                        if (version >= 12)
                        {
                            throw new OperationCanceledException($"Config for {lieferdaten} not found!");
                        }
                    }
                }

                var csvSettingCreator = new CsvImportExportSettingsCreator();
                foreach (var configFile in configFiles)
                {
                    // A file requires dummy rows when it is the only one, when its name contains
                    // "Kopfdaten" (case-sensitive), or when it contains a name part
                    // (case-insensitive). With the default parts,
                    // "StandardExport_Buchungsdaten.csv" qualifies but
                    // "StandardExport_Positionsdaten.csv" does not.
                    var createDummyRows = configFiles.Count == 1 || configFile.Contains("Kopfdaten");
                    if (!createDummyRows)
                    {
                        createDummyRows = configSettingNamePartsToCreateDummyRows.Any(namePart => configFile.ToLower().Contains(namePart.ToLower()));
                    }

                    var importExportSetting = csvSettingCreator.CreateFromConfigurationFile(configFile);
                    var tableNames = importExportSetting.FieldSettings.Fields.Select(x => x.TableName).Where(x=> !string.IsNullOrWhiteSpace(x) ).Distinct().ToArray();
                    // A configuration that names no table always requires dummy rows. One that
                    // names two or more is only logged, and processing goes on.
                    if (tableNames.Length == 0)
                    {
                        createDummyRows = true;
                    }
                    else if (tableNames.Length >= 2)
                    {
                        _log.Error($"Fehler in ConfigFile {configFile}. Mehrere Tabellen referenziert: {string.Join(",", tableNames)}"); 
                    }
                    var dataTable = dataTableForCsvImportExportCreator.GetTable(documentContainer, importExportSetting, profile, createDummyRows);
                    if (dataTable.Rows.Count > 0)
                    {
                        _log.InfoFormat("{0} Datensätze für {1} vorhanden!", dataTable.Rows.Count, configFile);
                        var entry = new ImportExportSettingsDataTablePair(importExportSetting, dataTable);
                        result.Add(entry);
                    }
                    else
                    {
                        // An empty table for a file that required dummy rows aborts the whole
                        // export. Any other empty table only skips that file.
                        if (createDummyRows)
                        {
                            var errorMsg = "Dummy Row muss erzeugt werden!";
                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMsg);
                            throw new OperationCanceledException(errorMsg);
                        }
                        _log.InfoFormat("Keine Daten für {0} vorhanden!", configFile);
                    }
                }
                
                // An empty result is only logged and returned. ExportToDataTable is the caller
                // that throws on it.
                if (!result.Any())
                {
                    _log.ErrorFormat("No Data collected for Export!");
                }
            }           
            else
            {
                // Without config files, the method logs the error and returns an empty list
                // instead of throwing.
                var errorMsg = "No config Files for Export!";
                _log.ErrorFormat(errorMsg);
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMsg);
            }
            return result;
        }

        /// <summary>
        /// Passing null for the helper makes the private overload create a new
        /// ExportFieldHelperService for this profile and container on every call.
        /// </summary>
        protected List<ImportExportSettingsDataTablePair> GetDataTablesByConfig(Profile profile, DocumentContainer documentContainer, IDataTableImportExportCreator dataTableForCsvImportExportCreator = null)
        {
            return GetDataTablesByConfig(profile, documentContainer, dataTableForCsvImportExportCreator, null);
        }

        /// <summary>
        /// Returns the number after the last "V" of the first file name that parses, or 1 if none
        /// does. "…BuchungsdatenV6.csv" becomes "…BUCHUNGSDATENV6" and yields 6.
        /// "StandardExport_Buchungsdaten.csv" contains no V, so it is skipped.
        /// </summary>
        private int GetVersion(ICollection<string> configFiles)
        {
            try
            {
                foreach (var configFile in configFiles)
                {
                    var fileName = configFile.ToUpper().Replace(".CSV", "");
                    var versionStartIndex = fileName.LastIndexOf("V");
                    if (versionStartIndex >= 0)
                    {
                        var versionAsText = fileName.Substring(versionStartIndex+1);
                        if (int.TryParse(versionAsText, out int versionValue))
                        {
                            return versionValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return 1;
        }

        /// <summary>
        /// Filtering des ConifgFiles anhand KundenSetting -> StandardExport_NotToExportConfigfilesParts
        /// </summary>
        protected ICollection<string> FilterConfigFilesByProfile(Profile profile, ICollection<string> configFiles)
        {
            ICollection<string> result = new List<string>();

            // Each name part is matched as a case-insensitive substring of the path. The default
            // empty array keeps every file, and the original order is preserved.
            var exportSettingNamePartsNotToExport = profile.GetCustomSettingValues(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, new string[0]);
            foreach (var configFile in configFiles)
            {
                //Prüfen, ob wir die verwenden wollen
                if (exportSettingNamePartsNotToExport.Any(namePart => configFile.ToLower().Contains(namePart.ToLower())))
                {
                    _log.InfoFormat("Do not use ConfigFile: {0} for Export", configFile);
                    continue;
                }
                result.Add(configFile);
            }

            return result;
        }


        public DataTable ExportToDataTable(DocumentContainer documentContainer, DocumentContainerFile documentContainerFile, Profile profile, string documentFileName)
        {
            // The container is prepared first, so the table creator reads the prepared data.
            PrepareContainer(documentContainer, profile, documentFileName);
  
            //Daten aus dem Container holen
            var dataTablesAndConfig = GetDataTablesByConfig(profile, documentContainer);

            var dataTables = dataTablesAndConfig.Where(x => x.DataTable != null).Select(x => x.DataTable).ToList();
            // Null tables are dropped before this check, so the export throws when every file
            // produced nothing.
            if (!dataTables.Any()) throw new OperationCanceledException("Keine Daten (DataTables) für Export vorhanden!");

            var merger = new DataTableMerger();
            var mergedDataTable = merger.UnionDataTables(dataTables);

            return mergedDataTable;
        }


        /// <summary>
        /// Deletes an existing file only when deleteOld is true, and returns documentFileName
        /// unchanged.
        /// </summary>
        protected string GetAndPrepareCSVFilename(string documentFileName, string fileNameSuffix, bool deleteOld = false)
        {
            if (deleteOld && File.Exists(documentFileName))
                File.Delete(documentFileName);
            return documentFileName;
        }

        /// <summary>
        /// Without appending, an existing file is deleted. With appending, the existing file is
        /// copied next to itself with the extension "previous", so "out.csv" becomes
        /// "out.previous". The copy overwrites any earlier one, and the original stays in place to
        /// be appended to.
        /// </summary>
        protected void CheckAndHandleOldFile(string csvFilename, bool appendFile)
        {
            if (!appendFile)
            {
                if (File.Exists(csvFilename))
                    File.Delete(csvFilename);
            }
            else
            {
                if (File.Exists(csvFilename))
                {
                    var helpFilename = Path.ChangeExtension(csvFilename, "previous");
                    File.Copy(csvFilename, helpFilename, true);
                }

            }
        }


    }
}
