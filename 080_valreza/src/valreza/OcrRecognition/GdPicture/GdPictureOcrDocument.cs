/*
 * Opens the image file once, then for each page selects it, runs OCR on it and converts every
 * word's pixel box to twips using that page's own resolution. The word arrays of all pages are
 * collected into one MultiPageResultReader. The image handle is released in the finally block,
 * whether the loop finishes or throws.
 */
using System;
using System.Linq;
using valreza.AF.Common.PageOcr;

namespace valreza.OcrRecognition.GdPicture
{
    /// <summary>
    /// Runs the GdPicture OCR over every page of an image file and gives the words of each page as
    /// an OCR result (regions in twips).
    /// </summary>
    public class GdPictureOcrDocument
    {
        /// <summary>
        /// Both objects come from the caller and may be reused across calls; this class releases
        /// only the image that RunOcr creates.
        /// </summary>
        private readonly GdPicture14.GdPictureImaging _imaging;
        private readonly GdPicture14.GdPictureOCR _ocr;

        public GdPictureOcrDocument(GdPicture14.GdPictureImaging imaging, GdPicture14.GdPictureOCR ocr)
        {
            _imaging = imaging;
            _ocr = ocr;
        }

        /// <summary>dpi is used where the image names no resolution.</summary>
        public MultiPageResultReader RunOcr(string imageFileName, int dpi)
        {
            int imageId = _imaging.CreateGdPictureImageFromFile(imageFileName);
            // A zero id is treated as a failed load, and GetStat supplies the library's status for
            // the exception message.
            if (imageId == 0)
            {
                throw new InvalidOperationException("Can not open " + imageFileName + ": " + _imaging.GetStat());
            }

            try
            {
                var result = new MultiPageResultReader();
                int pageCount = _imaging.GetPageCount(imageId);
                for (int page = 1; page <= pageCount; page++)
                {
                    _imaging.SelectPage(imageId, page);
                    // Resolutions are rounded to whole dpi, so 299.7 becomes 300; a value of zero
                    // or less falls back to the dpi argument.
                    int dpiX = (int)Math.Round(_imaging.GetHorizontalResolution(imageId));
                    int dpiY = (int)Math.Round(_imaging.GetVerticalResolution(imageId));
                    dpiX = dpiX > 0 ? dpiX : dpi;
                    dpiY = dpiY > 0 ? dpiY : dpi;

                    _ocr.SetImage(imageId);
                    var resultId = _ocr.RunOCR();
                    var words = Enumerable.Range(0, _ocr.GetWordCount(resultId)).Select(i =>
                    {
                        var box = _ocr.GetWordBoundingBox(resultId, i);
                        var item = new OcrItem { Text = _ocr.GetWordValue(resultId, i), Page = page };
                        // The conversion is value * 1440 / dpi with integer division. A box at X =
                        // 300 px on a 300 dpi page gives 1440 twips (one inch), and 301 px gives
                        // 1444 after truncation.
                        item.Region = new System.Drawing.Rectangle(box.X * 1440 / dpiX, box.Y * 1440 / dpiY, box.Width * 1440 / dpiX, box.Height * 1440 / dpiY);
                        return item;
                    }).ToArray();

                    result.OcrPages.Add(new SinglePageResultReader
                    {
                        Page = page,
                        DpiX = dpiX,
                        DpiY = dpiY,
                        ImageWidth = _imaging.GetWidth(imageId) * 1440 / dpiX,
                        ImageHeight = _imaging.GetHeight(imageId) * 1440 / dpiY,
                        Words = words
                    });
                }
                return result;
            }
            finally
            {
                _imaging.ReleaseGdPictureImage(imageId);
            }
        }
    }
}
