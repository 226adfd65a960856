/*
 * Holds one file of a document: its name, content bytes, row ids linking it to a parent file, OCR
 * XML per OCR type and pages keyed by number. File type and version live in private fields that
 * start as Unknown and change only through the Write methods or
 * ClassifyFileTypeAndFileTypeVersion. Classification goes by extension and parses the content only
 * for .xml files. IsXml judges by name alone, while IsClassifiedXml and IsRecognizableFile ask the
 * classified type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.CaptureThis.Common.Enums;

namespace valreza.Workflow.Core.Document
{
    /// <summary>
    /// One file of a document (original, attachment, readable representation) with its OCR results and pages.
    /// Files are linked by RowId/ParentRowId; a file with a parent is an attachment.
    /// </summary>
    [Serializable]
    public class DocumentContainerFile
    {
        private FileType _fileType = FileType.Unknown;
        private FileTypeVersion _fileTypeVersion = FileTypeVersion.Unknown;

        /// <summary>
        /// Gives no content and a fresh Guid as RowId; ParentRowId stays Guid.Empty, so the file is
        /// not an attachment until a parent id is set.
        /// </summary>
        public DocumentContainerFile(string fileName)
            : this(fileName, null, Guid.NewGuid())
        {
        }

        public DocumentContainerFile(string fileName, Guid rowId)
            : this(fileName, null, rowId)
        {
        }

        public DocumentContainerFile(string fileName, byte[] fileContent)
            : this(fileName, fileContent, Guid.NewGuid())
        {
        }

        /// <summary>
        /// Each of the other constructors chains here.
        /// </summary>
        public DocumentContainerFile(string fileName, byte[] fileContent, Guid rowId)
        {
            FileName = fileName;
            FileContent = fileContent;
            RowId = rowId;
        }

        public int Id { get; set; }
        public Guid RowId { get; set; }
        public Guid ParentRowId { get; set; }
        public string FileName { get; set; }
        public byte[] FileContent { get; set; }
        public string OriginHint { get; set; }
        public int PageCount { get; set; }
        public Dictionary<OcrType, byte[]> OcrXmlFiles { get; set; } = new Dictionary<OcrType, byte[]>();
        public Dictionary<int, DocumentPage> PageCollection { get; set; } = new Dictionary<int, DocumentPage>();
        public MultiPageResultReaderQuick MultiPageResultReaderQuick { get; set; }

        public string Extension
        {
            // Path.GetExtension keeps the leading dot and the case, so "Scan.PDF" gives ".PDF"; a
            // null FileName gives null.
            get { return Path.GetExtension(FileName); }
        }

        public bool IsAttachment
        {
            // Guid.Empty is the marker for having no parent.
            get { return ParentRowId != Guid.Empty; }
        }

        public string FullDetails
        {
            get { return $"Id={Id}, RowId={RowId}, ParentRowId={ParentRowId}, FileName={FileName}, FileType={_fileType}, FileTypeVersion={_fileTypeVersion}, OriginHint={OriginHint}, PageCount={PageCount}"; }
        }

        public FileType GetFileType()
        {
            return _fileType;
        }

        public void WriteFileType(FileType fileType)
        {
            _fileType = fileType;
        }

        public FileTypeVersion GetFileTypeVersion()
        {
            return _fileTypeVersion;
        }

        public void WriteFileTypeVersion(FileTypeVersion fileTypeVersion)
        {
            _fileTypeVersion = fileTypeVersion;
        }

        /// <summary>
        /// Sets the file type from the file's extension; an XML file that does not parse is CorruptedXml.
        /// Electronic invoice formats are told apart later by recognition.
        /// </summary>
        public void ClassifyFileTypeAndFileTypeVersion()
        {
            // Lower-casing lets ".PDF" match ".pdf", and a null extension becomes empty, which
            // falls to the default case and sets Unknown.
            switch ((Extension ?? string.Empty).ToLowerInvariant())
            {
                case ".pdf": WriteFileType(FileType.Pdf); break;
                case ".tif":
                case ".tiff": WriteFileType(FileType.TIFF); break;
                case ".csv": WriteFileType(FileType.Csv); break;
                case ".eml": WriteFileType(FileType.Eml); break;
                case ".welvorio": WriteFileType(FileType.Welvorio); break;
                case ".xml":
                    try
                    {
                        // Null content is loaded as an empty stream, which XmlDocument.Load
                        // rejects with an XmlException, so such a file ends as CorruptedXml.
                        using (var stream = new MemoryStream(FileContent ?? new byte[0]))
                        {
                            new System.Xml.XmlDocument().Load(stream);
                        }
                        WriteFileType(FileType.Xml);
                    }
                    catch (System.Xml.XmlException)
                    {
                        WriteFileType(FileType.CorruptedXml);
                    }
                    break;
                default: WriteFileType(FileType.Unknown); break;
            }
        }

        /// <summary>
        /// By name: every file ending in .xml counts, whatever its classified type.
        /// </summary>
        public bool IsXml()
        {
            // Goes by name only, so an .xml file whose content failed to parse still counts here.
            return string.Equals(Extension, ".xml", StringComparison.OrdinalIgnoreCase);
        }

        public bool IsClassifiedXml()
        {
            return _fileType.IsXmlFileType();
        }

        /// <summary>
        /// Image and PDF files that OCR and recognition can read.
        /// </summary>
        public bool IsRecognizableFile()
        {
            return _fileType.IsHumanReadable();
        }
    }
}
