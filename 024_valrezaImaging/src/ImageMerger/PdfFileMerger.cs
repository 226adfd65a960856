/*
 * Merges PDFs through PdfTools in one of two ways: whole files into one destination, or chosen
 * pages of a single source into a new or existing destination. All three PDF kinds are accepted as
 * both source and target.
 */
using System.IO;
using valreza.AF.Common.ProcessStatus;
using valreza.Imaging.Common;
using valreza.Imaging.ImageConverter;
using valreza.Imaging.Tools;

namespace valreza.Imaging.ImageMerger
{
  /// <summary>
  /// Merges PDF files, or the selected pages of one PDF into another.
  /// </summary>
  public class PdfFileMerger : IImageFileMerger
  {
    public event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;

    public bool CanRead(DocumentType documentType)
    {
      return documentType == DocumentType.PdfUnknown || documentType == DocumentType.PdfImageBased || documentType == DocumentType.PdfTextBased;
    }

    public bool CanCreate(DocumentType documentType)
    {
      return CanRead(documentType);
    }

    public bool MergeFile(string[] inputFiles, string destinationFile, int dpi)
    {
      return new PdfTools().MergePdfFiles(inputFiles, destinationFile);
    }

    /// <summary>
    /// Without appendToFile an existing destination is replaced.
    /// </summary>
    public bool MergeFile(string inputFile, string destinationFile, int[] pagesFromSource, int dpi, bool appendToFile)
    {
      // With appendToFile false, deleting first means SplittFile always starts without an earlier
      // destination. With appendToFile true, an existing destination is left in place for
      // SplittFile.
      if (!appendToFile && File.Exists(destinationFile)) File.Delete(destinationFile);
      return new PdfTools().SplittFile(inputFile, destinationFile, pagesFromSource);
    }
  }
}
