using valreza.Imaging.Common;

namespace valreza.Imaging.ImageConverter
{
  public static class ImageTools
  {
    /// <summary>
    /// True for the file types that hold several pages and are read page by page as TIFF.
    /// </summary>
    public static bool CanBeMultipage(string fileName)
    {
      return fileName.GetDocumentType() == DocumentType.Tif;
    }
  }
}
