/*
 * Lists the four sides on which a panel can be placed.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public enum PanelLocation
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
