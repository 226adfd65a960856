/*
 * Produces PDF output from TIF, BMP, JPG or PDF input. A source whose name ends in .pdf, in any
 * letter case, is copied unchanged to the target. Any other source is converted by
 * PdfTools.ConvertToPdf at settings.Dpi, and its progress events are forwarded through
 * OnProcessPercentStatusChanged.
 */
using System.IO;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using valreza.Imaging.Common;

namespace valreza.Imaging.ImageConverter
{
  public class ToPdfConverter : ImageConverterBase, IImageConverter
  {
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
      if (documentType == DocumentType.PdfImageBased) return true;
      if (documentType == DocumentType.PdfTextBased) return true;
      if (documentType == DocumentType.PdfUnknown) return true;
      return false;
    }

    public void Convert(ConversionSettings settings)
    {
      valreza.Imaging.Tools.PdfTools pdfTools = null;

      try
      {
        pdfTools = new valreza.Imaging.Tools.PdfTools();

        if (settings.SourceFileName.ToLower().EndsWith(".pdf"))
        {
          // File.Copy without overwrite throws if the target already exists. The DPI setting plays
          // no part in this branch.
          File.Copy(settings.SourceFileName, settings.TargetFileName);
        }
        else
        {
          using (new DisposableProcessPercentEvent(pdfTools, pdfTools_ProcessPercentStatusChanged))
          {
            pdfTools.ConvertToPdf(settings.SourceFileName, settings.TargetFileName, settings.Dpi);
          }
        }
      }
      finally
      {
     
      }
    }

    private void pdfTools_ProcessPercentStatusChanged(object sender, ProcessPercentStatusChangedEventArgs e)
    {
      OnProcessPercentStatusChanged(e.ProgressPercentage, e.Text);
    }

    /// <summary>
    /// Builds the zero-based page index list 0 to pageCount-1. For example, 3 gives {0, 1, 2} and 0
    /// gives an empty array.
    /// </summary>
    private static int[] GetPagesFromSourceToAdd(int pageCount)
    {
      var result = new int[pageCount];
      for (int i = 0; i < pageCount; i++)
      {
        result[i] = i;
      }
      return result;
    }

  }
}
