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
        // the statistic service (063)
        Statistics = Statistic,
        Export,
        // used by the learning services (030)
        Complete = 8,
        Booking = 9,
        BookingDownload = 10,
        RabBooking = 11,
        Base = 12,
        Learning = 13,
        Simulation = 14,
        Validation = 15,
        // the address and lookup recognition (030)
        Training = 12,
        Import = 13,
        ScanWEF = 14,
        COMPANY = 15,
        BdeProcessing = 16,
        Scan = Capture,
        // used by the recognition engine (106)
        Batch = 1300,
        DMS = 1301,
        EDocument5 = 1302,
        EDocumentSorter = 1303,
        FreeForm = 1304,
        FreeFormWithPositional = 1305,
        Full = 1306,
        Manual = 1307,
        MultiDocument = 1308,
        Picture = 1309,
        PreAssigned = 1310,
        ScriptTraining = 1311,
        Scripting = 1312,
        Standard = 1313,
        TrainMode = 1314,
        _LearningOrCI = 1315,
        Undefined = Unknown,
        LearningTool = LearningPlugin,
        completion = Completion,
        realtime = Recognition,
        // used by the recognition engine (106): the recognition station of the server
        ServerRecognition = Recognition,
        // used by the recognition engine (106)
        DirectRecognition = 1316,
        OnlyFreeForm = 1317,
        Reprocessing = 1318,
        // used by the Jalretor clients (084)
        Watchfolder = 1319,
        Reimport = 1320,
        Migration = 1321,
        MaskRecognition = 1322,
        // used by the completion screen (116)
        Extraction = 1600,
        InteractiveCorrection = 1601,
        // used by the recognition station (078): a manager that no caller set to a special mode
        Normal = Unknown
    }
}
