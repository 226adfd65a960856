namespace valreza.Workflow.Core
{
    /// <summary>
    /// The different station types are defined here. Any workstation must use one of these station types
    /// </summary>
    [System.Serializable]
    public enum StationType2
    {
        /// <summary>
        /// Zero is the default for an unset station.
        /// </summary>
        Undefined = 0,
        Input = 1,
        Ocr = 2,
        Recognition = 3,
        Completion = 4,
        Export = 5,
        /// <summary>
        /// Value 6 is an ordinary station type.
        /// </summary>
        Prüfung = 6,
        /// <summary>
        /// Custom is 88, so the values run 0–6 and then 88, with nothing in between.
        /// </summary>
        Custom = 88,
        /// <summary>
        /// Station types of the workflow dispatcher; OCR names Ocr.
        /// </summary>
        RemoteIndexing = 89,
        Validation = 90,
        Verification = 91,
        Archiv = 92,
        /// <summary>
        /// The document monitor, which the supervisor (071) never tells to reload its settings.
        /// </summary>
        Monitor = 93,
        // used by the station monitor (116)
        PackageOpenStation = 94
    }
}
