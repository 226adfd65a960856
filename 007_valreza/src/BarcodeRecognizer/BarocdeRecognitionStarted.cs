namespace valreza.BarcodeRecognizer
{
    /// <summary>
    /// Handler shape for the barcode recognition started event; details arrive in the event args.
    /// </summary>
    public delegate void BarocdeRecognitionStartedEventHandler(object sender, BarocdeRecognitionStartedEventArgs e);
}
