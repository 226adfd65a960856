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
        TrainingConfig = 15,

        /// <summary>
        /// Dokumentenmonitor
        /// </summary>
        DocumentMonitor = 16,

        /// <summary>
        /// Anlegen eines DMS-Fingerprints
        /// </summary>
        Create = 17,

        /// <summary>
        /// Training
        /// </summary>
        Training = 18,

        /// <summary>
        /// Übersicht im Training
        /// </summary>
        TrainingOverview = 19,

        /// <summary>
        /// Training von Dokumenttyp und Absender
        /// </summary>
        TrainingDoctypeAndSupplier = 20,

        /// <summary>
        /// Übersicht von Dokumenttyp und Absender
        /// </summary>
        TrainingDoctypeAndSupplierOverview = 21,

        /// <summary>
        /// Training der Positionsdaten
        /// </summary>
        TrainingLineItems = 22,

        /// <summary>
        /// Übersicht der Positionsdaten
        /// </summary>
        TrainingLineItemsOverview = 23,

        /// <summary>
        /// Training des Empfängerteils der Adresse
        /// </summary>
        Training_AddressPartOfReceiver = 24,

        /// <summary>
        /// Training des Absenderteils der Adresse
        /// </summary>
        Training_AddressPartOfSender = 25,

        /// <summary>
        /// Regeln
        /// </summary>
        Rules = 26,

        /// <summary>
        /// Tabelle
        /// </summary>
        Table = 27,

        /// <summary>
        /// DMS-Tabelle
        /// </summary>
        DmsTable = 28,

        /// <summary>
        /// Training der Zeilen
        /// </summary>
        LinesTraining = 29,

        /// <summary>
        /// Verschieben im Bereich
        /// </summary>
        LearningMoveInRange = 30,

        /// <summary>
        /// Regelübersicht je Feld
        /// </summary>
        LearningToolPageRulesOverviewByField = 31,

        /// <summary>
        /// Regelübersicht des Felds
        /// </summary>
        FieldWorker_RuleOverview = 32,

        /// <summary>
        /// Import
        /// </summary>
        Import = 33,

        /// <summary>
        /// Statistik
        /// </summary>
        Statistic = 34,

        /// <summary>
        /// Laufendes Training
        /// </summary>
        RunTraining = 35,

        /// <summary>
        /// Unbekannt
        /// </summary>
        Unknown = 36
        // ReSharper restore InconsistentNaming
    }
}
