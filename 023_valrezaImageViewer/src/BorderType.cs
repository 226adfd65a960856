/*
 * Names a border side: left, right, top, bottom, or none.
 */
namespace valreza.ImageViewer
{
    public enum BorderType
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }
}
