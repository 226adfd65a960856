/*
 * Converts TIF, BMP or JPG images into 1-bit TIFF files, either by plain colour-depth reduction or
 * by Bayer 4x4 dithering, with optional rescaling and DPI change. The settings-based Convert uses
 * Dpi for both axes with no dithering or resizing, and the shorter overloads pass zeros, which
 * disable resizing. Sources that ImageTools.CanBeMultipage accepts are copied page by page into a
 * new multi-page TIFF with CCITT Group 4 compression, reporting progress per page. Other sources
 * are loaded once and saved as a single TIFF.
 */
using System.IO;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Imaging.Common;
using FreeImageAPI;

namespace valreza.Imaging.ImageConverter
{
  public class ToTifConverter : ImageConverterBase, IImageConverter
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(ToTifConverter));

    public void Convert(ConversionSettings settings)
    {
      ConvertToMonochromeTif(settings.SourceFileName, settings.TargetFileName, false, settings.Dpi, settings.Dpi);
    }

    public bool CanRead(DocumentType documentType)
    {
      if (documentType == DocumentType.Tif) return true;
      if (documentType == DocumentType.Bmp) return true;
      if (documentType == DocumentType.Jpg) return true;
      return false;
    }

    public bool CanCreate(DocumentType documentType)
    {
      if (documentType == DocumentType.Tif) return true;
      return false;
    }


    public void ConvertToMonochromeTif(string sourcePath, string destinationPath, bool useDithering)
    {
      ConvertToMonochromeTif(sourcePath, destinationPath, useDithering, 0, 0, 0, 0);
    }

    public void ConvertToMonochromeTif(string sourcePath, string destinationPath, bool useDithering, int newDpiX, int newDpiY)
    {
      ConvertToMonochromeTif(sourcePath, destinationPath, useDithering, 0, 0, newDpiX, newDpiY);
    }

    public void ConvertToMonochromeTif(string sourcePath, string destinationPath, bool useDithering, int newSizeX, int newSizeY, int newDpiX, int newDpiY)
    {
      if (ImageTools.CanBeMultipage(sourcePath))
        ConvertMultipageToMonochrome(sourcePath, destinationPath, useDithering, newSizeX, newSizeY, newDpiX, newDpiY);
      else
        ConvertSinglepageToMonochrome(sourcePath, destinationPath, useDithering, newSizeX, newSizeY, newDpiX, newDpiY);
    }

    private void ConvertMultipageToMonochrome(string sourcePath, string destinationPath, bool useDithering, int newSizeX, int newSizeY, int newDpiX, int newDpiY)
    {
      // The target is opened as create-new and not read-only so pages can be appended, while the
      // source is opened read-only. If either handle is null, an OperationCanceledException stops
      // the work before any page is processed.
      var dstCtx = FreeImage.OpenMultiBitmap(FREE_IMAGE_FORMAT.FIF_TIFF, destinationPath, true, false);
      var srcCtx = FreeImage.OpenMultiBitmap(FREE_IMAGE_FORMAT.FIF_TIFF, sourcePath, false, true);

      if (dstCtx.IsNull || srcCtx.IsNull)
      {
        throw new System.OperationCanceledException("Source or Target is null");
      }

      var pageCount = FreeImage.GetPageCount(srcCtx);

      for (int page = 0; page < pageCount; page++)
      {
        var pageBitmap = FreeImage.LockPage(srcCtx, page);
        ConvertPage(useDithering, newSizeX, newSizeY, newDpiX, newDpiY, srcCtx, dstCtx, pageBitmap);
        // Progress comes from the zero-based index before the page counts as done, so 5 pages
        // report 0, 20, 40, 60 and 80.
        OnProcessPercentStatusChanged((double)page / (double)pageCount * 100, string.Format("Created: Page {0}/{1} for File: {2}", page, pageCount, destinationPath));
      }

      // Pages appended to the target are only written to disk when it is closed, here with
      // TIFF_CCITTFAX4 flags.
      FreeImage.CloseMultiBitmap(dstCtx, FREE_IMAGE_SAVE_FLAGS.TIFF_CCITTFAX4);
      FreeImage.CloseMultiBitmap(srcCtx);
    }

    private void ConvertPage(bool useDithering, int newSizeX, int newSizeY, int newDpiX, int newDpiY, FIMULTIBITMAP source, FIMULTIBITMAP target, FIBITMAP page)
    {
      ChangeDpi(page, newDpiX, newDpiY);

      // Resizing needs both dimensions to be positive. A request of 800 by 0 keeps the original
      // size.
      if (newSizeX > 0 && newSizeY > 0)
      {
        var resizedPage = FreeImage.Rescale(page, newSizeX, newSizeY, FREE_IMAGE_FILTER.FILTER_BILINEAR);
        // The dithered or depth-reduced page is a new bitmap. After AppendPage adds it to the
        // target, it is unloaded together with the rescaled intermediate.
        var monochromePage = useDithering ? FreeImage.Dither(resizedPage, FREE_IMAGE_DITHER.FID_BAYER4x4) : FreeImage.ConvertColorDepth(resizedPage, FREE_IMAGE_COLOR_DEPTH.FICD_01_BPP);

        FreeImage.AppendPage(target, monochromePage);
        FreeImage.UnloadEx(ref monochromePage);
        FreeImage.UnloadEx(ref resizedPage);
      }
      else
      {
        var monochromePage = useDithering ? FreeImage.Dither(page, FREE_IMAGE_DITHER.FID_BAYER4x4) : FreeImage.ConvertColorDepth(page, FREE_IMAGE_COLOR_DEPTH.FICD_01_BPP);
        FreeImage.AppendPage(target, monochromePage);
        FreeImage.UnloadEx(ref monochromePage);
      }

      // The locked source page is released only after all derived bitmaps are built. Passing false
      // leaves the source file as it was.
      FreeImage.UnlockPage(source, page, false);
    }

    private void ConvertSinglepageToMonochrome(string sourcePath, string destinationPath, bool useDithering, int newSizeX, int newSizeY, int newDpiX, int newDpiY)
    {
      var fif = FREE_IMAGE_FORMAT.FIF_UNKNOWN;

      var bitmap = FreeImage.LoadEx(sourcePath, ref fif);
      // Once LoadEx has detected the input format, fif is reused as the output format, so every
      // single-page result is saved as TIFF whatever the input was.
      fif = FREE_IMAGE_FORMAT.FIF_TIFF;

      ChangeDpi(bitmap, newDpiX, newDpiY);

      if (newSizeX > 0 && newSizeY > 0)
      {
        _log.Info("Resize Image");
        var resized = FreeImage.Rescale(bitmap, newSizeX, newSizeY, FREE_IMAGE_FILTER.FILTER_BILINEAR);
        // With dithering, the Bayer result is saved with default TIFF flags. Without it, SaveEx
        // converts to 1 bpp, applies CCITT Group 4 compression and, through its final true,
        // unloads the bitmap it was given.
        if (useDithering)
        {
          var dithered = FreeImage.Dither(resized, FREE_IMAGE_DITHER.FID_BAYER4x4);
          FreeImage.SaveEx(dithered, destinationPath, fif);
          FreeImage.UnloadEx(ref dithered);
        }
        else
          FreeImage.SaveEx(ref resized, destinationPath, fif, FREE_IMAGE_SAVE_FLAGS.TIFF_CCITTFAX4, FREE_IMAGE_COLOR_DEPTH.FICD_01_BPP, true);

        FreeImage.UnloadEx(ref resized);
      }
      else
      {
        if (useDithering)
        {
          var dithered = FreeImage.Dither(bitmap, FREE_IMAGE_DITHER.FID_BAYER4x4);
          FreeImage.SaveEx(dithered, destinationPath, fif);
          FreeImage.UnloadEx(ref dithered);
        }
        else
          FreeImage.SaveEx(ref bitmap, destinationPath, fif, FREE_IMAGE_SAVE_FLAGS.TIFF_CCITTFAX4, FREE_IMAGE_COLOR_DEPTH.FICD_01_BPP, true);
      }
      FreeImage.UnloadEx(ref bitmap);
    }


  }
}
