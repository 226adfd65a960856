/*
 * Handler signature and event data announcing a recognition run over a directory, with a count
 * supplied by the raiser.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void BarocdeRecognitionStartedEventHandler(object sender, BarocdeRecognitionStartedEventArgs e);

    public class BarocdeRecognitionStartedEventArgs : System.EventArgs
    {
        public BarocdeRecognitionStartedEventArgs(string directory, int count)
        {
            Directory = directory;
            Count = count;
        }

        public string Directory { get; private set; }
        /// <summary>
        /// Not checked, so zero or negative values pass through.
        /// </summary>
        public int Count { get; private set; }
    }
}
