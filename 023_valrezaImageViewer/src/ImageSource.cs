/*
 * Lists the possible origins of image content; its default value is Unknown.
 */
namespace valreza.ImageViewer
{
    public enum ImageSource
    {
        Unknown,
        Image,
        Ocr,
        Xml,
        Txt,
        Generated
    }
}
