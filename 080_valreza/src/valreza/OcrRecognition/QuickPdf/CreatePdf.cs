/*
 * Builds a PDF from bitmaps with the QuickPdf library, one page per bitmap, each image encoded to
 * PNG bytes and drawn at the bitmap's pixel size. The library is unlocked in the constructor, and
 * CreatePdfFile writes nothing when that unlock did not succeed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.OcrRecognition.QuickPdf.QuickPDFDLL0726;

namespace valreza.OcrRecognition.QuickPdf
{
    /// <summary>
    /// The error flag of Obsolete makes any use of this class fail to compile.
    /// </summary>
    [Obsolete("Bitte melden falls noch verwendet wird!", true)]
    public class CreatePdf
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreatePdf));

        private readonly PDFLibrary qp = new PDFLibrary("QuickPDFDLL0726.dll");

        public CreatePdf()
        {
            qp.UnlockKey(@"QUICKPDF_LICENSE_KEY_0726");
        }

        public void CreatePdfFile(List<Bitmap> bitmaps, string fileName)
        {
            if (qp.Unlocked() == 1)
            {
                int iPageCount = 1;
                foreach (var bitmap in bitmaps)
                {
                    qp.SetOrigin(1);
                    qp.NewPage();
                    qp.SelectPage(iPageCount);
                    qp.AddImageFromString(ToByteArray(bitmap), 1);
                    qp.DrawImage(1, 1, bitmap.Width, bitmap.Height);
                    iPageCount++;
                }

                qp.SaveToFile(fileName);
            }
        }

        /// <summary>
        /// Wandelt ein Bild in ein Byte-Array um
        /// </summary>
        public byte[] ToByteArray(object obj)
        {
            // Null yields null, and any object that is not an Image throws NotSupportedException
            // carrying its type name.
            if (obj == null)
                return null;
            var image = obj as Image;
            if (image == null)
                throw new NotSupportedException(obj.GetType().FullName);
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
