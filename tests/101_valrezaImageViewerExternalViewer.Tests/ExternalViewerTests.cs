/*
 * Tests the ExternalViewer base class through a subclass whose DisplayFromFile only records the
 * path and marks page 1 as changed. LoadFile must go through DisplayFromFile and pass on its
 * status. ClearChanges must empty ChangedPages in place, so a reference taken earlier sees the
 * list empty.
 */
using System.Collections.Generic;
using valreza.ImageViewer.ExternalViewer;
using Xunit;

namespace valreza.ImageViewer.ExternalViewer.Tests
{
  public class ExternalViewerTests
  {
    private class FileViewer : ExternalViewer
    {
      public readonly List<string> Displayed = new List<string>();

      public override ImageStatus DisplayFromFile(string filePath)
      {
        Displayed.Add(filePath);
        ChangedPages.Add(1);
        return ImageStatus.OK;
      }
    }

    [Fact]
    public void LoadFile_DisplaysThroughTheViewerAndReturnsItsStatus()
    {
      using (var viewer = new FileViewer())
      {
        Assert.Equal(ImageStatus.OK, viewer.LoadFile("page.tif"));
        Assert.Equal(new[] { "page.tif" }, viewer.Displayed);
      }
    }

    [Fact]
    public void ClearChanges_EmptiesTheSameChangedPagesList()
    {
      using (var viewer = new FileViewer())
      {
        viewer.LoadFile("page.tif");
        var pages = viewer.ChangedPages;
        viewer.ClearChanges();
        // Checks the list is the same instance, because replacing it would leave earlier holders
        // with stale pages.
        Assert.Same(pages, viewer.ChangedPages);
        Assert.Empty(viewer.ChangedPages);
      }
    }
  }
}
