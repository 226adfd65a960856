/*
 * Exports a document container to a web service. Process reads required connection settings and
 * optional flags from the profile, and picks the replacement PDF and one extracted XML file from
 * the container. It writes those files and the main document into the export directory, builds a
 * JSON object from a DataTable merged from CSV export configurations, and blocks until the send
 * task completes. Subclasses supply only the configuration file list. Archive id, barcode and
 * flags live in instance fields, so LoadConfig must run before the flags are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.DocumentContainerExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using Newtonsoft.Json;
using Ninject;

namespace valreza.Nornetix.Export.NscaleWebServiceExportV2
{
    /// <summary>
    /// As IPreExportFileProcessing, Process sets skipNormalExport to true before doing any other
    /// work.
    /// </summary>
    public abstract class NscaleWebServiceExportBase : valreza.ImportExport.DocumentContainerExport.StandardExport.ExportBase, IPreExportFileProcessing
    {
        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>The log.</value>
        private static readonly ILog _log = LogManager.GetLogger(typeof(NscaleWebServiceExportBase));

        /// <summary>
        /// These initial values are replaced on every Process call. LoadConfig reads all five flags
        /// and the preprocess flag value from the profile before any of them is used.
        /// </summary>
        private bool _sendReplacementPdf = true;
        private bool _sendDisplaynameInFields = false;
        private bool _extractXmlFromZugferd = false;
        private bool _extractXmlFromXInvoice = false;
        private bool _extractXmlFromOther = false;
        private string _CIM_Rule_Preprozessflag_Value = "";
        /// <summary>
        /// Resolved from the IoC kernel once, when the instance is constructed. WriteLog writes
        /// document-level log entries through it.
        /// </summary>
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Set at the start of each Process call. They are reused by WriteLog and as the file name
        /// of the debug JSON.
        /// </summary>
        private string _barcode;
        private string _archiveId;

        /// <summary>
        /// Read from the profile in LoadConfig, defaulting to empty, and only passed on to the Send
        /// call.
        /// </summary>
        private string _customDebugPath;


        /// <summary>
        /// Returns paths of CSV export configurations whose tables ExportToDataTable merges. An
        /// empty collection is logged as an error but not rejected.
        /// </summary>
        protected abstract ICollection<string> GetConfigFiles(Profile profile);

        /// <summary>
        /// Runs the whole export synchronously. An exception from LoadConfig for missing settings,
        /// or from the send task, reaches the caller.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (documentContainer == null) throw new System.ArgumentNullException(nameof(documentContainer));
            skipNormalExport = true;

            var doc = documentContainer as DocumentContainer;
            // Captured before LoadConfig, so configuration errors found there can already be
            // written to the document log by WriteLog.
            _archiveId = doc.Header.DocumentId.ToString();
            _barcode = doc.Barcode;

            base.Setup(doc, "Nornetix Export");
            base.PrepareContainer(doc, profile, null);

           

            DocumentContainerFile orgReplacementpdf = null;

            // Must precede the flag checks below, because it sets _sendReplacementPdf and the
            // three extract flags from the profile. It throws if a required setting is missing.
            LoadConfig(profile, out var baseUrl, out var user, out var pass, out var folder, out var documentArea, out var customInstanceName);

            bool modifiedPdf = false;

            if (_sendReplacementPdf)
            {
                // FirstOrDefault takes the first matching file in container order, not by type
                // priority. If a RevisedTransformedPdfA comes before an OriginalReplacement in
                // DocumentFiles, the revised file is chosen.
                orgReplacementpdf = doc.DocumentFiles.FirstOrDefault(df => df.GetFileType() == FileType.OriginalReplacement || 
                                                                           df.GetFileType() == FileType.OriginalTransformedPdfA || 
                                                                           df.GetFileType() == FileType.RevisedTransformedPdfA );
                                                                              
                if (orgReplacementpdf != null)
                {
                    modifiedPdf = true;
                }
     
            }
           
            DocumentContainerFile zugferdxmlFile = null;
            bool xmlContentAvailableZugferd = false;
            if (_extractXmlFromZugferd)
            {
                zugferdxmlFile = doc.DocumentFiles.FirstOrDefault(df => df.GetFileType() == FileType.ExtractedZugferdXml);
                if (zugferdxmlFile != null)
                {
                    xmlContentAvailableZugferd = true;
                }
            }

            DocumentContainerFile xinvoicexmlFile = null;
            bool xmlContentAvailableXinvoice = false;
            if (_extractXmlFromXInvoice)
            {
                xinvoicexmlFile = doc.DocumentFiles.FirstOrDefault(df => df.GetFileType() == FileType.ExtractedXinvoice);
                if (xinvoicexmlFile != null)
                {
                    xmlContentAvailableXinvoice = true;
                }
            }

            DocumentContainerFile xmlFileOther = null;
            bool xmlContentAvailableOther = false;
            if (_extractXmlFromOther)
            {
                xmlFileOther = doc.DocumentFiles.FirstOrDefault(df => df.GetFileType() == FileType.ExtractedOther);
                if (xmlFileOther != null)
                {
                    xmlContentAvailableOther = true;
                }
            }


            var documentFileExportHelper = new DocumentFileExportHelper(profile, doc);
            // Writes the main document into directoryName and keeps its path. Its extension goes
            // into the JSON object and the path goes to Send.
            var documentFilePath = documentFileExportHelper.WriteDocument(directoryName, null, null, false);
            var ext = System.IO.Path.GetExtension(documentFilePath);
            // Strips the dot, so "report.pdf" gives "pdf". A path without an extension gives an
            // empty string.
            ext = ext.Replace(".", "");

            


            // Generate JSON from the profile/metadata
            var dataTable = ExportToDataTable(profile, doc);
            var nscaleWevService = new NscaleWebService();

            var nscaleObject = nscaleWevService.NscaleObjectToJsonObject(doc, dataTable, modifiedPdf, _sendReplacementPdf, 
                                                                         xmlContentAvailableZugferd, 
                                                                         ext, 
                                                                         _CIM_Rule_Preprozessflag_Value,
                                                                         _sendDisplaynameInFields,
                                                                         xmlContentAvailableXinvoice, 
                                                                         xmlContentAvailableOther);
            // Under a debugger or unit test, the JSON is printed and saved as <barcode>.json in
            // directoryName. A unit test stops here before any further files are written or
            // anything is sent, while a debugger session continues to the real send.
            if (System.Diagnostics.Debugger.IsAttached || ApplicationExecutableHelper.IsUnitTest)
            {
                var json = nscaleWevService.SerializeToJson(nscaleObject);
                System.Console.WriteLine(json);
                var message = System.IO.Path.Combine(directoryName, _barcode + ".json");
                System.IO.File.WriteAllText(message, json);
                if (ApplicationExecutableHelper.IsUnitTest)
                {
                    _log.InfoFormatOrConsole("Export to Nscale-WebService wird im UnitTest nicht weiter ausgeführt");
                    return;
                }
            }

            // ReSharper disable once InconsistentNaming
            var fullFileName = "";
            // fullFileName stays empty unless a replacement PDF was found. Send also receives
            // modifiedPdf and _sendReplacementPdf to interpret it.
            if (_sendReplacementPdf && modifiedPdf)
            {
                fullFileName = documentFileExportHelper.WriteDocument(directoryName, null, orgReplacementpdf, true);               
            }

            string fullFileNameXmlivoice = "";
            // Only one XML file is written, chosen in the order Zugferd, XInvoice, other. If both
            // Zugferd and XInvoice XML exist, only the Zugferd file is sent, although the JSON
            // object received all three availability flags.
            if (xmlContentAvailableZugferd)
            {
                fullFileNameXmlivoice = documentFileExportHelper.WriteDocument(directoryName, null, zugferdxmlFile, false);
            }
            else if (xmlContentAvailableXinvoice)
            {
                fullFileNameXmlivoice = documentFileExportHelper.WriteDocument(directoryName, null, xinvoicexmlFile, false);
            }
            else if (xmlContentAvailableOther)
            {
                fullFileNameXmlivoice = documentFileExportHelper.WriteDocument(directoryName, null, xmlFileOther, false);
            }



            // Recomputed from the written file itself: true only when a branch above produced a
            // path that exists on disk.
            var xmlContentAvailable = !string.IsNullOrEmpty(fullFileNameXmlivoice) && System.IO.File.Exists(fullFileNameXmlivoice);

 
            var task = nscaleWevService.Send(nscaleObject,
                       baseUrl, user, pass, documentFilePath, fullFileName, modifiedPdf, _sendReplacementPdf,
                       customInstanceName, folder, xmlContentAvailable, fullFileNameXmlivoice, documentArea, _customDebugPath);


            _log.InfoFormatOrConsole($"Wait for Nscale-WebService");
            // Blocks the current thread until the send finishes. A failed task rethrows here
            // wrapped in an AggregateException, so the success log lines below are skipped.
            task.Wait();
            _log.InfoFormatOrConsole($"Export to Nscale-WebService finished");
            WriteLog("Export an Nscale erfolgreich", "Debug");
        }

        /// <summary>
        /// Builds one DataTable per configuration file from the same container and profile. It then
        /// merges them with UnionDataTables into the single table used for the JSON.
        /// </summary>
        private DataTable ExportToDataTable(Profile profile, DocumentContainer doc)
        {
            var csvImportExportSettingsCreator = new CsvImportExportSettingsCreator();
            var configFilePaths = GetConfigFiles(profile);
            // An empty list is only logged. The loop then runs zero times and the merger receives
            // an empty list.
            if (configFilePaths.Count < 1)
            {
                _log.Error("Es konnten keine Config Dateien geladen werden");
            }

            var listOfDataTables = new List<DataTable>();
            foreach (var fileConfig in configFilePaths)
            {
                CSVImportExportSettings settings = csvImportExportSettingsCreator.CreateFromConfigurationFile(fileConfig);
                var dtc = new DataTableForDatabaseImportExportCreator();
                var dt = dtc.GetTable(doc, settings, profile, true);
                listOfDataTables.Add(dt);
            }
            var dataTableMerger = new DataTableMerger();
            var dataTable = dataTableMerger.UnionDataTables(listOfDataTables);

            return dataTable;
        }

      
        /// <summary>
        /// Reads the connection settings and export flags. URL, user, password, folder id and
        /// document area are required; the custom instance name is optional.
        /// </summary>
        private void LoadConfig(Profile profile, out string apiUrl, out string user, out string pass, out string folder, out string documentArea, out string customInstanceName)
        {
            // Failures are collected instead of thrown at the first one, so one run logs every
            // missing setting. For example, an empty user and an empty folder produce two error
            // entries and a single exception at the end.
            bool HasError = false;
           
            apiUrl = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService); 
            if (string.IsNullOrWhiteSpace( apiUrl))
            {
                var message = "NornetixWebService muss mit der Webservice URL gefüllt sein";
                _log.Error(message);
                WriteLog(message, "Error");
                HasError = true;
            }
            
            user = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_Username);
            if (string.IsNullOrWhiteSpace(user))
            {
                var message = "NornetixWebService_Username muss mit derm Benutzer gefüllt werden";
                _log.Error(message);
                WriteLog(message, "Error");
                HasError = true;
            }

            pass = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_Password);
            if (string.IsNullOrWhiteSpace(pass))
            {
                var message = "NornetixWebService_Password muss mit dem Password zum jeweiligen Nutzer angegeben werden"; ;
                _log.Error(message);
                WriteLog(message, "Error");
                HasError = true;
            }

            folder = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_Folder_ID);
            // This check tests folder, so an empty folder is reported here.
            if (string.IsNullOrWhiteSpace(folder))
            {
                var message = "NornetixWebService_Folder_ID Ordnernamen angegeben werden";
                _log.Error(message);
                WriteLog(message, "Error");
                HasError = true;
            }

            documentArea = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_DokumentenBereich);
            if (string.IsNullOrWhiteSpace(documentArea))
            {
                var message = "NornetixWebService_DokumentenBereich muss angegeben werden";
                _log.Error(message);
                WriteLog(message, "Error");
                HasError = true;
            }

            //Das ist nicht notwendig. Das wird in der Konsole ermittelt, ist aber zum Debuggen hilfreich.
            customInstanceName = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_CustomInstanceName);

            // The remaining settings are optional and never set HasError. The preprocess flag
            // value is written to the document log at Debug level.
            _CIM_Rule_Preprozessflag_Value = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_CIM_Rule_Preprozessflag_Value);
            WriteLog("NornetixWebService_CIM_Rule_Preprozessflag_Value=" + _CIM_Rule_Preprozessflag_Value, "Debug");
            // Defaults when a setting is absent: replacement PDF true, each extract flag false,
            // display names true, debug path empty.
            _sendReplacementPdf = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.NornetixWebService_SendReplacmentPdf, true);
            _extractXmlFromZugferd = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.NornetixWebService_ExtractXmlFromZugferd, false);
            _extractXmlFromXInvoice = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.NornetixWebService_ExtractXmlFromXInvoice, false);
            _extractXmlFromOther = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.NornetixWebService_ExtractXmlFromOther, false);
            _sendDisplaynameInFields = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.NornetixWebService_SendDisplaynameInFields, true);
            //Debug Path will be easily log the Json in a file within the configured path
            _customDebugPath = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.NornetixWebService_CustomDebugPath, "");

            // Thrown only after all reads, so the flag fields are already updated even when the
            // export is cancelled.
            if (HasError)
            {
                throw new OperationCanceledException($"Bitte Profileinstellungen prüfen");
            }
        }
        /// <summary>
        /// Inserts an entry through the log service with the current user name and the fixed source
        /// name. The optional parameters are passed through unchanged.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info", string[] messageParameter = null, string documentIssueClass = "", string resolveAction = "")
        {
            // Entries need an archive id, so nothing is recorded until Process has set _archiveId.
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Nornetix Export", messageParameter, documentIssueClass, resolveAction);
            }
        }
    }
}
