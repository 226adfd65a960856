/*
 * Writes a two-page TIFF through the viewer, displays it, pages forward and adds a region. It also
 * checks that a file that does not exist yields FileNotFound instead of an exception.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using valreza.ImageViewer.ExternalViewer;
using Xunit;

namespace valreza.ImageViewer.V12.Tests
{
  public class ViewerV12Tests
  {
    [Fact]
    public void DummyTiff_IsShownPagedAndTakesRegions()
    {
      var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
      var pages = new List<Bitmap> { new Bitmap(40, 30), new Bitmap(40, 30) };
      try
      {
        using (var viewer = new ViewerV12())
        {
          viewer.CreateDummyFile(pages, 2, path);

          Assert.Equal(ImageStatus.OK, viewer.DisplayFromFile(path));
          Assert.Equal(2, viewer.PageCount);
          viewer.DisplayNextPage();
          // One step forward from the first page reaches page 2 of 2.
          Assert.Equal(2, viewer.CurrentPage);
          viewer.AddRegion("Feld", 1, 1, 10, 5, ForegroundMixMode.Clear, Color.Red);
          Assert.Equal(1, viewer.RegionCount);
        }
      }
      finally
      {
        pages.ForEach(p => p.Dispose());
        File.Delete(path);
      }
    }

    [Fact]
    public void DisplayFromFile_MissingFile_ReportsFileNotFound()
    {
      using (var viewer = new ViewerV12())
      {
        // A freshly generated random name is never created, so the file does not exist.
        Assert.Equal(ImageStatus.FileNotFound, viewer.DisplayFromFile(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif")));
      }
    }
  }
}
