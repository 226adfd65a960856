/*
 * Imports a CSV file from a directory, using configuration files that a subclass supplies. Process
 * makes sure the directory exists, takes the first *.csv file in it and passes it to ReadFromFile.
 * ReadFromFile asks GetDataTablesByConfig to read that one file once per configuration file,
 * pairing each settings object with the data table it produced. Any failure is written to the
 * logger and the log service, sent as an end-user mail and then rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.DocumentContainerExport.XMLExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Workflow.Core;
using ProfileExtension = valreza.Learning.Domain.Entities.Profiles.ProfileExtension;

namespace valreza.ImportExport.DocumentContainerExport.StandartImport
{
    /// <summary>
    /// The import path is fixed here, and a subclass changes only which configuration files are
    /// used.
    /// </summary>
    public abstract class StandardImportBase 
    {
        #region Attributes
        /// <summary>
        /// Resolved from the global kernel whenever an instance is constructed, so the kernel must
        /// be set up before any import object is created.
        /// </summary>
        readonly ILogService _logService = Kernel.Instance.Get<ILogService>();

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(StandardImportBase));

        /// <summary>
        /// These values feed WriteLog, which records nothing while the barcode is null or empty.
        /// </summary>
        private string _barcode;
        private string _archiveId;
        #endregion Attributes

        protected abstract ICollection<string> GetConfigFiles();

        public DocumentContainer Process(string directoryName, Profile profile)
        {
            // Creating a missing directory lets GetFiles run instead of throwing, though a new
            // directory holds no CSV file.
            if (!Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);
            
            try
            {
                var dc = new DocumentContainer();
                var useFilenameAsDocId = ProfileExtension.GetCustomSettingValue(profile,
                    ProfileCustomSettingConstants.EXPORT_USE_DOCUMENTID_AS_FILENAME, false);

                var files = Directory.GetFiles(directoryName, "*.csv");
                // Only one file is read: whichever GetFiles lists first. When there is no CSV
                // file, csvFilename is null.
                var csvFilename = files.FirstOrDefault();


                ReadFromFile(profile, csvFilename, dc);

                return dc;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                WriteLog(ex.Message, "Error");

                // The full exception text, stack trace included, is mailed before the exception is
                // rethrown with its original stack.
                SendMail(ex.ToString());

                throw;
            }
            finally
            {
            }
        }

        


        protected void ReadFromFile(Profile profile, string csvFilename, DocumentContainer dc)
        {
            var tables = GetDataTablesByConfig(profile, csvFilename);
            foreach (var table in tables)
            {
            }
        }

        /// <summary>
        /// The same CSV file is read once per configuration file, and each table is kept with the
        /// settings that produced it, in configuration order. With no configuration files the list
        /// is empty.
        /// </summary>
        private IEnumerable GetDataTablesByConfig(Profile profile, string csvFilename)
        {
            var pairs = new List<ImportExportSettingsDataTablePair>();

            var configFiles = GetConfigFiles();
            configFiles = FilterConfigFilesByProfile(profile, configFiles);

            if (configFiles.Any())
            {
                var settingsCreator = new CsvImportExportSettingsCreator();
                var importExportService = Kernel.Instance.Get<ICSVImportExportService>();
                foreach (string configFile in configFiles)
                {
                    var settings = settingsCreator.CreateFromConfigurationFile(configFile);
                    var dataTable = importExportService.ImportDataFromFile(settings, csvFilename);

                    var newPair = new ImportExportSettingsDataTablePair(settings, dataTable);
                    pairs.Add(newPair);
                }
            }

            return pairs;
        }

        private ICollection<string> FilterConfigFilesByProfile(Profile profile,
            ICollection<string> configFiles)
        {
            return configFiles;
        }

        private static void SendMail(string message)
        {
            var service = Kernel.Instance.Get<IMailService>();
            service.SendMail("StandardImport", MailCategory.Enduser, message, true, System.Net.Mail.MailPriority.Normal);

        }

        private void WriteLog(string message, string logtype = "Info")
        {
            if (!string.IsNullOrEmpty(this._barcode))
            {
                this._logService.Insert(this._archiveId, message, this._barcode, logtype,
                    AF.Common.Tools.EnvironmentTools.UserName, "Standard CSV Import");
            }
        }
    }
}
