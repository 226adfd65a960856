/*
 * Handler signature and event data reporting a chosen destination path, held as the raw string the
 * raiser passed.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void DestinationPathSelectedEventHandler(object sender, DestinationPathSelectedEventArgs e);

    public class DestinationPathSelectedEventArgs : System.EventArgs
    {
        public DestinationPathSelectedEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
