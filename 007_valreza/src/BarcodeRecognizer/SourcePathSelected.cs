/*
 * Handler signature and event data reporting a chosen source path. The string is stored as given,
 * without validation.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void SourcePathSelectedEventHandler(object sender, SourcePathSelectedEventArgs e);

    public class SourcePathSelectedEventArgs : System.EventArgs
    {
        public SourcePathSelectedEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
