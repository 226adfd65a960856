/*
 * Writes a document container's document into a fixed temp subfolder below a given directory, and
 * later deletes that file. GetFileInfoFromTempExport creates the subfolder when needed, writes the
 * file through DocumentFileExportHelper and keeps its FileInfo in a field. DeleteFile works from
 * that field, so it has to be called later on the same instance. Both methods log errors instead
 * of throwing them.
 */
using valreza.AF.Common.Logging;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System;
using System.IO;

namespace valreza.DatexAmadeus.Export;

internal class FileExplorerHandler
{
    private Profile _profile;
    private DocumentContainer _documentContainer;
    private string _directoryName;
    /// <summary>
    /// Stays null until an export has produced a file name; DeleteFile depends on it.
    /// </summary>
    private FileInfo? _fileInfo;
    private static readonly ILog _log = LogManager.GetLogger(typeof(FileExplorerHandler));

    public FileExplorerHandler(Profile profile, DocumentContainer documentContainer, string directoryName)
    {
        _profile = profile;
        _documentContainer = documentContainer;
        _directoryName = directoryName;
    }

    internal FileInfo GetFileInfoFromTempExport()
    {
        string fileExportRootDirectoryName = "DocuwareTemp";

        string rootDocuwareTempDirectoryName = Path.Combine(_directoryName, fileExportRootDirectoryName);

        try
        {
            if (!Directory.Exists(rootDocuwareTempDirectoryName))
            {
                Directory.CreateDirectory(rootDocuwareTempDirectoryName);
            }
            DocumentFileExportHelper documentFileExportHelper = new(_profile, _documentContainer);
            // The returned path is stored below and is the file that DeleteFile removes.
            string fileName = documentFileExportHelper.WriteDocument(rootDocuwareTempDirectoryName, null, null);
            _fileInfo = new FileInfo(fileName);

            if (!_fileInfo.Exists)
            {
                // Thrown only to reach the catch below, which logs it; the field then still holds
                // a FileInfo for the missing file.
                throw new OperationCanceledException("File " + fileName + " is not created!");
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex);
            _log.Error("Probleme beim ermittlen des Namens der Datei die temprär exportiert wird für den Upload an Docuware.");
        }

        // Can be null when the export failed before the assignment, or a FileInfo whose file does
        // not exist.
        return _fileInfo;
    }

    /// <summary>
    /// Delete the file exported temporary for Docuware
    /// </summary>
    internal void DeleteFile()
    {
        string? filename = "";
        try
        {
            if (_fileInfo == null)
            {
                // Calling this before an export only logs an error; nothing is deleted.
                throw new Exception("Fileinfo ist nicht vorhanden. Diese sollte vom Upload noch vorhanden sein");
            }
            filename = _fileInfo.FullName;
            if (File.Exists(_fileInfo.FullName))
            {
                File.Delete(_fileInfo.FullName);
                _log.Debug(_fileInfo.FullName + " erfolgreich gelöscht");
            }
            else
            {
                // A file that is already gone is logged as an error, and the caller gets no
                // exception.
                throw new FileNotFoundException("Datei " + filename + " konnte nicht gefunden werden");
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex);
            _log.Error("Probleme beim löschen der Datei " + filename + ".");
        }
    }
}
