/*
 * Checks that merging a list holding just one three-frame TIFF writes a TIFF that still has all
 * three frames.
 */
using System.Drawing.Imaging;
using valreza.Imaging.ImageMerger;
using Xunit;

namespace valreza.Imaging.Tests
{
    public partial class ImagingTests
    {
        [Fact]
        public void MergingASingleTiffKeepsAllItsPages()
        {
            Assert.True(new TiffMerger().MergeFile(new[] { Tiff("three.tif", 3) }, PathOf("merged.tif"), 72));

            using (var merged = System.Drawing.Image.FromFile(PathOf("merged.tif")))
                Assert.Equal(3, merged.GetFrameCount(FrameDimension.Page));
        }
    }
}
