/*
 * Defines an event delegate whose arguments carry an orientation number and file name, both fixed
 * at construction, plus a second delegate whose arguments carry a twips flag.
 */
namespace valreza.ImageViewer
{
    public delegate void ChangedOrientationEventHandler(object sender, ChangedOrientationEventArgs e);

    public class ChangedOrientationEventArgs : System.EventArgs
    {
        public ChangedOrientationEventArgs(int orientation, string fileName)
        {
            Orientation = orientation;
            FileName = fileName;
        }

        /// <summary>
        /// Stored as given, without any range check.
        /// </summary>
        public int Orientation { get; }

        public string FileName { get; }
    }

    public delegate void ConvertTwipsChangedEventHandler(object sender, ConvertTwipsChangedEventHandlerArgs args);
}
