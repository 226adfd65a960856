/*
 * Writes a small PNG to a temporary file, shows it in ViewerV8 at 100% zoom, and checks status,
 * page count and zoom factor. The finally block deletes the file even when an assertion fails.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using valreza.AF.Common.ImageViewer;
using valreza.ImageViewer.ExternalViewer;
using Xunit;

namespace valreza.ImageViewer.V8.Tests
{
  public class ViewerV8Tests
  {
    [Fact]
    public void DisplayFromFile_ShowsTheImageAtTheChosenZoom()
    {
      var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
      using (var bitmap = new Bitmap(40, 30)) bitmap.Save(path, ImageFormat.Png);
      try
      {
        using (var viewer = new ViewerV8())
        {
          // Zoom is chosen before display, and Zoom100 reads back as the factor 1.0.
          viewer.SetZoom(ZoomSetting.Zoom100);
          Assert.Equal(ImageStatus.OK, viewer.DisplayFromFile(path));
          Assert.Equal(1, viewer.PageCount);
          Assert.Equal(1.0, viewer.Zoom);
        }
      }
      finally { File.Delete(path); }
    }
  }
}
