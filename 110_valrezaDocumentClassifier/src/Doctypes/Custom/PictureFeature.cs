/*
 * Derives at most one picture-layout feature for a page from its OCR picture zones, for a Bayes
 * classifier. ExtractFeatures runs three checks in a fixed order: a whole-page picture, then two
 * comparable pictures, then one big picture. It returns the first hit in a one-element list, or
 * null when there are no zones or no check matches. The checks read only the page's PictureZones
 * and image size. The extension methods at the end supply the area and aspect-ratio tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;

namespace valreza.DocumentClassifier.Doctypes.Custom
{
    [Serializable]
    sealed public class PictureFeature : ClassificationBase, IBayesFeatureExtractor
    {
        private static volatile PictureFeature instance = null;
        private static object m_lock = new object();
        private List<IBayesFeature> currentFeatures;
        private bool useSingleWord;
        private bool normalize;
        private bool useRegion = false;
        private PictureFeature()
        {
        }

        /// <summary>
        /// Returns a new instance on each call; the private constructor makes this the way to
        /// obtain one.
        /// </summary>
        public static PictureFeature getInstance()
        {
            return new PictureFeature();
        }

        public List<IBayesFeature> CurrentFeatures
        {
            get
            {
                return this.currentFeatures;
            }
            set
            {
                this.currentFeatures = value;
            }
        }

        /// <summary>
        /// Matches only when the page has exactly one picture zone and that zone is at least as
        /// tall and as wide as the image.
        /// </summary>
        private IBayesFeature CheckCompletePage(SinglePageResultReader singlePage)
        {
            if (singlePage.PictureZones.Count == 1)
            {
                if (singlePage.PictureZones[0].Height >= singlePage.ImageHeight && singlePage.PictureZones[0].Width >= singlePage.ImageWidth)
                {
                    return new BayesFeature(1, "PictureFeature:CompletePage");
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the zone with the largest width times height; on a tie the earliest zone in list
        /// order wins. Max throws on an empty list, so callers must ensure at least one zone, as
        /// ExtractFeatures does.
        /// </summary>
        private Rectangle GetBiggex(SinglePageResultReader singlePage)
        {
            var v = singlePage.PictureZones.Max(c => c.Width*c.Height);
            return singlePage.PictureZones.FirstOrDefault(c => c.Height * c.Width == v);
        }

        /// <summary>
        /// Tests the largest zone in stages, first by size plus aspect ratio, then by margin
        /// symmetry and margin thresholds, and returns null when no stage matches.
        /// </summary>
        private IBayesFeature CheckBigPicture(SinglePageResultReader singlePage)
        {
            Rectangle picture = GetBiggex(singlePage);
            bool vRecht = true;
            int left = picture.Left;
            int right = singlePage.ImageWidth - picture.Right;

            // Example on a 2480 x 3508 page: a 1500 x 1000 picture passes by width, since 1500 >
            // 1240, and passes Is2To3Format, since 1500 * 2 / 3 = 1000 equals its height.
            if ((picture.Height > singlePage.ImageHeight / 3 || picture.Width > singlePage.ImageWidth / 2) && (picture.Size.Is2To3Format() || picture.Size.Is3to4Format()))
            {
                // The margins are compared by IsSimilar with allowance left / 5. If that picture
                // sits at left 490, its right margin is 2480 - 1990 = 490, so it is
                // PerfectPicture; otherwise it is BigPicture.
                if (left.IsSimilar(right, left / 5))
                {
                    return new BayesFeature(1, "PictureFeature:PerfectPicture");
                }

                return new BayesFeature(1, "PictureFeature:BigPicture");
            }

            int top = picture.Y;

            // Pictures failing the ratio test go on only when a side margin is wider than a tenth
            // of the page width, which is 248 on a 2480-wide page.
            if (left > singlePage.ImageWidth / 10 || right > singlePage.ImageWidth / 10)
            {
                if (left.IsSimilar(right, picture.Width / 80) && (picture.Height > singlePage.ImageHeight / 3 && picture.Width > singlePage.ImageWidth / 2))
                {
                    return new BayesFeature(1, "PictureFeature:BigPicture");
                }

                if (left.IsSimilar(top, picture.Width / 15) && (picture.Height > singlePage.ImageHeight / 3 && picture.Width > singlePage.ImageWidth / 2))
                {
                    return new BayesFeature(1, "PictureFeature:BigPicture");
                }


                // Last fallback: the left margin exceeds a twentieth of the page width, and the
                // right and top margins each exceed a twentieth of the picture width.
                if (left > singlePage.ImageWidth / 20)
                {
                    if (right > picture.Width / 20)
                    {
                        if (top > picture.Width / 20)
                        {
                            // && binds tighter than ||, so this means height above a third of the
                            // page, or width above half the page together with height above a
                            // fifth.
                            if (picture.Height > singlePage.ImageHeight / 3 || picture.Width > singlePage.ImageWidth / 2 && picture.Height > singlePage.ImageHeight / 5)
                            {
                                return new BayesFeature(1, "PictureFeature:BigPicture");
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sorts zones by area, largest first; OrderByDescending is stable, so equal areas keep
        /// their list order.
        /// </summary>
        private IEnumerable<Rectangle> GetOrdered(SinglePageResultReader singlePage)
        {
            return singlePage.PictureZones.OrderByDescending(v => { var c = v; return c.Size.GetArea(); });
        }
        /// <summary>
        /// Needs two or more zones and compares the two largest. It returns null when the larger
        /// has over twice the area of the second: 600000 against 250000 fails, since 600000 &gt;
        /// 500000.
        /// </summary>
        private IBayesFeature CheckDoublePicture(SinglePageResultReader singlePage)
        {
            if (singlePage.PictureZones.Count > 1)
            {
                IEnumerable<Rectangle> ordered = GetOrdered(singlePage);

                Rectangle first = ordered.ElementAt(0);
                Rectangle second = ordered.ElementAt(1);


                // The allowances scale with the larger picture's height: a height of 1200 gives
                // diffTop 20 and diffVertical 10.
                int diffTop = first.Height / 60;
                int diffVertical = first.Height / 120;
                int area1 = first.GetArea();
                int area2 = second.GetArea();

                if (area1 > area2 * 2)
                {
                    return null;
                }

                // Pictures with both edges aligned use the looser allowance; a single aligned left
                // or right edge uses the tighter one. Every branch also requires the larger
                // picture to exceed a third of the page height or half of the page width.
                if (first.Left.IsSimilar(second.Left, diffTop) && first.Right.IsSimilar(second.Right, diffTop))
                {
                    if (first.Height > singlePage.ImageHeight / 3 || first.Width > singlePage.ImageWidth / 2)
                    {
                        return new BayesFeature(1, "PictureFeature:DoublePicture");
                    }
                }

                if (first.Left.IsSimilar(second.Left, diffVertical))
                {
                    if (first.Height > singlePage.ImageHeight / 3 || first.Width > singlePage.ImageWidth / 2)
                    {
                        return new BayesFeature(1, "PictureFeature:DoublePicture");
                    }
                }

                if (first.Right.IsSimilar(second.Right, diffVertical))
                {
                    if (first.Height > singlePage.ImageHeight / 3 || first.Width > singlePage.ImageWidth / 2)
                    {
                        return new BayesFeature(1, "PictureFeature:DoublePicture");
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The guard matters because GetBiggex and GetOrdered assume at least one zone. A single
        /// full-page zone must be caught before the size checks, and the two-picture check runs
        /// before the single-picture one.
        /// </summary>
        public List<IBayesFeature> ExtractFeatures(SinglePageResultReader document, bool learn)
        {

            if (document.PictureZones == null || document.PictureZones.Count == 0)
            {
                return null;
            }

            IBayesFeature result = CheckCompletePage(document);
            if (result != null)
            {
                return new List<IBayesFeature>() { result };
            }

            result = CheckDoublePicture(document);
            if (result != null)
            {
                return new List<IBayesFeature>() { result };
            }

            result = CheckBigPicture(document);
            if (result != null)
            {
                return new List<IBayesFeature>() { result };
            }

            return null;
        }

        public void Clear()
        {
            this.currentFeatures = null;
        }

        public void ShowRegion(IImageviewer viewer, SinglePageResultReader singlePage, Color color)
        {
            if (viewer == null || singlePage == null || singlePage.PictureZones == null || singlePage.PictureZones.Count == 0)
            {
                return;
            }
            Random rnd = new Random();

            int j = 0;
            foreach (Rectangle region in singlePage.PictureZones)
            {
                if (j != 0)
                {
                }
                j++;
            }
        }

        public bool UseSingleWord
        {
            get { return this.useSingleWord; }
            set { this.useSingleWord = value; }

        }

        public bool Normalize
        {
            get { return this.normalize; }
            set { this.normalize = value; }
        }

        public bool ExtractRegion
        {
            get { return this.useRegion; }
            set { this.useRegion = value; }
        }
    }

    public static class PictureExtensions
    {
        public static int GetArea(this Size size)
        {
            return size.Height * size.Width;
        }

        /// <summary>
        /// Integer check that width * 3 / 4 is near the height, with allowance height / 20: 1600 x
        /// 1200 gives 1200 against 1200 with allowance 60.
        /// </summary>
        public static bool Is3to4Format(this Size size)
        {
            if ((size.Width * 3 / 4).IsSimilar(size.Height, size.Height / 20))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same check for 3:2, with allowance height / 30: 1500 x 1000 gives 1000 against 1000
        /// with allowance 33.
        /// </summary>
        public static bool Is2To3Format(this Size size)
        {
            if ((size.Width * 2 / 3).IsSimilar(size.Height, size.Height / 30))
            {
                return true;
            }
            return false;
        }

    
    }
}
