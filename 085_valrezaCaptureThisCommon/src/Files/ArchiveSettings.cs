using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Files
{
    /// <summary>
    /// What to fetch of a batch from the archive, where to put it and how it went.
    /// </summary>
    [Serializable]
    public class ArchiveSettings
    {
        public ArchiveSettings(string destinationPath, string batchId, string profileName, OcrType ocrType)
        {
            DestinationPath = destinationPath;
            BatchId = batchId;
            ProfileName = profileName;
            OcrType = ocrType;
        }

        public string DestinationPath { get; set; }
        public string BatchId { get; set; }
        public string ProfileName { get; set; }
        public string CustomerId { get; set; }
        public OcrType OcrType { get; set; }
        public bool GetImageFile { get; set; } = true;
        public FileStatusInArchive FileStatusInArchive { get; set; }
        public string ShortFileName { get; set; }
        public List<string> ShortFileNames { get; set; } = new List<string>();
        public List<string> OcrDestinationPaths { get; set; } = new List<string>();
        /// <summary>
        /// The OCR type of each fetched file, by the file's row id.
        /// </summary>
        public Dictionary<Guid, OcrType> OcrFileOcrTypes { get; set; }
    }
}
