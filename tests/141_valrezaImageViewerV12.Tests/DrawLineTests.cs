/*
 * Draws the same line with one viewer on two temporary single-page TIFFs of different sizes, then
 * checks that the viewer holds the second file's page.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Xunit;

namespace valreza.ImageViewer.V12.Tests
{
  public class DrawLineTests
  {
    [Fact]
    public void LinesForAnotherFileAreDrawnOnThatFilesImage()
    {
      var first = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
      var second = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
      var pages = new List<Bitmap> { new Bitmap(40, 30), new Bitmap(60, 50) };
      try
      {
        using (var viewer = new ViewerV12())
        {
          viewer.CreateDummyFile(new List<Bitmap> { pages[0] }, 1, first);
          viewer.CreateDummyFile(new List<Bitmap> { pages[1] }, 1, second);
          var line = new Linie { Page = 1, Thickness = 1, Color = Color.Red };

          viewer.DrawLine(new List<Rectangle> { new Rectangle(1, 1, 10, 10) }, first, line, false);
          viewer.DrawLine(new List<Rectangle> { new Rectangle(1, 1, 10, 10) }, second, line, false);

          // 60 is the width of the second bitmap rather than the 40 of the first, so the second
          // DrawLine loaded its own file.
          Assert.Equal(60, viewer.PageWidth);
        }
      }
      finally
      {
        // The bitmaps are disposed after the viewer, and the files are deleted even when an assert
        // fails.
        pages.ForEach(p => p.Dispose());
        File.Delete(first);
        File.Delete(second);
      }
    }
  }
}
