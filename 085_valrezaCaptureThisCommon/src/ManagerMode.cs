namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// In welchem Programm oder Modus ein Dokument erkannt bzw. bearbeitet wird.
    /// </summary>
    public enum ManagerMode
    {
        Unknown = 0,

        /// <summary>
        /// Erkennung aus dem Trainings-Plugin (Lernwerkzeug)
        /// </summary>
        LearningPlugin,
        Capture,
        QuickIndex,
        Recognition,
        Completion,
        Statistic,
        Export,
    }
}
