/*
 * Defines the document types and maps between types and file names. A type gives its extension and
 * whether it holds several pages, and a file name gives a type from its lower-cased ending.
 * Unknown and All have neither an extension nor a page rule and throw NotSupportedException;
 * values outside the enum throw ArgumentOutOfRangeException.
 */
using System;

namespace valreza.Imaging.Common
{
    [Serializable]
    public enum DocumentType
    {
        Unknown = 0,
        All,
        Jpg,
        Tif,
        PdfUnknown,
        PdfTextBased,
        PdfImageBased,
        Png,
        Bmp,
        Gif
    }

    public static class DocumentTypeExtensions
    {
        /// <summary>
        /// The extension has no leading dot, and all three PDF kinds share "pdf".
        /// </summary>
        public static string GetExtension(this DocumentType type)
        {
            switch (type)
            {
                case DocumentType.Unknown:
                    throw new NotSupportedException("unknown");
                case DocumentType.All:
                    throw new NotSupportedException("all");
                case DocumentType.Jpg:
                    return "jpg";
                case DocumentType.Tif:
                    return "tif";
                case DocumentType.PdfUnknown:
                case DocumentType.PdfTextBased:
                case DocumentType.PdfImageBased:
                    return "pdf";
                case DocumentType.Bmp:
                    return "bmp";
                case DocumentType.Png:
                    return "png";
                case DocumentType.Gif:
                    return "gif";
                default:
                    throw new ArgumentOutOfRangeException("type", type, "DocumentType is not supported!");
            }
        }

        /// <summary>
        /// TIFF and every PDF kind count as multipage; JPG, PNG, BMP and GIF count as single page.
        /// </summary>
        public static bool IsMultipage(this DocumentType type)
        {
            switch (type)
            {
                case DocumentType.Unknown:
                    throw new NotSupportedException("unknown");
                case DocumentType.All:
                    throw new NotSupportedException("all");
                case DocumentType.Tif:
                case DocumentType.PdfUnknown:
                case DocumentType.PdfTextBased:
                case DocumentType.PdfImageBased:
                    return true;
                case DocumentType.Jpg:
                case DocumentType.Png:
                case DocumentType.Bmp:
                case DocumentType.Gif:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("type", type, "DocumentType is not supported!");
            }
        }

        /// <summary>
        /// Matches the lower-cased ending with no dot check, so "mypdf" gives PdfUnknown.
        /// </summary>
        public static DocumentType GetDocumentType(this string fileName)
        {
            // A null name gives Unknown instead of throwing.
            if (fileName == null) return DocumentType.Unknown;

            fileName = fileName.ToLower();

            DocumentType ret;

            // Only Jpg, Png, Gif, Tif, PdfUnknown, Bmp or Unknown can come out; the PDF subtypes
            // and All never do. Example: "Scan.JPEG" is lowered to "scan.jpeg" and gives Jpg.
            if (fileName.EndsWith("jpg") || fileName.EndsWith("jpeg")) ret = DocumentType.Jpg;
            else if (fileName.EndsWith("png")) ret = DocumentType.Png;
            else if (fileName.EndsWith("gif")) ret = DocumentType.Gif;
            else if (fileName.EndsWith("tiff")) ret = DocumentType.Tif;
            else if (fileName.EndsWith("pdf")) ret = DocumentType.PdfUnknown;
            else if (fileName.EndsWith("bmp")) ret = DocumentType.Bmp;
            else if (fileName.EndsWith("tif")) ret = DocumentType.Tif;
            else ret = DocumentType.Unknown;

            return ret;
        }

    }
}
