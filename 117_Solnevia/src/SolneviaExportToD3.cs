/*
 * Writes the first file of a recognised document into a D3 hand-off folder, named after the
 * client's external number and the document barcode, and then tells the caller to skip the normal
 * export. Process stores the document id and barcode in instance fields. GetDocumentPath reads the
 * barcode to choose the PROV or RGEK subfolder, and WriteLog reads both to tag its entries.
 * Failures are logged and rethrown.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using valreza.Learning.Domain.Entities.Log;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core.Document;
using Ninject;

namespace Solnevia
{
	[Programmability("Projekt spezifischer D3 Export für Solnevia", 999999)]
    public class SolneviaExportToD3 : IPreExportFileProcessing
    {
        /// <summary>
        /// Process sets these at the start of each call, and GetDocumentPath and WriteLog read
        /// them, so those helpers depend on Process having run first.
        /// </summary>
        private string _archiveId;
		private string _barcode;
		private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();
		private static readonly ILog _log = LogManager.GetLogger(typeof (SolneviaExportToD3));
		private static readonly string _stationName = "Export";

		public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");

            var doc = documentContainer as DocumentContainer;
            	if (doc == null) throw new ArgumentException("documentContainer");

			try
			{
			_archiveId = doc.Header.DocumentId.ToString();
			_barcode = GetBarcode(doc);

			var clientService = Kernel.Instance.Get<IClientService>();
            var client = clientService.Get(doc.Header.ClientId);
	           // The external number becomes the file name prefix: number 1001, barcode PV123 and
	           // a .pdf first file give 1001_PV123.pdf.
	           string kwNr = client.ExternalNumber;

			string extension = Path.GetExtension(doc.GetFirstDocumentFile().FileName);
			string fileName = string.Format("{0}_{1}{2}", kwNr, _barcode, extension);
			// A profile setting can redirect the output; without it, the directory passed in by
			// the caller is kept.
			directoryName = profile.GetCustomSettingValue("SOLNEVIA_EXPORT_TO_D3_DIRECTORY", directoryName);
			var file = doc.GetFirstDocumentFile();

			var docExportHelper = new DocumentFileExportHelper(profile, doc);

			// D3-Readyfiles werden zusätzlich in einen Export-Ordner geschrieben
			if (profile.GetCustomSettingValue<bool>("Use_SimpleFileExport_Dummy", true))
			{
				string dummyPath = Path.Combine(directoryName, "SimpleFileExport", fileName);
				if (file != null)
					docExportHelper.WriteDocument(dummyPath, file.FileContent, WriteLog);
			}

			string path = GetDocumentPath(directoryName, fileName);
			if (!string.IsNullOrWhiteSpace(path))
			{
				if (file != null)
					docExportHelper.WriteDocument(path, file.FileContent, WriteLog);
			}
						}
			catch (Exception e)
			{
				WriteLog(e.Message, "Error");
				throw;
			}

			// This line is reached only when nothing was thrown.
			skipNormalExport = true;
		}

		/// <summary>
		/// Uses the text of the field with internal name Barcode, and falls back to the container's
		/// own barcode when that text is null, empty or whitespace.
		/// </summary>
		private static string GetBarcode(DocumentContainer doc)
		{
			string barcode = doc.GetTextOfFieldByInternalName("Barcode");

			if (string.IsNullOrWhiteSpace(barcode))
				barcode = doc.Barcode;
			return barcode;
		}

		private string GetDocumentPath(string directoryName, string fileName)
		{
			string path;
			// The barcode is upper-cased before the test, so pv123 and jppv9 both go to PROV,
			// while R456 goes to RGEK.
			if (_barcode.ToUpper().StartsWith("JPPV") || _barcode.ToUpper().StartsWith("PV"))
			{
				path = Path.Combine(directoryName, "PROV", fileName);
			}
			else
			{
				path = Path.Combine(directoryName, "RGEK", fileName);
			}

			return path;
		}

		private void WriteLog(string message, string logtype = "Info")
		{
			// Nothing is logged while the barcode is null or empty.
			if (!string.IsNullOrEmpty(_barcode))
			{
				_logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, _stationName);
			}
		}
	}
}
