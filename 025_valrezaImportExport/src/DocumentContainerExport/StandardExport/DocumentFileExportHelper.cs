/*
 * Builds the path under which a document container's file is exported, writes the file to disk,
 * and can write an OCR text file beside it. The directory-based WriteDocument does the full run.
 * It calls GetDocumentFileName to build the path from profile settings and container results. It
 * then picks the matching container file and applies that file type's enable flag and suffix. Name
 * clashes go through GetAndPrepareDocumentFileName, the bytes go to the byte-level WriteDocument
 * overload, and WriteOcrFile runs last. Every decision reads the profile's custom settings, and
 * the profile and container given to the constructor are the only state shared by the methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Util;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{

    public class DocumentFileExportHelper
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentFileExportHelper));

        /// <summary>
        /// Only the container is checked for null in the constructor, yet naming, type filtering,
        /// disk-space checks and OCR all read this profile.
        /// </summary>
        private readonly Profile _profile;
        private readonly DocumentContainer _documentContainer;

        #endregion

        #region Constructor

        public DocumentFileExportHelper(Profile profile, DocumentContainer documentContainer)
        {
            if (documentContainer == null) throw new ArgumentNullException("documentContainer");
            _profile = profile;
            _documentContainer = documentContainer;
        }

        #endregion

        #region CreateFileName

        /// <summary>
        /// Runs the same naming steps as an export without touching the disk. Example: when
        /// GetDocumentFileName gives "D:\out\4711.tif" and the extension is "pdf", the result is
        /// "D:\out\4711.pdf".
        /// </summary>
        public string CreateFileName(string directoryName, string fileExtension)
        {
            var fileName = GetDocumentFileName(directoryName);

            return ChangeFileSuffix(fileName, fileExtension);
        }

        #endregion

        #region WriteDocument

        /// <summary>
        /// Returns the final path even when nothing was written, for example when the type is
        /// disabled, the file is ignored or the content is null. Callers therefore cannot tell from
        /// the result whether the file exists.
        /// </summary>
        public string WriteDocument(string directoryName, WriteLog writeLog = null, DocumentContainerFile documentContainerFile = null, bool forceExport = false)
        {
            var fileName = GetDocumentFileName(directoryName);
            var fileNameWithoutDirectory = Path.GetFileName(fileName);

            if (documentContainerFile == null)
            {
                // Prefers the container file whose name equals the computed file name, so a
                // container with several files exports the one the name was derived from.
                // Otherwise it falls back to the first document file.
                documentContainerFile = _documentContainer.DocumentFiles.FirstOrDefault(file => file.FileName == fileNameWithoutDirectory) ?? _documentContainer.GetFirstDocumentFile();
            }

            if (documentContainerFile == null)
            {
                throw new OperationCanceledException("No DocumentContainerFile set in DocumentContainer");
            }

            FileType fileType = documentContainerFile.GetFileType();

            // forceExport bypasses both the per-type profile flag here and the IgnoreInExport
            // check below. Without it, an unknown file type is never written, because
            // CheckExportFileTypeSetting returns false for it.
            bool doWriteFile = forceExport || CheckExportFileTypeSetting(fileType);

            if (!forceExport && documentContainerFile.IgnoreInExport())
            {
                if (writeLog != null)
                    writeLog.Invoke(string.Format("Ignore: {0} in Export", documentContainerFile.FullDetails), "Debug");
                doWriteFile = false;
            }

            // An empty suffix leaves the name unchanged, because every string ends with "".
            // Example: the KSeF default "KSeF.xml" turns "a.pdf" into "a.KSeF.xml".
            string fileNameSuffix = GetExportFileNameSuffixByFileType(fileType);
            string newFileName = ChangeFileSuffix(fileName, fileNameSuffix);

            if (doWriteFile)
            {
                byte[] documentFile = documentContainerFile.FileContent;
                if (documentFile != null)
                {
                    //check als schon vorhanden
                    bool writeNewFile = false;
                    var existingFileInfo = new FileInfo(newFileName);
                    // When a file of the same length was written to this path in the last 30
                    // seconds, the flag is set and the write below is skipped. Repeated exports in
                    // quick succession therefore do not create counter-suffixed copies.
                    if (existingFileInfo.Exists && existingFileInfo.Length == documentFile.Length && existingFileInfo.LastWriteTime.AddSeconds(30) > DateTime.Now)
                    {
                        writeNewFile = true;
                    }

                    if (!writeNewFile)
                    {
                        // doWriteFile is always true here, so an existing file is handled by the
                        // profile's clash behaviour. The path returned may differ from
                        // newFileName, for example "a_1.pdf".
                        newFileName = GetAndPrepareDocumentFileName(newFileName, doWriteFile);

                        WriteDocument(newFileName, documentFile, writeLog);
                    }
                }
                else
                {
                    _log.WarnFormatOrConsole("No FileContent for " + newFileName);
                }

            }

            //OCR erzeugen (wenn vorhanden ist und im Profil es eingeschaltet ist / forceExport==true)
            WriteOcrFile(newFileName, writeLog);

            return newFileName;
        }

        #endregion

        #region ChangeFileSuffix

        /// <summary>
        /// Compares case-insensitively, so "A.PDF" with suffix "pdf" is kept as is. Otherwise
        /// Path.ChangeExtension replaces the last extension: "a.tif" with "pdf" becomes "a.pdf".
        /// </summary>
        private string ChangeFileSuffix(string fullDocumentFileName, string fileNameSuffix)
        {
            if (fullDocumentFileName.EndsWith(fileNameSuffix, StringComparison.OrdinalIgnoreCase))
            {
                return fullDocumentFileName;
            }
            else
                return Path.ChangeExtension(fullDocumentFileName, fileNameSuffix);
        }

        #endregion


        /// <summary>
        /// The suffix settings of most types default to an empty string, which keeps the current
        /// extension. Eml, KSeF and EBInterface default to their own suffixes. Both human-readable
        /// representation types share one setting. An unhandled type is logged and also yields an
        /// empty string.
        /// </summary>
        private string GetExportFileNameSuffixByFileType(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Pdf: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportPdf_FileNameSuffix, string.Empty);
                case FileType.Tiff: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportTiff_FileNameSuffix, string.Empty);
                case FileType.XML: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportXml_FileNameSuffix, string.Empty);
                case FileType.Zugferd_Pdf: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf_FileNameSuffix, string.Empty);
                case FileType.Zugferd_XML: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdXml_FileNameSuffix, string.Empty);
                case FileType.Zugferd_XRechnung: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportXrechnungXml_FileNameSuffix, string.Empty);
                case FileType.Zugferd_Representation: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation_FileNameSuffix, string.Empty);
                case FileType.EDI_Representation: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation_FileNameSuffix, string.Empty);
                case FileType.Zugferd_CompactRepresentation: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportCompactRepresentation_FileNameSuffix, string.Empty);
                case FileType.Unspecified_ElectronicInvoice_XML: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportUnspecifiedElectronicInvoiceXml_FileNameSuffix, string.Empty);
                case FileType.Eml: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportEml_FileNameSuffix, "eml");
                case FileType.KSeF_XML: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportKSeFXml_FileNameSuffix, "KSeF.xml");
                case FileType.EBInterface_XML: return _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.Export_FileExport_ExportEbinterface_FileNameSuffix, "EbInterface.xml");

                default:
                    _log.InfoFormatOrConsole(string.Format("string GetExportFileNameSuffixByFileType(FileType fileType = {0}) not implemented", fileType));
                    return string.Empty;
            }
        }

        /// <summary>
        /// The classic document and XML types are exported unless the profile turns them off
        /// (default true). Representation, Eml, KSeF and EBInterface files are exported only when
        /// turned on (default false). Unhandled types are logged and never exported.
        /// </summary>
        private bool CheckExportFileTypeSetting(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Pdf: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportPdf, true);
                case FileType.Tiff: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportTiff, true);
                case FileType.XML: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXml, true);
                case FileType.Zugferd_Pdf: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdPdf, true);
                case FileType.Zugferd_XML: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportZugferdXml, true);
                case FileType.Zugferd_XRechnung: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportXrechnungXml, true);

                case FileType.Unspecified_ElectronicInvoice_XML: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportUnspecifiedElectronicInvoiceXml, true);

                case FileType.EDI_Representation: return _profile.GetCombinedBoolForCheckBoxHumanReadableRepresentationFromOldSettings(false);
                // A ZUGFeRD representation needs both the combined human-readable flag and the
                // ZUGFeRD-specific flag from the older settings. If either is false, nothing is
                // written.
                case FileType.Zugferd_Representation:
                    if (_profile.GetCombinedBoolForCheckBoxHumanReadableRepresentationFromOldSettings(false))
                    {
                        return _profile.GetBoolForHumanReadableRepresentationForZugferdFromOldSettings(false);
                    }
                    else
                        return false;

                case FileType.Zugferd_CompactRepresentation: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportCompactRepresentation, false);

                case FileType.Eml: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportEml, false);
                case FileType.KSeF_XML: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportKSeFXml, false);
                case FileType.EBInterface_XML: return _profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportEbInterface, false);

                default:
                    _log.InfoFormatOrConsole(string.Format("bool CheckExportFileTypeSetting(FileType fileType = {0}) not implemented", fileType));
                    return false;
            }
        }

        /// <summary>
        /// Every exception is caught and logged, so a failing OCR reader or file write never aborts
        /// the export that called it.
        /// </summary>
        public void WriteOcrFile(string fullDocumentFileName, WriteLog writeLog = null, bool force = false)
        {
            try
            {
                bool createOCRDocument = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_WRITE_OCR_DOCUMENT, false);

                if (createOCRDocument || force)
                {
                    var helper = new DocumentContainerBaseOcrHelper();
                    // A null reader means the container has no OCR data. In that case only a debug
                    // message is written.
                    var reader = helper.GetMultipageReader(_documentContainer);

                    if (reader != null)
                    {
                        var withLinenumbers = _profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_WRITE_OCR_DOCUMENT_WITH_LINE_NUMBERS, true);

                        var text = AF.Common.PageOcr.OcrLinePrinter.Print(reader, withLinenumbers);

                        //Ext
                        var ocrFileExt = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_WRITE_OCR_DOCUMENT_WITH_EXTENSION, "OCRTXT");
                        if (string.IsNullOrWhiteSpace(ocrFileExt))
                        {
                            ocrFileExt = "OCRTXT";
                        }
                        // The OCR file sits beside the exported file and swaps its extension.
                        // Example: "D:\out\a.pdf" becomes "D:\out\a.OCRTXT". A blank setting falls
                        // back to "OCRTXT".
                        var fileName = Path.ChangeExtension(fullDocumentFileName, ocrFileExt);

                        //delete existing
                        if (File.Exists(fileName))
                        {
                            if (writeLog != null)
                            {
                                writeLog.Invoke("Delete existing " + fileName, "Debug");
                            }
                            File.Delete(fileName);
                        }
                        if (writeLog != null)
                        {
                            writeLog.Invoke("Write " + fileName, "Debug");
                        }
                        File.WriteAllText(fileName, text);
                    }
                    else
                    {
                        if (writeLog != null)
                        {
                            writeLog.Invoke("No OCR Data to write", "Debug");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #region WriteDocument[Document-impl]

        /// <summary>
        /// Throws OperationCanceledException for null or empty content before any directory is
        /// created or disk space is checked. On success it returns the path it was given.
        /// </summary>
        public string WriteDocument(string fullDocumentFileName, byte[] documentFile, WriteLog writeLog)
        {
            if (documentFile == null)
            {
                throw new OperationCanceledException("Bilddatei ist leer (null)");
            }
            if (documentFile.Length == 0)
            {
                throw new OperationCanceledException("Bilddatei ist leer (0 KB)");
            }

            CreateDirectory(fullDocumentFileName);

            // Stops the export when the target drive has less free space than the profile's
            // minimum, read with a default of 100.
            DiskTools.StopIfLessThanMinimalSpace(_profile.GetCustomSettingValue(ProfileCustomSettingConstants.MIN_SPACE_REQ_ON_DRIVE, 100), fullDocumentFileName);

            try
            {
                var existingFileInfo = new FileInfo(fullDocumentFileName);

                if (existingFileInfo.Exists)
                {
                    try
                    {
                        string text2 = fullDocumentFileName + " already exists";
                        _log.InfoFormat(text2);
                        if (writeLog != null)
                        {
                            writeLog.Invoke(text2, "Debug");
                        }
                        // An existing file at the path is deleted before the write. A clash chosen
                        // through the COUNTER behaviour has already been moved to a free name by
                        // this point.
                        existingFileInfo.Delete();
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        if (writeLog != null)
                        {
                            writeLog.Invoke(ex.ToString(), "Error");
                        }

                        // When the delete fails but the existing file has the same length and was
                        // accessed within the last 10 seconds, the method returns without writing
                        // and treats that file as this export. Otherwise it goes on, and
                        // WriteAllBytes may then fail and land in the outer catch.
                        if (existingFileInfo.Length == documentFile.Length && existingFileInfo.LastAccessTime.AddSeconds(10) > DateTime.Now)
                        {
                            return fullDocumentFileName;
                        }
                    }
                }

                System.IO.File.WriteAllBytes(fullDocumentFileName, documentFile);

                if (DebugTools.IsDeveloperPC())
                {
                    ExplorerController.OpenAndRememberExplorer(fullDocumentFileName);
                }

                var successText = "";
                // The translation helper is optional. Without it, successText stays "" and the
                // logged message is empty. When present, the translated text receives the path as
                // {0}.
                var translateHelper = IoC_Kernel.Kernel.Instance.TryGet<ISystemLogTranslationHelper>();
                if (translateHelper != null)
                    successText = translateHelper.Translate(_documentContainer, TranslationKeys.Export_Save_Document_Successful);

                string text = string.Format(successText, fullDocumentFileName);
                if (writeLog != null)
                {
                    writeLog.Invoke(text, "Info");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                var unSuccessText = "";
                var translateHelper = IoC_Kernel.Kernel.Instance.TryGet<ISystemLogTranslationHelper>();
                if (translateHelper != null)
                    unSuccessText = translateHelper.Translate(_documentContainer, TranslationKeys.Export_Save_Document_Unsuccessful);
                // The translated failure text is given the path as {0}, and the exception message
                // is appended as {1} on a new line. If no helper is registered, only the message
                // remains.
                string text2 = string.Format(unSuccessText + Environment.NewLine + " {1} ", fullDocumentFileName, ex.Message);
                if (writeLog != null)
                {
                    writeLog.Invoke(text2, "Error");
                }
                // Every write failure reaches callers as OperationCanceledException carrying the
                // composed text, whatever the original exception type was.
                throw new OperationCanceledException(text2);
            }
            return fullDocumentFileName;
        }

        #endregion

        /// <summary>
        /// Creates the parent directory of the full file path, including any missing intermediate
        /// folders. A blank path throws before Path.GetDirectoryName is reached.
        /// </summary>
        private void CreateDirectory(string documentFileName)
        {
            if (string.IsNullOrWhiteSpace(documentFileName)) throw new ArgumentNullException("documentFileName");

            string directoryName = Path.GetDirectoryName(documentFileName);
            if (!Directory.Exists(directoryName))
            {
                _log.InfoFormat("Create Directory: {0}", directoryName);
                Directory.CreateDirectory(directoryName);
            }
        }

        /// <summary>
        /// Only acts when checkForExistingFile is set and a file already exists. The behaviour
        /// setting is upper-cased, so "counter" and "Counter" both select COUNTER. An unknown value
        /// throws NotSupportedException, but only on a clash.
        /// </summary>
        private string GetAndPrepareDocumentFileName(string documentFileName, bool checkForExistingFile)
        {
            if (checkForExistingFile && File.Exists(documentFileName))
            {
                var defaultBehaviour = "COUNTER";
                var behaviour = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_FILENAME_CREATIONBEHAVIOUR, defaultBehaviour).ToUpper();

                _log.InfoFormatOrConsole("Found existing File: '" + documentFileName + "' - use " + ProfileCustomSettingConstants.EXPORT_FILENAME_CREATIONBEHAVIOUR + "=" + behaviour);

                switch (behaviour)
                {
                    default:
                        throw new NotSupportedException(behaviour);

                    // Tries "<name>_1<ext>" through "<name>_1000<ext>" in the same folder and
                    // takes the first free one. Example: "a.pdf" and "a_1.pdf" exist, so "a_2.pdf"
                    // is returned. If all 1000 are taken, the original name is returned unchanged.
                    case "COUNTER":
                        var maxCounter = 1000;
                        var fileInfo = new FileInfo(documentFileName);
                        var fileNameWithoutExt = Path.GetFileNameWithoutExtension(documentFileName);

                        for (int counter = 1; counter <= maxCounter; counter++)
                        {
                            var newName = Path.Combine(fileInfo.DirectoryName, string.Format("{0}_{1}{2}", fileNameWithoutExt, counter, fileInfo.Extension));
                            if (!File.Exists(newName))
                            {
                                documentFileName = newName;
                                break;
                            }
                        }
                        break;

                    case "ERROR":
                        _log.Error(documentFileName + " already exists");
                        throw new OperationCanceledException(documentFileName + " already exists");

                    case "OVERWRITE":
                        _log.InfoFormatOrConsole("Delete existing File: '" + documentFileName + "'");

                        // Up to six delete attempts: failures on attempts 0 to 4 log a warning and
                        // wait 5 seconds each, and a failure on attempt 5 is rethrown. The wait
                        // can therefore reach 25 seconds before the error surfaces.
                        for (int counter = 0; counter < 10; counter++)
                        {
                            try
                            {
                                File.Delete(documentFileName);
                                break;
                            }
                            catch (Exception ex)
                            {
                                if (counter >= 5)
                                {
                                    _log.Error(ex);
                                    throw;
                                }
                                else
                                {
                                    _log.Warn(ex);
                                    Thread.Sleep(TimeSpan.FromSeconds(5));
                                }
                            }
                        }
                        break;
                }
            }

            return documentFileName;
        }

        #region GetDocumentFileName

        /// <summary>
        /// The directory is built in order from the ExportDirectory result, then the client-number,
        /// archive-id and run-through subfolders. The file name comes from the ExportFileName
        /// result, the archive id, the barcode, the format template, the first file's name or a
        /// timestamp, with later steps overriding earlier ones.
        /// </summary>
        public string GetDocumentFileName(string directoryName)
        {
            string documentFileName = null;

            //Export-Mandanten-ID
            var externalClientNumber = GetExternalClientNumber();

            //Prüfe und setze Sub-Verzeichnis mit Mandantennummer (CompanyOrganizationvalreZa3) und füge am Ende DocumentFileName hinzu
            try
            {

                // A non-blank ExportDirectory result replaces the directory argument entirely.
                // Lookup errors are logged and the argument is kept.
                var directoryNameFromFieldValue = _documentContainer.GetResultInternalValue("ExportDirectory")?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(directoryNameFromFieldValue))
                {
                    directoryName = directoryNameFromFieldValue;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_WITH_MANDANTNO_AS_SUBDIRECTORY, false))
            {
                if (string.IsNullOrWhiteSpace(externalClientNumber))
                {
                    // With the client-number subfolder enabled, a blank external number stops the
                    // export instead of writing to the bare directory.
                    throw new OperationCanceledException("ExternalClientNumber not set (EXPORT_WITH_MANDANTNO_AS_SUBDIRECTORY=true)!");
                }
                // The client number is combined through the containment check, so a number that
                // resolves outside the directory throws.
                directoryName = CombineInsideDirectory(directoryName, externalClientNumber);
            }

            if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_USE_ARCHIVEID_AS_DIRECTORY, false))
            {
                var archiveId = _documentContainer.Header.DocumentId.ToString();
                directoryName = Path.Combine(directoryName, archiveId);
            }

            if (_profile.GetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_WITH_FULLRUNTHROUGH_AS_SUBDIRECTORY, false))
            {
                // Selects between two profile-configured folder names, depending on whether the
                // container's export source equals "Volldurchlauf".
                var volldurchlauf = _documentContainer.DocumentExportSource.Equals("Volldurchlauf")
                    ? _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_FULLRUNTHROUGH_DIRECTORY_NAME, "Volldurchlauf") //Volldurchlauf
                    : _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_NO_FULLRUNTHROUGH_DIRECTORY_NAME, "Kein_Volldurchlauf");    //Kein_Volldurchlauf
                directoryName = Path.Combine(directoryName, volldurchlauf);
            }


            //ExportFileName von designtime
            try
            {
                var exportFileNameFromFieldValue = _documentContainer.GetResultInternalValue("ExportFileName")?.ToString() ?? "";
                if (!string.IsNullOrWhiteSpace(exportFileNameFromFieldValue))
                {
                    // A non-blank ExportFileName result returns at once. It skips the character
                    // removal, space replacement and extension handling applied below, and only
                    // the containment check runs.
                    documentFileName = CombineInsideDirectory(directoryName, exportFileNameFromFieldValue);
                    _log.InfoFormat("Use {0} als DocumentFileName from Fieldvalue", documentFileName);
                    return documentFileName;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            //ArchiveId
            var useArchiveIdAsFileName = _profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_USE_DOCUMENTID_AS_FILENAME, false);


            // The extension of the first document file is appended to every generated name below
            // that does not already end with it.
            var fileExt = Path.GetExtension(_documentContainer.GetFirstDocumentFile().FileName);
            if (useArchiveIdAsFileName)
            {
                documentFileName = _documentContainer.Header.DocumentId.ToString() + fileExt;
            }

            //Barcodevalue (wenn true verwende ihn, ansonsten wenn exportname != archiveid dann und orgfilename != archiveid dann diesen und ansonsten archiveid
            var useBarcode = _profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_USE_BARCODE_AS_FILENAME, true);


            if (useBarcode)
            {
                ExportHelper.SetupBarcode(_documentContainer);
                // Assigning the barcode replaces any archive-id name set above, even when the
                // barcode is blank. In that case the "Barcode" result text is tried next.
                documentFileName = _documentContainer.Barcode;

                if (string.IsNullOrWhiteSpace(documentFileName))
                {
                    var barcodeField = _documentContainer.GetResultByInternalName("Barcode");
                    if (barcodeField != null)
                        documentFileName = barcodeField.Text;
                }
            }

            var charsToReplace = @"!'"";:\/?*<>";
            var defaultRepleChars = _profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_FILENAME_CHARS_TO_REMOVE, charsToReplace);
            // The template is looked up for the container's external client number, so clients can
            // be given different naming formats.
            var exportFormat = _profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.EXPORT_BUILD_FILENAME_FROM_VALUES_FORMAT, "", externalClientNumber);
            if (!string.IsNullOrWhiteSpace(exportFormat))
            {
                _log.InfoFormat("Build Export Fieldname from Values: {0}", exportFormat);
                //Remove
                var replaceCounter = new Dictionary<string, string>();
                var isInTokenName = false;
                for (int ix = 0; ix < exportFormat.Length; ix++)
                {
                    var c = exportFormat[ix];
                    if (c == '{')
                    {
                        isInTokenName = true;
                    }
                    else
                        if (c == '}')
                    {
                        isInTokenName = false;
                    }
                    else
                        if (!isInTokenName)
                    {
                        var tmp = c.ToString() ?? "";
                        if (defaultRepleChars.Contains(tmp))
                        {
                            var repl = "_REPL" + replaceCounter.Count + "_";
                            replaceCounter.Add(repl, tmp);
                            exportFormat = exportFormat.Replace(tmp, repl);
                        }
                    }
                }

                var fieldTextBuilder = IoC_Kernel.Kernel.Instance.Get<IFieldTextBuilder>();
                var getFieldTextAdapter = new DocumentContainerGetFieldTextAdapter(_documentContainer);
                // The field text builder fills the template tokens from the container's results
                // through the adapter.
                documentFileName = fieldTextBuilder.CreateText(exportFormat, getFieldTextAdapter, null);
                documentFileName = RemoveInvalidChars(defaultRepleChars, documentFileName);

                // Emptying the set stops the removal step below from stripping the literal
                // characters just restored from the placeholders.
                defaultRepleChars = string.Empty;  //dann nicht noch einmal
                foreach (var kvp in replaceCounter)
                {
                    documentFileName = documentFileName.Replace(kvp.Key, kvp.Value);
                }
            }

            // When no earlier rule produced a name, the first document file's own name is used.
            if (string.IsNullOrWhiteSpace(documentFileName))
            {
                documentFileName = _documentContainer.GetFirstDocumentFile().FileName;
            }
            if (!string.IsNullOrWhiteSpace(documentFileName))
            {
                documentFileName = RemoveInvalidChars(defaultRepleChars, documentFileName);
            }

            var allowSpaces = _profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EXPORT_ALLOW_SPACES_IN_FILENAME, false);
            if (!allowSpaces)
            {
                documentFileName = documentFileName.Replace(' ', '_');
            }

            // The last fallback uses the pattern yyyyMMdd_HHmmss plus "_" and the first six
            // characters of the document id's text. This name is never empty.
            if (string.IsNullOrWhiteSpace(documentFileName))
            {
                documentFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss")
                             + "_" + _documentContainer.Header.DocumentId.ToString().Substring(0, 6);
            }

            if (!documentFileName.EndsWith(fileExt)) documentFileName += fileExt;

            // Leading backslashes are trimmed because Path.Combine treats a rooted second argument
            // as the whole path and would drop the export directory.
            if (documentFileName.StartsWith("\\"))
            {
                documentFileName = documentFileName.TrimStart('\\');
            }

            _log.InfoFormat("use Directory: {0}", directoryName);
            // Always strips these Windows-invalid characters plus tab, CR and LF, whatever the
            // profile's removal set says.
            documentFileName = RemoveInvalidChars(@"|:?*<>" + "\t" + "\n\r", documentFileName); //windows is mad..
            documentFileName = CombineInsideDirectory(directoryName, documentFileName);
            _log.InfoFormat("Use {0} als DocumentFileName", documentFileName);

            return documentFileName;
        }

        /// <summary>
        /// Returns Path.Combine of the two parts, but throws when the full resolved path falls
        /// outside the directory. Example: "D:\out" with "..\x.pdf" resolves to "D:\x.pdf", which
        /// does not start with "D:\out\", so it throws. An empty directory is measured against the
        /// current directory.
        /// </summary>
        private static string CombineInsideDirectory(string directoryName, string fileName)
        {
            var combined = Path.Combine(directoryName, fileName);
            // A trailing separator is added so that "D:\out" does not also match a sibling such as
            // "D:\out2\x.pdf".
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(directoryName) ? "." : directoryName);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(combined);
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new OperationCanceledException(string.Format("Export file name '{0}' is outside of directory '{1}'", fileName, directoryName));
            }
            return combined;
        }

        /// <summary>
        /// Removes every occurrence of each listed character. A blank list returns the name
        /// unchanged.
        /// </summary>
        private static string RemoveInvalidChars(string charsToReplace, string documentFileName)
        {
            if (!string.IsNullOrWhiteSpace(charsToReplace))
            {
                foreach (var c in charsToReplace)
                {
                    documentFileName = documentFileName.Replace(c.ToString() ?? "", string.Empty);
                }
            }
            return documentFileName;
        }



        /// <summary>
        /// The number comes from the client record when ClientId is positive. Otherwise, or when
        /// that number is blank, it comes from the CompanyOrganizationvalreZa3 result. It may be
        /// "".
        /// </summary>
        private string GetExternalClientNumber()
        {
            var value = string.Empty;

            // 1) get from Client
            if (_documentContainer.Header.ClientId > 0)
            {
                // The client service is resolved from the IoC kernel only when the header carries
                // a positive client id.
                IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                Client client = clientService.Get(_documentContainer.Header.ClientId);

                if (client != null)
                {
                    value = client.ExternalNumber;
                }
            }

            // 2) get from SortingResult
            if (string.IsNullOrWhiteSpace(value))
            {
                var clientResult = _documentContainer.GetResultByInternalName("CompanyOrganizationvalreZa3");
                if (clientResult != null && !string.IsNullOrWhiteSpace(clientResult.Text))
                {
                    value = clientResult.Text;
                }
            }

            return value;
        }

        #endregion

    }
}
