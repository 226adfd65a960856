namespace valreza.BarcodeRecognizer
{
    /// <summary>
    /// Handler shape for the profile saved event; details arrive in the event args.
    /// </summary>
    public delegate void ProfileSavedEventHandler(object sender, ProfileSavedEventArgs e);
}
