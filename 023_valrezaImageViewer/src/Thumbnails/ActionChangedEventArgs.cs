/*
 * A handler delegate plus an event-args type that carries no data.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void ActionChangedEventHandler(object sender, ActionChangedEventArgs e);

    public class ActionChangedEventArgs : System.EventArgs
    {
    }
}
