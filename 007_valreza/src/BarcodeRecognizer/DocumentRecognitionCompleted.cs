namespace valreza.BarcodeRecognizer
{
    /// <summary>
    /// Handler shape for the document recognition completed event; the sender is whatever object
    /// raises it.
    /// </summary>
    public delegate void DocumentRecognitionCompletedEventHandler(object sender, DocumentRecognitionCompletedEventArgs e);
}
