/*
 * Handler signature and event data for an error, identifying only the affected path and not an
 * exception or message.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void ErrorOccuredEventHandler(object sender, ErrorOccuredEventArgs e);

    public class ErrorOccuredEventArgs : System.EventArgs
    {
        public ErrorOccuredEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
