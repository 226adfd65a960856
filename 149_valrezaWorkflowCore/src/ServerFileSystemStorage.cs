/*
 * Stores workflow documents as compressed container files on the server's file system, one file
 * per document, processing step and tracking id. SaveDocument writes the current step,
 * PrepareDocument copies the newest container into the next step's folder, LoadDocument reads it
 * back from there, and FinalizeDocument only checks that it exists. Initialize must run before any
 * of them, because every path starts at the root folder it reads from the settings. Failures are
 * logged, stored in LastError and reported as false. WriteFieldsToStoragePath and DeleteDocument
 * are the exceptions: they let exceptions through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Storage.StorageLocationBuilder;
using valreza.Workflow.Core.Util;

namespace valreza.Workflow.Core
{
    /// <summary>
    ///     InternalStorage im Dateisystem des Servers. Ein Dokument liegt unter
    ///     {InternalStorageRootLocation}\{StorageLocation}\{DocumentId}\metadata\{Schritt}\{TrackingId}\DocumentContainer.bin,
    ///     der Container gepackt über PayloadHelper. Eine leere StorageLocation wird beim Speichern aus der DocumentId gebildet ("XX\YY").
    /// </summary>
    public class ServerFileSystemStorage : InternalStorage
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServerFileSystemStorage));
        private const string ContainerFileName = "DocumentContainer.bin";
        private readonly IStorageLocationBuilder _storageLocationBuilder = new StorageLocationBuilderByDocumentId();
        private string _rootLocation;

        public ServerFileSystemStorage(WorkflowFullConfigData configData)
        {
            _name = "ServerFileSystemStorage";
            WorkflowFullConfigData = configData;
        }

        public override void Initialize(Dictionary<string, string> settings, WorkflowFullConfigData configData)
        {
            // The base runs first. A missing, null or empty root setting throws ArgumentException,
            // so a storage without a root never reaches the file operations.
            base.Initialize(settings, configData);
            if (settings == null || !settings.TryGetValue(WorkflowKeyConstants.InternalStorageRootLocation, out _rootLocation) || string.IsNullOrEmpty(_rootLocation))
                throw new ArgumentException("Setting " + WorkflowKeyConstants.InternalStorageRootLocation + " is missing", "settings");
        }

        private string GetDocumentPath(string location, string docid)
        {
            // A null location is treated as empty, which puts the document folder directly under
            // the root.
            return Path.Combine(_rootLocation, location ?? string.Empty, docid);
        }

        private string GetStepPath(DocumentHeader header, int processingStep)
        {
            return Path.Combine(GetDocumentPath(header.StorageLocation, header.DocumentId.ToString()), "metadata", processingStep.ToString());
        }

        /// <summary>
        /// Der zuletzt geschriebene Container des Schritts, oder null (dann ist LastError gesetzt).
        /// </summary>
        private string FindContainerFile(DocumentHeader header, int processingStep)
        {
            var stepPath = GetStepPath(header, processingStep);
            // The search covers every tracking-id subfolder of the step, and the most recently
            // written container wins when several exist.
            var file = Directory.Exists(stepPath)
                ? Directory.GetFiles(stepPath, ContainerFileName, SearchOption.AllDirectories).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault()
                : null;
            // LastError is set here, so callers that return false on null need not set it
            // themselves.
            if (file == null) LastError = new FileNotFoundException("Document not found in storage", Path.Combine(stepPath, ContainerFileName));
            return file;
        }

        /// <summary>
        /// Der Header des Aufrufers bleibt (Id, StorageLocation, ItemizedMemberList), nicht angeforderte Daten werden entfernt.
        /// </summary>
        public override bool LoadDocument(ref DocumentContainer docInOut, int curProcessingStepIn, List<string> validNamesForAlternativeLoading)
        {
            try
            {
                var file = FindContainerFile(docInOut.Header, curProcessingStepIn);
                if (file == null) return false;
                // The file is unpacked with PayloadHelper's default engine. A file that does not
                // hold a DocumentContainer makes the cast throw, which the catch reports as false.
                var stored = (DocumentContainer)PayloadHelper.CompressedBytesToObject(File.ReadAllBytes(file), PayloadHelper.GetDefault(), true);
                stored.Header = docInOut.Header;
                DocumentContainerTransferHelper.PrepareDocumentContainer(stored);
                docInOut = stored;
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                LastError = ex;
                return false;
            }
        }

        public override bool SaveDocument(DocumentContainer docIn, int curProcessingStepIn)
        {
            try
            {
                if (string.IsNullOrEmpty(docIn.Header.StorageLocation))
                    docIn.Header.StorageLocation = _storageLocationBuilder.CreateStoragePathDirectory(docIn);
                // The arguments go in the order tracking id, step, location, document id, matching
                // WriteFieldsToStoragePath's parameters. A repeated save with the same step and
                // tracking id overwrites the earlier file.
                WriteFieldsToStoragePath(docIn, docIn.Header.TrackingId.ToString(), curProcessingStepIn.ToString(), docIn.Header.StorageLocation, docIn.Header.DocumentId.ToString());
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                LastError = ex;
                return false;
            }
        }

        /// <summary>
        /// Im Dateisystem ist nach SaveDocument nichts mehr abzuschließen: true, wenn der Schritt gespeichert ist.
        /// </summary>
        public override bool FinalizeDocument(DocumentHeader docHeaderIn, int curProcessingStepIn)
        {
            // A missing container also sets LastError through FindContainerFile.
            return FindContainerFile(docHeaderIn, curProcessingStepIn) != null;
        }

        /// <summary>
        /// Kopiert den neuesten Container des aktuellen Schritts in den nächsten Schritt, damit die nächste Station ihn dort lädt.
        /// </summary>
        public override bool PrepareDocument(DocumentHeader docHeaderIn, int curProcessingStepIn, int nextProcessingStepIn)
        {
            try
            {
                var file = FindContainerFile(docHeaderIn, curProcessingStepIn);
                if (file == null) return false;
                // When both steps are equal nothing is copied, but the container must still exist.
                if (curProcessingStepIn == nextProcessingStepIn) return true;
                var target = Path.Combine(GetStepPath(docHeaderIn, nextProcessingStepIn), docHeaderIn.TrackingId.ToString());
                Directory.CreateDirectory(target);
                // The copy keeps the current tracking id as its folder and overwrites a container
                // already copied there.
                File.Copy(file, Path.Combine(target, ContainerFileName), true);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                LastError = ex;
                return false;
            }
        }

        public override void WriteFieldsToStoragePath(DocumentContainer docIn, string trackingid, string stepdir, string location, string docid)
        {
            var path = Path.Combine(GetDocumentPath(location, docid), "metadata", stepdir, trackingid);
            var bytes = docIn.ObjectToCompressedBytes();
            // Checked before the directory is created, so a failed serialization leaves no empty
            // folder behind.
            if (bytes == null) throw new InvalidOperationException("Document " + docid + " could not be serialized");
            Directory.CreateDirectory(path);
            File.WriteAllBytes(Path.Combine(path, ContainerFileName), bytes);
        }

        /// <summary>
        /// Löscht den Dokumentordner und den dann leeren StorageLocation-Ordner; ein fehlender Ordner ist kein Fehler.
        /// </summary>
        public override void DeleteDocument(DocumentHeader docHeaderIn)
        {
            var documentPath = GetDocumentPath(docHeaderIn.StorageLocation, docHeaderIn.DocumentId.ToString());
            if (Directory.Exists(documentPath)) Directory.Delete(documentPath, true);
            var locationPath = Path.GetDirectoryName(documentPath);
            // Only the immediate parent is removed, and only when it is empty and is not the root.
            // The delete is not recursive, so other documents' folders there are never touched.
            if (locationPath != _rootLocation && Directory.Exists(locationPath) && !Directory.EnumerateFileSystemEntries(locationPath).Any())
                Directory.Delete(locationPath, false);
        }
    }
}
