using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using GdPicture14;
using System.IO;
using valreza.Imaging.Tools;

namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Class containing functionality to extract attached files from PDF files.
    /// </summary>
    public class PdfAttachmentExtractor
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PdfAttachmentExtractor));

        /// <summary>
        /// Gets the attachments.
        /// The file name is sanitized by removing invalid characters and converting Unicode hyphens to ASCII hyphens.
        /// In case of duplicate file names the actual name is prefixed with a counter to avoid errors in the archive.
        /// </summary>
        /// <param name="pdfFile">The PDf file to read attachments from.</param>
        /// <param name="supportedFileExtensions">The supported file extensions. Only these kind of extensions are returned from the PDF file.</param>
        /// <returns>List of attached files.</returns>
        public IList<(string OriginalFileName, byte[] Bytes)> GetAttachments(string pdfFile, IList<string> supportedFileExtensions)
        {
            if (string.IsNullOrWhiteSpace(pdfFile))
            {
                throw new ArgumentException("The path to the PDF file must not be empty.", nameof(pdfFile));
            }

            // The extension check ignores case, so ".PDF" passes.
            if (!pdfFile.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file must be a pdf file", nameof(pdfFile));
            }

            if (!File.Exists(pdfFile))
            {
                throw new FileNotFoundException("The PDF file was not found.", pdfFile);
            }

            IList<(string OriginalFileName, byte[] Bytes)> attachments = new List<(string OriginalFileName, byte[] Bytes)>();

            HashSet<string> listOfUniqueAttachments = new HashSet<string>();
            Dictionary<string, int> fileNameCounter = new Dictionary<string, int>();

            using (GdPicturePDF pdfDocument = new GdPicturePDF())
            {
                var loadFromFileStatus = pdfDocument.LoadFromFile(pdfFile, false);

                // An unloadable PDF gives an empty list rather than an exception.
                if (loadFromFileStatus != GdPictureStatus.OK)
                {
                    return attachments;
                }

                var embeddedFilesCount = pdfDocument.GetEmbeddedFileCount();
                if (pdfDocument.GetStat() != GdPictureStatus.OK || embeddedFilesCount <= 0)
                {
                    return attachments;
                }

                for (var fileIndex = 0; fileIndex < embeddedFilesCount; fileIndex++)
                {
                    var fileName = pdfDocument.GetEmbeddedFileName(fileIndex);
                    // Invalid characters are replaced with '_' before any path handling, so
                    // Path.GetFileName below does not throw on them.
                    if (fileName.ContainsInvalidFileNameChars())
                    {
                        _log.Warn($"The embedded file name contains invalid characters. " +
                                  $"FileName={fileName}.");

                        fileName = FileNameExtensions.ReplaceInvalidFileNameChars(fileName, '_');
                    }

                    // Workaround to replace Unicode hyphen to ASCII hyphen character
                    fileName = fileName.ReplaceUnicodeHyphensWithMinus();
                    
                    // Any directory part of the embedded name is dropped, so attachments cannot
                    // carry a path outward.
                    var fileNameWithoutPath = Path.GetFileName(fileName);
                    var fileExtension = Path.GetExtension(fileNameWithoutPath);

                    // only use supported filetypes so there won't  be any conversion error afterwards
                    if (supportedFileExtensions.Count > 0)
                    {
                        // An attachment is skipped when its extension, compared without case,
                        // matches no entry in the list.
                        if (supportedFileExtensions.All(supportedFileExtension =>
                                !string.Equals(supportedFileExtension, fileExtension,
                                    StringComparison.OrdinalIgnoreCase)))
                        {
                            continue;
                        }
                    }

                    if (pdfDocument.GetStat() != GdPictureStatus.OK)
                    {
                        continue;
                    }

                    var fileSize = pdfDocument.GetEmbeddedFileSize(fileIndex);
                    if (pdfDocument.GetStat() != GdPictureStatus.OK)
                    {
                        continue;
                    }

                    // The buffer is sized from the reported embedded size, and ExtractEmbeddedFile
                    // fills it by ref.
                    var bytes = new byte[fileSize];
                    var extractEmbeddedFileGdPictureStatus = pdfDocument.ExtractEmbeddedFile(fileIndex, ref bytes);
                    if (extractEmbeddedFileGdPictureStatus != GdPictureStatus.OK)
                    {
                        continue;
                    }

                    // Embedded PDFs that cannot be opened are dropped so that later processing
                    // does not fail on them.
                    if (fileExtension.Equals(".pdf", StringComparison.InvariantCultureIgnoreCase) &&
                        !GdPictureHelper.CanOpenPdf(bytes))
                    {
                        _log.Error($"Unable to open PDF attachment file. " +
                                  $"FileName={fileNameWithoutPath}, FileSize={fileSize}. " +
                                  $"The file may be corrupted or in an unsupported format.");

                        continue;
                    }

                    // Duplicates are found by SHA-256 of the content, so the same bytes under
                    // different names are kept only once, with the first name.
                    var hash = Convert.ToBase64String(SHA256.Create().ComputeHash(bytes));
                    if (!listOfUniqueAttachments.Add(hash))
                    {
                        // The same file might appear multiple times in an archive, skip duplicates
                        continue;
                    }

                    var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileNameWithoutPath);
                    var uniqueFileName = fileNameWithoutPath;

                    // The counter is keyed on the name without extension, so "a.pdf" then "a.txt"
                    // gives "a.pdf" and "a_2.txt"; a third "a.pdf" becomes "a_3.pdf".
                    if (fileNameCounter.ContainsKey(fileNameWithoutExtension))
                    {
                        fileNameCounter[fileNameWithoutExtension] += 1;
                        // The generated name is not itself registered, so a later attachment
                        // actually named "a_2.pdf" can collide with it.
                        uniqueFileName = $"{fileNameWithoutExtension}_{fileNameCounter[fileNameWithoutExtension]}" + fileExtension;
                    }
                    else
                    {
                        fileNameCounter[fileNameWithoutExtension] = 1;
                    }

                    attachments.Add((uniqueFileName, bytes));
                }

            }

            return attachments;
        }

        /// <summary>
        /// Creates the origin hint for an attachment file.
        /// </summary>
        /// <param name="originalFileOriginHint">The origin hint of the original PDF file.</param>
        /// <param name="attachmentFileName">The name of the attached file.</param>
        /// <returns>The origin hint in the form of "<em>{Filepath}#{AttachmentFileName}</em>".</returns>
        public string CreateOriginHintForAttachment(string originalFileOriginHint, string attachmentFileName)
        {
            // Example: "C:\in\doc.pdf" and "a.txt" give "C:\in\doc.pdf#a.txt".
            return originalFileOriginHint + "#" + attachmentFileName;
        }
    }
}
