/*
 * Writes one captured document as a semicolon-separated .inv file, named after its barcode, into
 * the folder set by the profile, and sets skipNormalExport to true before any export work. Process
 * is the entry point. If the import stored the original file in the container, that file is
 * written back, with its INVSUM lines optionally recalculated by ModifySum. Otherwise
 * AlexaFieldPreparer adds derived fields, and three CSV sections plus an INVPOS marker line are
 * written to a temporary file that is then moved to the target. Process sets _barcode and
 * _archiveId first, and WriteLog reads both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;

using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using valreza.AF.Common.CSVImportExport;
using valreza.Learning.Core.IServices.Addresses.Clients;
using Ninject;

namespace valreza.Alexa
{
    [Programmability("BTE File Export", 999999)]
    public class AlexaExport : ProgrammabilityBase, valreza.Learning.Core.IServices.Programmability.IPreExportFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AlexaExport));
        /// <summary>
        /// Resolved from the IoC kernel at construction; every document log entry from WriteLog
        /// goes through it.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Per-document state set at the start of Process. It names the export file and tags each
        /// WriteLog entry, and it stays on the instance until the next Process call overwrites it.
        /// </summary>
        private string _barcode;
        private string _archiveId;

        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");
            skipNormalExport = true;

            DocumentContainer dc = documentContainer as DocumentContainer;
            if (dc == null) throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

            _archiveId = dc.Header.DocumentId.ToString();
            // The barcode is read by internal field name first; blank text falls back to the field
            // keyed literally Barcode.
            _barcode = dc.GetTextOfFieldByInternalName("Barcode");
            if (string.IsNullOrWhiteSpace(_barcode) && dc.FieldCollection.ContainsKey("Barcode"))
            {
                _barcode = dc.FieldCollection["Barcode"].Text;
            }

            // directoryName is passed as the default for this setting; a blank result skips the
            // export and only logs that the path is missing.
            string exportPath = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ALEXA_EXPORT_PATH, directoryName);

            if (!string.IsNullOrWhiteSpace(exportPath))
            {
                if (!Directory.Exists(exportPath))
                {
                    Directory.CreateDirectory(exportPath);
                }

                // A stored import file short-circuits the generated export: its bytes are written
                // and the method returns without checking the barcode regex.
                if (dc.ExtendedData.ContainsKey("BTE_FILE_FROM_IMPORT"))
                {
                    byte[] originalBTEData = dc.ExtendedData["BTE_FILE_FROM_IMPORT"];
                    string pathExportFile = GetExportFilePath(exportPath, _barcode);
                    if (File.Exists(pathExportFile)) File.Delete(pathExportFile);

                    // The sum rewrite defaults to on for profiles whose display name contains
                    // LORLALIX in any letter case; this is passed as the setting's default.
                    var isLorlalix = profile.DisplayName.ToUpper().Contains("LORLALIX");
                    var overwriteSum = profile.GetCustomSettingValue(
                        ProfileCustomSettingConstants.BTE_WRITE_FILES_WITH_MODIFIED_INVSUM_FIELD3,
                        isLorlalix);
                    if (overwriteSum)
                    {
                        var inputData = GetINVData(originalBTEData);

                        // If ModifySum throws, for example on an INVSUM line with too few fields,
                        // the error is logged. inputData still holds the decoded original, so the
                        // unmodified text is written.
                        try
                        {
                            inputData = ModifySum(inputData);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.ToString(), "Error");
                        }

                        File.WriteAllText(pathExportFile, inputData);
                    }
                    else
                    {
                        File.WriteAllBytes(pathExportFile, originalBTEData);
                    }

                    var logmessage = $"Original BTE Datei aus dem Import wurde exportiert: {pathExportFile}";
                    WriteLog(logmessage, "Info");
                    return;
                }

                // A missing or empty pattern accepts every barcode. IsMatch is not anchored, so
                // pattern 12 accepts both 1234 and 0123.
                string barcodeRegexString = "";
                if (profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.ALEXA_EXPORT_BARCODE_REGEX))
                {
                    barcodeRegexString = profile.CustomSettings[ProfileCustomSettingConstants.ALEXA_EXPORT_BARCODE_REGEX];
                }

                var isEveryBarcodeAccepted = string.IsNullOrEmpty(barcodeRegexString) || Regex.IsMatch(_barcode, barcodeRegexString);
                if (isEveryBarcodeAccepted)
                {
                    WriteLog("Dokument Export an BTE gestartet", "Info");
                    // ClientId has to be set here because it is passed to Prepare on the next
                    // lines.
                    SetClientIdInProgrammabilityBase((DocumentContainer)dc, profile);

                    //Ermittlung von Feldern, welche zur Generierung benötigt werden
                    AlexaFieldPreparer fp = new AlexaFieldPreparer();
                    // Prepare adds fields to dc, so it must finish before any section table is
                    // built from dc.
                    fp.Intialize(null, this);
                    fp.Prepare(dc, profile, ClientId);

                    CsvImportExportSettingsCreatorForAlexa setCreator = new CsvImportExportSettingsCreatorForAlexa();

                    var exportservice = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();

                    // The file is built under a temporary name in directoryName, keyed by document
                    // id, so a partial export never appears under the final .inv name. A leftover
                    // from an earlier failed run is deleted first.
                    string tmpfile = Path.Combine(directoryName, ((DocumentContainer)dc).Header.DocumentId.ToString() + ".inv_InProcess");
                    if (File.Exists(tmpfile)) File.Delete(tmpfile);

                    try
                    {
                        DataTableForCsvImportExportCreatorForAlexa creator = new DataTableForCsvImportExportCreatorForAlexa();
                        //Kopfsatz
                        var settings = setCreator.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Kopfsatz.csv");
                        // Each section's layout comes from its own configuration CSV. Sections go
                        // out in this order: Kopfsatz, Kopfdaten, the INVPOS marker, then
                        // Summendaten.
                        var table = creator.GetTable(dc, settings);
                        exportservice.ExportDataToFile(settings, table, tmpfile);

                        //Kopfdaten
                        settings = setCreator.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Kopfdaten.csv");
                        table = creator.GetTable(dc, settings);
                        exportservice.ExportDataToFile(settings, table, tmpfile);


                        // Opened in append mode so the marker lands after what the earlier exports
                        // left in the temp file.
                        using (StreamWriter sw = new StreamWriter(tmpfile, true))
                        {
                            sw.WriteLine("INVPOS;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;;");
                            sw.Flush();
                        }

                        //Summendaten
                        settings = setCreator.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Summendaten.csv");
                        table = creator.GetTable(dc, settings);
                        exportservice.ExportDataToFile(settings, table, tmpfile);

                        string dest = GetExportFilePath(exportPath, _barcode);
                        // File.Move throws if the destination exists, so an older export for the
                        // same barcode is deleted first.
                        if (File.Exists(dest)) File.Delete(dest);
                        File.Move(tmpfile, dest);

                        WriteLog("Export erfolgreich", "Success");
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        WriteLog(ex.Message, "Error");
                        // The error is rethrown after logging so the caller sees the failure; the
                        // finally block still runs.
                        throw;
                    }
                    finally
                    {
                        // After a successful Move the temp file is gone, so this only cleans up
                        // after a failure.
                        if (File.Exists(tmpfile)) File.Delete(tmpfile);
                    }
                }
                else
                {
                    WriteLog("Dokument muss nicht an BTE exportiert werden", "Info");
                }
            }
            else
            {
                WriteLog("BTE export Pfad ist nicht gesetzt!", "Info");
            }
        }

        /// <summary>
        /// Returns exportPath combined with barcode.inv, but throws if the name resolves outside
        /// the folder. The folder's full path gets a trailing separator before the prefix test, so
        /// C:\out2\x.inv does not pass for C:\out. Example: C:\out with barcode ..\x resolves to
        /// C:\x.inv, lacks the prefix C:\out\ and throws. A null barcode gives the name .inv.
        /// </summary>
        private static string GetExportFilePath(string exportPath, string barcode)
        {
            string filePath = Path.Combine(exportPath, barcode + ".inv");
            string baseFull = Path.GetFullPath(exportPath);
            string basePrefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            string fileFull = Path.GetFullPath(filePath);
            if (!fileFull.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"Barcode '{barcode}' ergibt keinen gültigen Dateinamen im Exportpfad.");
            }
            return filePath;
        }

        /// <summary>
        /// StreamReader decodes as UTF-8 unless a byte order mark names another encoding.
        /// </summary>
        private static string GetINVData(byte[] originalBTEData)
        {
            string inputData;
            using (var ms = new MemoryStream(originalBTEData))
            using (var sr = new StreamReader(ms))
            {
                inputData = sr.ReadToEnd();
            }

            return inputData;
        }

        /// <summary>
        /// Only lines starting with INVSUM change, and lines are split and rejoined on
        /// Environment.NewLine only. Fields 1 to 5 are parsed as two-place decimals. The rate is
        /// chosen by TaxRateCalculator from fields 3 and 5 among 19, 7 and 0 percent.
        /// </summary>
        private static string ModifySum(string dataWithFixedSums)
        {
            var fullTaxRate = 19;
            var reducedTaxRate = 7;

            var setCreator = new CsvImportExportSettingsCreatorForAlexa();
            var settingsSum = setCreator.CreateFromConfigurationFile("AlexaExportConfigurationFiles\\AlexaExport_Summendaten.csv");

            var exportservice = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();

            var lines = dataWithFixedSums.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            var creator = new DataTableForCsvImportExportCreatorForAlexa();
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (line.StartsWith("INVSUM"))
                {
                    var decimalField = new CSVImportExportField
                    {
                        FieldType = typeof(decimal),
                        DecimalDigits = 2,
                        Length = 18,
                        DestinationFieldname = "Dummy (sz)",
                        SourceFieldname = "Dummy (sz)",
                    };
                    var source = line.Split(new string[] { ";" }, StringSplitOptions.None);

                    // memo: may contain nulls:
                    var total = CSV_Helper.ParseDecimal(decimalField, source[1]) as decimal?;
                    var totalVat = CSV_Helper.ParseDecimal(decimalField, source[2]) as decimal?;
                    var netto = CSV_Helper.ParseDecimal(decimalField, source[3]) as decimal?;
                    var nettoOffeneTeilsteuer = CSV_Helper.ParseDecimal(decimalField, source[4]) as decimal?;
                    var nettoVollstEF = CSV_Helper.ParseDecimal(decimalField, source[5]) as decimal?;

                    var vat = CaptureThis.Common.Tools.TaxRateCalculator.CalcTaxRate(
                        netto,
                        nettoVollstEF,
                        new List<decimal?> { fullTaxRate, reducedTaxRate, 0m }
                    );

                    // Field 2 always becomes 000+; the other fields change only if the original
                    // field 2 parsed to a value. Example at 19 percent: field 1 of 100 puts 119
                    // into field 4, and field 5 of 50 with field 2 of 19 puts 31 into fields 5 and
                    // 6. Field 3 takes field 1.
                    source[2] = "000+";
                    if (totalVat.HasValue)
                    {
                        source[3] = source[1];
                        var grossFactor = 1.0m + (vat.Value / 100.0m);
                        source[4] = creator.GetFormatString(total.Value * grossFactor, decimalField);
                        source[5] = creator.GetFormatString(nettoVollstEF.Value - totalVat.Value, decimalField);
                        source[6] = source[5];
                    }

                    line = string.Join(";", source);
                    lines[i] = line;
                }
            }

            var dataWithModifiedSum = string.Join(Environment.NewLine, lines);
            return dataWithModifiedSum;
        }

        /// <summary>
        /// Uses the MandantNo field text, or the profile's default client number when that text is
        /// blank. The inherited ClientId is assigned only when a client with that external number
        /// is found; otherwise it keeps its previous value.
        /// </summary>
        private void SetClientIdInProgrammabilityBase(DocumentContainer dc, Profile profile)
        {
            DocumentField clientField = dc.FieldCollection["MandantNo"];
            string clientNo = null;
            if (!string.IsNullOrWhiteSpace(clientField.Text))
            {
                clientNo = clientField.Text;
            }
            else if (profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.DEFAULT_MANDANT_NO))
            {
                clientNo = profile.CustomSettings[ProfileCustomSettingConstants.DEFAULT_MANDANT_NO];
            }
            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var client = clientService.GetByExternalNumber(clientNo);
            if (client != null)
            {
                ClientId = client.Id;
            }
        }

        /// <summary>
        /// Without a barcode every message, including errors, is left out of the document log. Each
        /// entry carries the archive id, barcode, type, current user name and the source BTE
        /// Export.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, Environment.UserName, "BTE Export");
            }
        }
    }
}
