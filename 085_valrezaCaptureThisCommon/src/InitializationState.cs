namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Stand der Initialisierung eines Formulars oder Controls.
    /// </summary>
    public enum InitializationState
    {
        NotInitialized,
        Initializing,
        Initialized,
        // used by the completion screens (130)
        Prepared,
        Ready = Initialized,
        // used by the Jalretor clients (084)
        NormalInitialization = Initializing,
        InitializeOk = Initialized,
        // used by the completion screen (116)
        Successful = Initialized,
        Completed = Initialized,
        Failed = 1600
    }
}
