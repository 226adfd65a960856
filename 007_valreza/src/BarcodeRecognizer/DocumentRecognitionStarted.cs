/*
 * Handler signature and event data signalling that recognition of a single file has begun. Only
 * the path is carried, with no timing.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void DocumentRecognitionStartedEventHandler(object sender, DocumentRecognitionStartedEventArgs e);

    public class DocumentRecognitionStartedEventArgs : System.EventArgs
    {
        public DocumentRecognitionStartedEventArgs(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }
}
