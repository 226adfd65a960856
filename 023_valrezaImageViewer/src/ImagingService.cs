using System;
using System.Collections.Generic;
using System.Drawing;
using GdPicture14;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;

namespace valreza.ImageViewer
{
    /// <summary>
    /// Draws the OCR result of a document as an image ("OCR view"): one white TIFF page per OCR page, each word
    /// written black into its region, and reports each page that it has drawn.
    /// </summary>
    public class ImagingService
    {
        public delegate void CreationProgressEventHandler(object sender, CreationProgressEventArgs e);

        public event CreationProgressEventHandler OnCreationProgressEvent;

        public class CreationProgressEventArgs : EventArgs
        {
            public int CurrentPage { get; set; }

            public int AllPages { get; set; }
        }

        /// <summary>
        /// Writes the multi-page TIFF file; word regions are in twips and are placed by the page's resolution.
        /// </summary>
        public void CreateTifFile(IOcrPageCollection ocrPageCollection, string fileName)
        {
            var imaging = new GdPictureImaging();
            var ids = new List<int>();
            var pageNo = 0;
            foreach (var page in ocrPageCollection.OcrPages)
            {
                var dpiX = page.DpiX > 0 ? page.DpiX : 96;
                var dpiY = page.DpiY > 0 ? page.DpiY : 96;
                using (var bitmap = new Bitmap(Math.Max(1, page.ImageWidth), Math.Max(1, page.ImageHeight)))
                {
                    bitmap.SetResolution(dpiX, dpiY);
                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(Color.White);
                        foreach (var word in page.Words)
                        {
                            var region = word.ItemRegion.TwipsToPixel(dpiX, dpiY);
                            if (region.Width <= 0 || region.Height <= 0 || string.IsNullOrEmpty(word.Text)) continue;
                            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(1, region.Height * 0.7f), GraphicsUnit.Pixel))
                            {
                                graphics.DrawString(word.Text, font, Brushes.Black, region);
                            }
                        }
                    }
                    ids.Add(imaging.CreateGdPictureImageFromBitmap(bitmap));
                }
                if (ids.Count == 1)
                    imaging.TiffSaveAsMultiPageFile(ids[0], fileName, TiffCompression.TiffCompressionAUTO);
                else
                    imaging.TiffAddToMultiPageFile(ids[0], ids[ids.Count - 1]);

                pageNo++;
                OnCreationProgressEvent?.Invoke(this, new CreationProgressEventArgs { CurrentPage = pageNo, AllPages = ocrPageCollection.PageCount });
            }
            if (ids.Count > 0) imaging.TiffCloseMultiPageFile(ids[0]);
            ids.ForEach(id => imaging.ReleaseGdPictureImage(id));
        }
    }
}
