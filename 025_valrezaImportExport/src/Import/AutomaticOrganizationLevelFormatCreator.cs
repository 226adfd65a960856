/*
 * Builds special formats for field types from the normalized master-data values behind a profile's
 * organization-level recognition configurations. CreateFormats gathers the configurations for
 * sender, recipient, department and section. GetNormalizedValues then fills one shared dictionary
 * keyed by field type and format source, appending each column's normalized values to its entry.
 * Each entry goes to the field type service, and every update it reports as created is logged and
 * added to the report. Services come from the global Ninject kernel, and a closing report entry
 * gives the elapsed time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.ImportExport.Import
{
    public class AutomaticOrganizationLevelFormatCreator
    {
        /// <summary>
        /// Must not be null when CreateFormats runs, because the closing timing entry is always
        /// added to its ReportEntries.
        /// </summary>
        private readonly CommonDataExchangeReport _report;

        public AutomaticOrganizationLevelFormatCreator(CommonDataExchangeReport report)
        {
            _report = report;
        }

        public void CreateFormats(Profile profile)
        {
            var stopWatchRecognitionConfiguration = new System.Diagnostics.Stopwatch();
            stopWatchRecognitionConfiguration.Start();

            var recognitionConfigurationFactory = IoC_Kernel.Kernel.Instance.Get<IRecognitionConfigurationFactory>();
            IFieldTypeService fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();

            // The list returned for Sender becomes the accumulator, and the other three targets
            // are appended to it, so all four are handled in one pass.
            var fieldRecognitionConfigurations = recognitionConfigurationFactory.GetConfiguration(profile, OrganizationvalreZaRecognitionTarget.Sender);
            fieldRecognitionConfigurations.AddRange(recognitionConfigurationFactory.GetConfiguration(profile, OrganizationvalreZaRecognitionTarget.Recipient));
            fieldRecognitionConfigurations.AddRange(recognitionConfigurationFactory.GetConfiguration(profile, OrganizationvalreZaRecognitionTarget.Department));
            fieldRecognitionConfigurations.AddRange(recognitionConfigurationFactory.GetConfiguration(profile, OrganizationvalreZaRecognitionTarget.Section));


            Dictionary<SpecialFormatSourceIdentifier, List<string>> dictNormalizedValuesByFieldType = new Dictionary<SpecialFormatSourceIdentifier, List<string>>();

            // Every configuration writes into the same dictionary, so configurations that share a
            // field type and source merge their values into one list.
            foreach (FieldRecognitionConfiguration fieldRecognitionConfiguration in fieldRecognitionConfigurations)
            {
                GetNormalizedValues(fieldRecognitionConfiguration, dictNormalizedValuesByFieldType);
            }

            if (DebugTools.IsDeveloperPC())
            {
                var path = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VALREZA"));
                if (!path.Exists)
                {
                    path.Create();
                }
                var pathString = Path.Combine(path.FullName, "_CaptureThis_ImportFormats_Stats.csv");

                // Deleting first and then appending means each run's file starts with only the
                // header row.
                if (File.Exists(pathString))
                {
                    File.Delete(pathString);
                }

                File.AppendAllLines(pathString, new List<string>() { "FieldType;ValueCount;DistinctValueCount;DistinctFormatCount" });
            }

            foreach (var kvp in dictNormalizedValuesByFieldType)
            {
                var fieldType = kvp.Key.FieldType;
                var source = kvp.Key.RegexSource;
                var distinctNormalizedValues = kvp.Value;

                // Called for every dictionary entry, including entries whose value list stayed
                // empty.
                var created = fieldTypeService.CreateAndUpdateSpecialFormats(fieldType, distinctNormalizedValues, source);

                if (created)
                {
                    // Only the first assigned special format is counted: if its regex list holds 3
                    // Extraction and 2 Validation entries and source is Extraction, count is 3.
                    int count = fieldType.AssignedSpecialFormats[0].RegexList.Regexes.BaseList.Count(x => x.Source == source);
                    var message = $"Sonderformate für Feldtyp '{fieldType.InternalName}' mit der Quelle '{source}' aktualisiert. Stammdatenwerte: {kvp.Value.Count}, erzeugte Formate: {count}";
                    _log.Info(message);
                    _report.ReportEntries.Add(new ReportEntry("",
                        message,
                        ReportEntryType.Info));
                }
                
            }

            stopWatchRecognitionConfiguration.Stop();
            // Added whether or not any format was created, and the time covers the configuration
            // lookups as well.
            _report.ReportEntries.Add(new ReportEntry("",
                "Formate für Feldtypen erstellt. Benötigete Zeit " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatchRecognitionConfiguration.Elapsed),
                ReportEntryType.Info));
        }

        /// <summary>
        /// Adds each column's normalized values to the dictionary entry for that column's field
        /// type and source, creating the entry on first use.
        /// </summary>
        private void GetNormalizedValues(FieldRecognitionConfiguration fieldRecognitionConfiguration, Dictionary<SpecialFormatSourceIdentifier, List<string>> valuesByColumnFieldType)
        {
            var valueListNormalizedValuesService = IoC_Kernel.Kernel.Instance.Get<IValueListNormalizedValuesService>();

            foreach (ValueListColumnRecognitionConfiguration columnRecognitionConfiguration in fieldRecognitionConfiguration.ColumnConfigurations)
            {
                // Because of this split, the same field type can yield two separate keys, one for
                // Validation and one for Extraction.
                RegexListElementSource source = columnRecognitionConfiguration.ValueListColumnDescription.ValueListColumnType == Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.CalculatedField
                    ? RegexListElementSource.Validation //Ist berechnet, damit kriegen wir nur Sonderformate für die Validation
                    : RegexListElementSource.Extraction;

                SpecialFormatSourceIdentifier identifier = new SpecialFormatSourceIdentifier(columnRecognitionConfiguration.FieldType, source);
                // The empty list is registered before the null check below, so an identifier whose
                // lookup returns null still reaches CreateFormats, with no values.
                if (!valuesByColumnFieldType.TryGetValue(identifier, out var values))
                {
                    values = new List<string>();
                    valuesByColumnFieldType.Add(identifier, values);
                }

                // Values are looked up by the column's index within the value list that owns this
                // configuration's column set.
                var normalizedValues = valueListNormalizedValuesService.FindByColumnIdx(
                    columnRecognitionConfiguration.ColumnIndex, fieldRecognitionConfiguration.ColumnConfigurations.ValueList.Id);
                if (normalizedValues == null)
                {
                    continue;
                }

                values.AddRange(normalizedValues.Select(x => x.NormalizedValue));
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(AutomaticOrganizationLevelFormatCreator));
    }
}
