using System;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Workflow.Services.Stations.Input
{
    /// <summary>
    /// Keeps the names of imported files within the profile's length: a longer name is refused, or
    /// the file and the files beside it with the same name are renamed to the shortened name.
    /// </summary>
    public class FileNameLengthCheck
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileNameLengthCheck));

        /// <summary>
        /// Counts the name without its extension; a length of 0 or less turns the check off.
        /// </summary>
        public void CheckForFileNameLength(ref FileInfo fileInfo, int maxFileNameLength, bool denyOnFileNameLengthMismatch)
        {
            string baseName = Path.GetFileNameWithoutExtension(fileInfo.Name);
            if (maxFileNameLength <= 0 || baseName.Length <= maxFileNameLength)
            {
                return;
            }

            if (denyOnFileNameLengthMismatch)
            {
                throw new OperationCanceledException($"Der Dateiname '{fileInfo.Name}' ist länger als {maxFileNameLength} Zeichen!");
            }

            string newBaseName = Path.GetFileNameWithoutExtension(FileNameTools.GetNextFreeFilename(fileInfo.DirectoryName, baseName.Substring(0, maxFileNameLength) + fileInfo.Extension));
            foreach (var file in fileInfo.GetRelatedFiles())
            {
                File.Move(file, Path.Combine(fileInfo.DirectoryName, newBaseName + Path.GetExtension(file)));
            }

            string newFileName = Path.Combine(fileInfo.DirectoryName, newBaseName + fileInfo.Extension);
            File.Move(fileInfo.FullName, newFileName);
            _log.InfoFormat("Filename {0} renamed to {1}!", fileInfo.Name, newBaseName + fileInfo.Extension);
            fileInfo = new FileInfo(newFileName);
        }
    }
}
