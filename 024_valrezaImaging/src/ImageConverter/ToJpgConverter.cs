/*
 * Turns TIF, BMP, JPG or PDF input into JPEG files. PDF sources are recognised by extension and
 * handed to PdfTools with the single Dpi value. Other sources go through FreeImage: a file that
 * ImageTools.CanBeMultipage accepts is split into one JPEG per page inside a folder named after
 * the target, and anything else is loaded and saved as one JPEG. Every FreeImage page passes
 * through ChangeDpi and SavePage, and the multi-page path reports progress after each page.
 */
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.Imaging.Common;
using FreeImageAPI;

namespace valreza.Imaging.ImageConverter
{
  public class ToJpgConverter : ImageConverterBase, IImageConverter
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(ToJpgConverter));

    public void Convert(ConversionSettings settings)
    {
      if (FileTools.IsExtension(settings.SourceFileName, "pdf"))
      {
        // The PDF branch uses the single Dpi value, while the FreeImage branch uses separate DpiX
        // and DpiY values.
        new valreza.Imaging.Tools.PdfTools().ConvertPdfToJpg(settings.SourceFileName, FileTools.SetExtensionTo(settings.TargetFileName, "jpg"), settings.Dpi);
      }
      else
      {
        ConvertToJpeg(settings.SourceFileName, FileTools.SetExtensionTo(settings.TargetFileName, "jpg"), settings.DpiX, settings.DpiY);
      }
    }

    public bool CanRead(DocumentType documentType)
    {
      if (documentType == DocumentType.Tif) return true;
      if (documentType == DocumentType.Bmp) return true;
      if (documentType == DocumentType.Jpg) return true;
      if (documentType == DocumentType.PdfImageBased) return true;
      if (documentType == DocumentType.PdfTextBased) return true;
      if (documentType == DocumentType.PdfUnknown) return true;
      return false;
    }

    public bool CanCreate(DocumentType documentType)
    {
      if (documentType == DocumentType.Jpg) return true;
      return false;
    }

    public void ConvertToJpeg(string sourcePath, string destinationPath, int newDpiX = 0, int newDpiY = 0)
    {
      if (ImageTools.CanBeMultipage(sourcePath))
      {
        ConvertMultiPageDocument(sourcePath, destinationPath, newDpiX, newDpiY);
      }
      else
      {
        ConvertSinglePageDocument(sourcePath, destinationPath, newDpiX, newDpiY);
      }
    }

    private void ConvertMultiPageDocument(string sourcePath, string destinationPath, int newDpiX, int newDpiY)
    {
      // The source is opened as a TIFF multi-page bitmap, not created and read-only, so it is not
      // written back. A null handle only logs an error, and no JPEG is produced.
      var srcCtx = FreeImage.OpenMultiBitmap(FREE_IMAGE_FORMAT.FIF_TIFF, sourcePath, false, true);
      if (srcCtx.IsNull)
      {
        _log.Error("Document is null!");
        return;
      }

      var pageCount = FreeImage.GetPageCount(srcCtx);
      for (int i = 0; i < pageCount; i++)
      {
        // The locked bitmap belongs to the multi-page handle, so only the clone stays usable for
        // ChangeDpi and saving after UnlockPage. Passing false to UnlockPage leaves the source
        // page unmodified.
        var pageBitmapLocked = FreeImage.LockPage(srcCtx, i);
        var pageBitmap = FreeImage.Clone(pageBitmapLocked); //copy before unlock!
        FreeImage.UnlockPage(srcCtx, pageBitmapLocked, false);

        ChangeDpi(pageBitmap, newDpiX, newDpiY);

        var directoryWithoutExt = Path.Combine(Path.GetDirectoryName(destinationPath), Path.GetFileNameWithoutExtension(destinationPath));
        // The folder part is the target path without its extension, and the target file name
        // without extension is the name prefix, followed by page index and count. Example: target
        // C:\out\scan.jpg, page 0 of 3 gives C:\out\scan\scan=0_3.jpg.
        var pageFilename = string.Format(@"{0}\{3}={1}_{2}.jpg", directoryWithoutExt, i, pageCount, Path.GetFileNameWithoutExtension(destinationPath));
        Directory.CreateDirectory(directoryWithoutExt);

        SavePage(pageFilename, newDpiX, newDpiY, pageBitmap);

        // The percentage is computed from the zero-based index before the page is counted as done.
        // With 4 pages it reports 0, 25, 50 and 75, and no 100 event is raised here.
        OnProcessPercentStatusChanged((double)i / (double)pageCount * 100, string.Format("Created: {0}", pageFilename));
      }

      FreeImage.CloseMultiBitmap(srcCtx);
    }

    private void ConvertSinglePageDocument(string sourcePath, string destinationPath, int newDpiX, int newDpiY)
    {
      // FIF_UNKNOWN lets LoadEx detect the format from the file itself.
      var fif = FREE_IMAGE_FORMAT.FIF_UNKNOWN;

      var pageBitmap = FreeImage.LoadEx(sourcePath, ref fif);

      SavePage(destinationPath, newDpiX, newDpiY, pageBitmap);
    }

    private void SavePage(string destinationPath, int newDpiX, int newDpiY, FIBITMAP page)
    {
      var fformat = FREE_IMAGE_FORMAT.FIF_JPEG;
      ChangeDpi(page, newDpiX, newDpiY);
      // The final true makes SaveEx unload the bitmap after saving, so the page handle must not be
      // used afterwards. Colour is forced to 24 bpp with 4:2:2 chroma subsampling.
      FreeImage.SaveEx(ref page, destinationPath, fformat, FREE_IMAGE_SAVE_FLAGS.JPEG_SUBSAMPLING_422, FREE_IMAGE_COLOR_DEPTH.FICD_24_BPP, true);
    }

  }
}
