/*
 * Writes a 40 by 30 PNG to a uniquely named temp file, opens it in ViewerV14, and checks the
 * returned status, the page count and the reported viewer type. The finally block deletes the file
 * even when an assertion fails.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using valreza.ImageViewer.ExternalViewer;
using Xunit;

namespace valreza.ImageViewer.V14.Tests
{
  public class ViewerV14Tests
  {
    [Fact]
    public void DisplayFromFile_LoadsAnImageAndReportsItsPages()
    {
      var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
      using (var bitmap = new Bitmap(40, 30)) bitmap.Save(path, ImageFormat.Png);
      try
      {
        using (var viewer = new ViewerV14())
        {
          Assert.Equal(ImageStatus.OK, viewer.DisplayFromFile(path));
          Assert.Equal(1, viewer.PageCount);
          Assert.Equal(ViewerType.GDPictureV14, viewer.ViewerType);
        }
      }
      finally { File.Delete(path); }
    }
  }
}
