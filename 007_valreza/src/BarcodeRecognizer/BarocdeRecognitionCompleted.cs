/*
 * Handler signature and event data for a finished recognition run over a directory. The values are
 * fixed when the object is constructed.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void BarocdeRecognitionCompletedEventHandler(object sender, BarocdeRecognitionCompletedEventArgs e);

    public class BarocdeRecognitionCompletedEventArgs : System.EventArgs
    {
        public BarocdeRecognitionCompletedEventArgs(string directory, long elapsedMilliseconds)
        {
            Directory = directory;
            ElapsedMilliseconds = elapsedMilliseconds;
        }

        public string Directory { get; private set; }
        /// <summary>
        /// Elapsed time in milliseconds, stored as passed without conversion.
        /// </summary>
        public long ElapsedMilliseconds { get; private set; }
    }
}
