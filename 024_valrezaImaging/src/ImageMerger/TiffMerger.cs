using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.ProcessStatus;
using valreza.Imaging.Common;
using valreza.Imaging.ImageConverter;
using valreza.Imaging.Tools;

namespace valreza.Imaging.ImageMerger
{
  /// <summary>
  /// Merges TIFF files, or the selected pages (0 based) of one TIFF into another.
  /// </summary>
  public class TiffMerger : IImageFileMerger
  {
    public event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;

    public bool CanRead(DocumentType documentType)
    {
      return documentType == DocumentType.Tif;
    }

    public bool CanCreate(DocumentType documentType)
    {
      return documentType == DocumentType.Tif;
    }

    public bool MergeFile(string[] inputFiles, string destinationFile, int dpi)
    {
      TifSplitter.TiffMerge2(inputFiles, destinationFile);
      return true;
    }

    /// <summary>
    /// Without appendToFile an existing destination is replaced; without pages all pages are taken.
    /// </summary>
    public bool MergeFile(string inputFile, string destinationFile, int[] pagesFromSource, int dpi, bool appendToFile)
    {
      if (!appendToFile && File.Exists(destinationFile)) File.Delete(destinationFile);
      using (var splitter = new TifSplitter(inputFile))
      {
        if (pagesFromSource == null || pagesFromSource.Length == 0) pagesFromSource = Enumerable.Range(0, splitter.GetPageCount()).ToArray();
        splitter.SaveTiffPagesToFile(new Dictionary<string, int[]> { { destinationFile, pagesFromSource } }, appendToFile);
      }
      return true;
    }
  }
}
