/*
 * Accepts any of the three PDF document types as input and only TIFF as output, and hands the
 * rendering to PdfTools with the source, target and resolution from the settings.
 */
using valreza.Imaging.Common;
using valreza.Imaging.Tools;

namespace valreza.Imaging.ImageConverter
{
  /// <summary>
  /// Renders the pages of a PDF into a TIFF file.
  /// </summary>
  public class PdfToTiffConverter : ImageConverterBase, IImageConverter
  {
    public bool CanRead(DocumentType documentType)
    {
      return documentType == DocumentType.PdfUnknown || documentType == DocumentType.PdfImageBased || documentType == DocumentType.PdfTextBased;
    }

    public bool CanCreate(DocumentType documentType)
    {
      return documentType == DocumentType.Tif;
    }

    public void Convert(ConversionSettings settings)
    {
      // A new PdfTools is created for each call, so separate conversions share no state.
      new PdfTools().ConvertPdfToTiff(settings.SourceFileName, settings.TargetFileName, settings.Dpi);
    }
  }
}
