/*
 * Hands the source name, target name and DPI to PdfTools and forwards that tool's progress as this
 * converter's own progress events while the conversion runs.
 */
using valreza.AF.Common.ProcessStatus;
using valreza.Imaging.Common;
using valreza.Imaging.Tools;

namespace valreza.Imaging.ImageConverter
{
  /// <summary>
  /// Writes every page of a TIFF file into one PDF.
  /// </summary>
  public class TiffToPdfConverter : ImageConverterBase, IImageConverter
  {
    public bool CanRead(DocumentType documentType)
    {
      return documentType == DocumentType.Tif;
    }

    public bool CanCreate(DocumentType documentType)
    {
      return documentType == DocumentType.PdfUnknown || documentType == DocumentType.PdfImageBased || documentType == DocumentType.PdfTextBased;
    }

    public void Convert(ConversionSettings settings)
    {
      var pdfTools = new PdfTools();
      // The subscription lives only for the using block, so progress from this PdfTools instance
      // is forwarded only during this one conversion.
      using (new DisposableProcessPercentEvent(pdfTools, (s, e) => OnProcessPercentStatusChanged(e.ProgressPercentage, e.Text)))
      {
        pdfTools.ConvertTiffToPdf(settings.SourceFileName, settings.TargetFileName, settings.Dpi);
      }
    }
  }
}
