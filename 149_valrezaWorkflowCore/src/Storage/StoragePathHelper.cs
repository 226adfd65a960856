using System;
using System.IO;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Paths of a document's files in the file-system storage: root location, the document's
    /// storage location, its id, then the file (as ServerFileSystemStorage lays out a document).
    /// </summary>
    public class StoragePathHelper
    {
        private string _rootLocation;

        public void Initialize(string rootLocation)
        {
            if (string.IsNullOrEmpty(rootLocation)) throw new ArgumentNullException(nameof(rootLocation));
            _rootLocation = rootLocation;
        }

        public string GetDocumentPath(string storageLocation, string documentId)
        {
            if (_rootLocation == null) throw new InvalidOperationException("StoragePathHelper is not initialized!");
            return Path.Combine(_rootLocation, storageLocation ?? string.Empty, documentId);
        }

        /// <summary>
        /// The full path of the file; with createDirectory the document's folder is created.
        /// </summary>
        public string GetDocumentFilePath(string fileName, string storageLocation, string documentId, bool createDirectory)
        {
            var documentPath = GetDocumentPath(storageLocation, documentId);
            if (createDirectory) Directory.CreateDirectory(documentPath);
            return Path.Combine(documentPath, fileName);
        }

        /// <summary>
        /// Looks for the storage path (without its drive) on every ready drive; a folder that holds
        /// a folder named as the profile is taken first, else the first one with subfolders. Without
        /// a find the path comes back unchanged.
        /// </summary>
        public static string SearchStoragePath(string storagePath, string profileDisplayName)
        {
            var relativePath = storagePath.Substring(Path.GetPathRoot(storagePath).Length);
            string firstFound = null;
            foreach (var drive in DriveInfo.GetDrives())
            {
                if (!drive.IsReady) continue;
                var candidate = Path.Combine(drive.RootDirectory.FullName, relativePath);
                if (!Directory.Exists(candidate) || Directory.GetDirectories(candidate).Length == 0) continue;
                if (!string.IsNullOrEmpty(profileDisplayName) && Directory.Exists(Path.Combine(candidate, profileDisplayName)))
                    return candidate;
                firstFound = firstFound ?? candidate;
            }
            return firstFound ?? storagePath;
        }
    }
}
