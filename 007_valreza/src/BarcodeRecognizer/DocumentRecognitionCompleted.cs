/*
 * Handler signature and event data for one document's finished recognition, pairing its file path
 * with the elapsed time the raiser measured.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void DocumentRecognitionCompletedEventHandler(object sender, DocumentRecognitionCompletedEventArgs e);

    public class DocumentRecognitionCompletedEventArgs : System.EventArgs
    {
        public DocumentRecognitionCompletedEventArgs(string filePath, long elapsedMilliseconds)
        {
            FilePath = filePath;
            ElapsedMilliseconds = elapsedMilliseconds;
        }

        public string FilePath { get; private set; }
        /// <summary>
        /// Milliseconds, as supplied.
        /// </summary>
        public long ElapsedMilliseconds { get; private set; }
    }
}
