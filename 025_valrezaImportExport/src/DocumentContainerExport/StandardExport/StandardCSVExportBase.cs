/*
 * Exports a document container as a CSV file plus its document files, for subclasses that supply
 * the configuration files. Process writes each document file that is not ignored into the prepared
 * output directory and records the first written name on the container. It then builds the CSV
 * file name, either per document or from a multi-document format, writes the data tables through
 * ExportToFile and runs PostExportAction with the first document file and the CSV file. Failures
 * are logged, mailed and rethrown.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Ninject;
using valreza.AF.Common.CSVImportExport;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CSVImportExport;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
	public abstract class StandardCSVExportBase : StandardExportBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(StandardCSVExportBase));

		public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
		{
			if (!Directory.Exists(directoryName))
				Directory.CreateDirectory(directoryName);

			// skipNormalExport is set before any check, so it is true even when the doctype is
			// unsupported or an exception is thrown.
			skipNormalExport = true;
			var documentContainerBase = documentContainer as DocumentContainer;
			if (documentContainerBase == null)
				throw new ArgumentException("Parameter documentContainer is no DocumentContainer");

			try
			{
				if (!IsDocumentDoctypeSupportedByThisExport(documentContainerBase))
					return;

				var sw = Stopwatch.StartNew();
				Setup(documentContainerBase, "Standard CSV Export");
				directoryName = PrepareOutputDirectory(directoryName, profile, documentContainerBase);
				PrepareContainer(documentContainerBase, profile);

				var documentFileExportHelper = new DocumentFileExportHelper(profile, documentContainerBase);
				string firstFileName = string.Empty;

				ResetFieldNames(documentContainerBase);
				foreach (var documentContainerFile in documentContainerBase.DocumentFiles)
				{
					var fileType = documentContainerFile.GetFileType();

					if (documentContainerFile.IgnoreInExport())
					{
						WriteLog("Ignore: " + documentContainerFile.FullDetails + " in Export", "Debug");
						continue;
					}

					var fileName = documentFileExportHelper.WriteDocument(directoryName, WriteLog, documentContainerFile, false);
					SetFileNameByFileType(documentContainerBase, fileName, fileType);
					// Only the first exported file is passed to SetFileName and later to the post
					// action. Ignored files never count as the first one.
					if (string.IsNullOrEmpty(firstFileName))
					{
						SetFileName(documentContainerBase, fileName);
						firstFileName = fileName;
					}
				}

				var useMultiDocumentFile = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STANDARD_CSV_EXPORT_USE_MULTIDOCUMENTFILE, false);

				var fileExtension = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_DataExport_ExportCsv_FileNameSuffix, "csv");
				string csvFilename = documentFileExportHelper.CreateFileName(directoryName, fileExtension);
				// The last argument is true only for per-document files. In multi-document mode
				// the name computed here is replaced below.
				csvFilename = GetAndPrepareCSVFilename(csvFilename, fileExtension, !useMultiDocumentFile);

				if (useMultiDocumentFile)
				{
					// The format defaults to the concrete class name, for example
					// StandardExportV4, and the field text builder expands it against this
					// container's fields. A built name without an extension gets .csv.
					var multiDocumentFileFormat = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STANDARD_CSV_EXPORT_MULTIDOCUMENTFILE_FORMAT, GetType().Name);

					var fieldTextBuilder = IoC_Kernel.Kernel.Instance.Get<IFieldTextBuilder>();
					var docFieldTextService = new DocumentContainerGetFieldTextAdapter(documentContainerBase);
					var multiFileName = fieldTextBuilder.CreateText(multiDocumentFileFormat, docFieldTextService, null);
					if (!Path.HasExtension(multiFileName))
					{
						multiFileName += ".csv";
					}

					// The built name can contain subfolders, so the directory of the combined path
					// is created if it is missing.
					csvFilename = Path.Combine(directoryName, multiFileName);
					var directoryNameForCSVFileName = Path.GetDirectoryName(csvFilename);
					if (!Directory.Exists(directoryNameForCSVFileName))
					{
						Directory.CreateDirectory(directoryNameForCSVFileName);
					}
				}
		
				ExportToFile(profile, csvFilename, documentContainerBase, useMultiDocumentFile);

				var resultMessage = $"Speichern der ausgelesen Informationen nach {csvFilename} erfolgreich!";
				WriteLog(resultMessage, "Info");
				var exportPostActionAction = new PostExportAction();
				exportPostActionAction.Run(profile, firstFileName, csvFilename, WriteLog);

				sw.Stop();
				WriteLog("CSV-Export in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed), "Debug");
			}
			catch (Exception ex)
			{
				_log.Error(ex);
				WriteLog(ex.Message, "Error");
				SendMail(ex.ToString());

				if (ex is IOException)
				{
					// After an IOException the rethrow is delayed by 30 seconds.
					Thread.Sleep(new TimeSpan(0, 0, 30));
				}

				throw;
			}
			finally
			{
				
			}
		}

		/// <summary>
		/// Writes each data table built from the profile's configuration into the same CSV file,
		/// one after another. AppendContent is forced on for every table so that later tables do
		/// not overwrite earlier ones. Whether an existing file is kept depends on
		/// CheckAndHandleOldFile and appendFile. The encoding (default Encoding.Default) and
		/// quoting (default false) from the profile are applied to both the general and the export
		/// structure settings.
		/// </summary>
		protected virtual void ExportToFile(Profile profile, string csvFilename, DocumentContainer dc, bool appendFile = false)
		{
			_log.InfoFormat("Write to: '{0}'", csvFilename);

			var dataTables = GetDataTablesByConfig(profile, dc);
			CheckAndHandleOldFile(csvFilename, appendFile);

			var sourceCharEncoding = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STANDARD_CSV_EXPORT_FileEncoding, Encoding.Default);
			var toCsvStringMustQuote = profile.GetCustomSettingValue(ProfileCustomSettingConstants.STANDARD_CSV_EXPORT_MustQuote, false);

			foreach (var dataTablePair in dataTables)
			{
				var sqlService = IoC_Kernel.Kernel.Instance.Get<ICSVImportExportService>();

				var settings = dataTablePair.CSVImportExportSettings;

				settings.FileSettingsForExport.AppendContent = true;

				settings.StructureSettings.CharEncoding = sourceCharEncoding;
				settings.StructureSettingsForExport.CharEncoding = sourceCharEncoding;
				settings.StructureSettings.MustQuote = toCsvStringMustQuote;
				settings.StructureSettingsForExport.MustQuote = toCsvStringMustQuote;

				sqlService.ExportDataToFile(settings, dataTablePair.DataTable, csvFilename);
			}
		}
	}
}
