using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace valreza.SplitThis.Imaging
{
    /// <summary>
    /// Splits an import document (PDF, TIFF or JPG) into PDF files: each target file gets the given
    /// pages (index 0 is the first page). PDFsharp writes the PDFs.
    /// </summary>
    public class ImageSplitter : IDisposable
    {
        private readonly string _filePath;
        private readonly PdfDocument _pdf;
        private readonly Image _image;
        private string _logMessage = "";

        public ImageSplitter(string filePath)
        {
            _filePath = filePath;
            if (Path.GetExtension(filePath).ToLower() == ".pdf")
                _pdf = PdfReader.Open(filePath, PdfDocumentOpenMode.Import);
            else
                _image = Image.FromFile(filePath);
        }

        public int PageCount => _pdf != null ? _pdf.PageCount : _image.GetFrameCount(FrameDimension.Page);

        /// <summary>
        /// Writes one PDF per entry. With append an existing target keeps its pages and the new ones
        /// follow them. Pages that do not exist are named in logMsg.
        /// </summary>
        public void SplitFile(Dictionary<string, int[]> pages, bool append, out string logMsg)
        {
            logMsg = "";
            foreach (var target in pages)
            {
                var document = append && File.Exists(target.Key) ? PdfReader.Open(target.Key, PdfDocumentOpenMode.Modify) : new PdfDocument();
                foreach (int pageIndex in target.Value)
                {
                    if (pageIndex < 0 || pageIndex >= PageCount)
                    {
                        logMsg += string.Format("Seite {0} existiert nicht in {1}. ", pageIndex + 1, _filePath);
                        continue;
                    }
                    if (_pdf != null)
                        document.AddPage(_pdf.Pages[pageIndex]);
                    else
                        AddImagePage(document, pageIndex);
                }
                document.Save(target.Key);
                document.Close();
            }
            _logMessage += logMsg;
        }

        private void AddImagePage(PdfDocument document, int pageIndex)
        {
            _image.SelectActiveFrame(FrameDimension.Page, pageIndex);
            // A TIFF without resolution tags counts as 72 dpi.
            float dpiX = _image.HorizontalResolution > 0 ? _image.HorizontalResolution : 72;
            float dpiY = _image.VerticalResolution > 0 ? _image.VerticalResolution : 72;
            using (var frame = new Bitmap(_image.Width, _image.Height, PixelFormat.Format24bppRgb))
            using (var stream = new MemoryStream())
            {
                using (var g = Graphics.FromImage(frame))
                    g.DrawImage(_image, 0, 0, _image.Width, _image.Height);
                frame.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var page = document.AddPage();
                page.Width = XUnit.FromPoint(_image.Width * 72.0 / dpiX);
                page.Height = XUnit.FromPoint(_image.Height * 72.0 / dpiY);
                using (var xImage = XImage.FromStream(stream))
                using (var gfx = XGraphics.FromPdfPage(page))
                    gfx.DrawImage(xImage, 0, 0, page.Width.Point, page.Height.Point);
            }
        }

        public string GetLogMessage()
        {
            return _logMessage;
        }

        public void Dispose()
        {
            _pdf?.Dispose();
            _image?.Dispose();
        }
    }
}
