using System;

namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Lerntools Auflistung
    /// </summary>
    public enum LearningToolAction
    {
        // ReSharper disable InconsistentNaming
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Start
        /// </summary>
        Start = 1,

        /// <summary>
        /// Abschluß
        /// </summary>
        Completion = 2,

        /// <summary>
        /// Einstellungen
        /// </summary>
        AdminSettings = 3,

        /// <summary>
        /// Workflow
        /// </summary>
        AdminWorkflow = 4,

        /// <summary>
        /// Das Lerntool für den Dokumenttyp
        /// </summary>
        DoctypeTraining = 5,

        /// <summary>
        /// Das Lerntool für die Übersicht der Dokumenttypen
        /// </summary>
        DoctypeOverview = 6,

        /// <summary>
        /// Das Lerntool für Felder
        /// </summary>
        FieldTraining = 7,

        /// <summary>
        /// Übersicht
        /// </summary>
        FieldOverview = 8,

        /// <summary>
        /// Lerntool LineItems
        /// </summary>
        LineItemTraining = 9,

        /// <summary>
        /// LineItemOverview
        /// </summary>
        LineItemOverview = 10,

        /// <summary>
        /// Lerntool DMS
        /// </summary>
        /// <remarks>
        /// Phasing out BL 28.074230
        /// </remarks>
        [Obsolete("CodeCleanup->Delete")]
        DmsTraining = 11,

        /// <summary>
        /// DmsClassification
        /// </summary>
        /// <remarks>
        /// Phasing out BL 28.074230
        /// </remarks>
        [Obsolete("CodeCleanup->Delete")]
        DmsClassification = 12,

        /// <summary>
        /// FileViewing
        /// </summary>
        FileViewing = 13,

        /// <summary>
        /// RuleOverview
        /// </summary>
        RuleOverview = 14,

        /// <summary>
        /// Regeln
        /// </summary>
        TrainingConfig = 15
        // ReSharper restore InconsistentNaming
    }
}
