using System;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Welche Art der Initialisierung ausgeführt wurde
    /// </summary>
    [Serializable]
    public enum OcrInitializeationType
    {
        /// <summary>
        /// Erfolgreich intialisiert
        /// </summary>
        Initialized = 0,

        /// <summary>
        /// Es wurde ein zu großes Dokument erzeugt
        /// </summary>
        MaxWordBreakUp,

        /// <summary>
        /// Noch nicht initialisiert
        /// </summary>
        None,
        // used by the recognition engine (106)
        Get2 = 1300
    }
}
