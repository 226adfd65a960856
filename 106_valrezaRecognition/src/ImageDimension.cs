/*
 * Holds an image's width and height as two integer properties that store whatever value is set,
 * without any checks.
 */
namespace valreza.Recognition
{
    public class ImageDimension
    {
        private int imageWidth;

        public int ImageWidth
        {
            get { return imageWidth; }
            set { imageWidth = value; }
        }
        private int imageHeight;

        public int ImageHeight
        {
            get { return imageHeight; }
            set { imageHeight = value; }
        }
    }
}
