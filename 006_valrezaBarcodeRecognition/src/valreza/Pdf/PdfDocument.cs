using System;

namespace valreza.Pdf
{
    /// <summary>
    /// A PDF document opened by PdfReader; PDFsharp holds its content.
    /// </summary>
    public class PdfDocument : IDisposable
    {
        internal PdfDocument(PdfSharp.Pdf.PdfDocument document)
        {
            Document = document;
        }

        internal PdfSharp.Pdf.PdfDocument Document { get; private set; }

        public int PageCount => Document.PageCount;

        public void Dispose()
        {
            Document.Dispose();
        }
    }
}

namespace valreza.Pdf.IO
{
    public enum PdfDocumentOpenMode
    {
        Import
    }

    public static class PdfReader
    {
        public static PdfDocument Open(string path, PdfDocumentOpenMode openMode)
        {
            return new PdfDocument(PdfSharp.Pdf.IO.PdfReader.Open(path, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import));
        }
    }
}
