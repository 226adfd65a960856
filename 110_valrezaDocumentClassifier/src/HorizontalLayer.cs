/*
 * Turns a top and a bottom percentage of page height into a full-width rectangular band on the
 * page image. The static CreateRegion takes the page size from a SinglePageResultReader. The
 * internal overload takes it from Dimension, so callers fill Dimension before calling it, as the
 * feature extractors do. ImageDimension only holds a width and a height, both starting at zero.
 */
using valreza.AF.Common.PageOcr;
using System;
using System.Drawing;

namespace valreza.DocumentClassifier
{
    [Serializable]
    public class HorizontalLayer
    {
        /// <summary>
        /// The defaults 0 and 100 make the band cover the whole page height.
        /// </summary>
        private int percentageTop = 0;
        private int percentageBottom = 100;

        public HorizontalLayer() {
            Dimension = new ImageDimension();
        }

        public int PercentageTop
        {
            get
            {
                return percentageTop;
            }
            set
            {
                percentageTop = value;
            }
        }

        public int PercentageBottom
        {
            get
            {
                return percentageBottom;
            }
            set
            {
                percentageBottom = value;
            }
        }

        /// <summary>
        /// Integer division truncates each edge before the subtraction. For example, ImageHeight
        /// 1000 with 10 and 90 gives top 100 and height 900 - 100 = 800. Nothing clamps the inputs,
        /// so a bottom below the top yields a negative height.
        /// </summary>
        public static Rectangle CreateRegion(int percentageTop, int percentageBottom , SinglePageResultReader reader) {

            int top = (reader.ImageHeight * percentageTop) / 100;
            int height = ((reader.ImageHeight * percentageBottom) / 100) - top;
            return new Rectangle(0, top, reader.ImageWidth, height);
        }

        public ImageDimension Dimension
        {
            set;
            get;
        }

        public override string ToString()
        {
            return "A dynamic horizontal layer on the image";
        }

        /// <summary>
        /// Same arithmetic as the static overload, but it reads Dimension. On a fresh
        /// ImageDimension both sizes are zero, so the result is an empty rectangle at the origin.
        /// </summary>
        internal Rectangle CreateRegion()
        {
            int top = (Dimension.ImageHeight * percentageTop) / 100;
            int height = ((Dimension.ImageHeight * percentageBottom) / 100) - top;
            return new Rectangle(0, top, Dimension.ImageWidth, height);
        }
    }

    public class ImageDimension
    {
        private int imageWidth = 0;
        private int imageHeight = 0;

        public int ImageWidth
        {
            get
            {
                return imageWidth;
            }
            set
            {
                imageWidth = value;
            }
        }

        public int ImageHeight
        {
            get
            {
                return imageHeight;
            }
            set
            {
                imageHeight = value;
            }
        }
    }
}
