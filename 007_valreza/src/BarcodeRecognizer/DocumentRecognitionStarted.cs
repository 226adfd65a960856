namespace valreza.BarcodeRecognizer
{
    /// <summary>
    /// Handler shape for the document recognition started event; details arrive in the event args.
    /// </summary>
    public delegate void DocumentRecognitionStartedEventHandler(object sender, DocumentRecognitionStartedEventArgs e);
}
