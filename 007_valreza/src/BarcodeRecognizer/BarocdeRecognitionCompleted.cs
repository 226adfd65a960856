namespace valreza.BarcodeRecognizer
{
    /// <summary>
    /// Handler shape for the barcode recognition completed event; the sender is whatever object
    /// raises it.
    /// </summary>
    public delegate void BarocdeRecognitionCompletedEventHandler(object sender, BarocdeRecognitionCompletedEventArgs e);
}
