/*
 * Names what gave a field value its validity, one fixed number per member, with German DisplayName
 * texts mostly on the lower numbers. Numbers 0–20 and 30–75 are the general reasons, and the
 * higher blocks at 1100, 1200, 1300–1315, 1400–1415, 1500–1506, 1600–1602 and 1700 each belong to
 * single callers. Many names also occur in RecognitionSource, but the numbers do not line up: Ocr
 * is 64 here and 42 there, and DmsFingerprint is 42 here and 84 there, so mapping between the two
 * goes by name.
 */
using System;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Recognition
{
    // Quelle der Validitaet
    [Serializable]
    public enum ValiditySource
    {
        /// <summary>
        /// Unknown is 0, so an unassigned field reads as Unknown, unlike RecognitionSource, where 0
        /// is SenderTraining.
        /// </summary>
        [DisplayName("Unbekannt")]
        Unknown= 0,

        /// <summary>
        /// The members that share this Obsolete note (None, Skript, Learning, CaptureIntelligence,
        /// Lookup, Import, Completion, Recognition, NewValidations, StandardMerger,
        /// CurrencyValidation, PostProcessing) still hold their numbers from 1 to 17, so existing
        /// values keep their names; writing them only raises compiler warnings.
        /// </summary>
        [Obsolete("Not sure, discuss with MM/TS")]
        [DisplayName("Keine")]
        None = 1,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Freiform")]
        Skript = 2,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Training")]
        Learning = 3,

        /// <summary>
        /// DataBase and DataBaseComparisonExact are both 4, as Fuzzy and DataBaseComparisonFuzzy
        /// are both 9, so the obsolete name and the new one are the same value and ToString may
        /// return either.
        /// </summary>
        [Obsolete("Use DataBaseComparisonExact")] 
        [DisplayName("Datenbank")]
        DataBase = 4,
        [DisplayName("DataBaseComparisonExact")]
        DataBaseComparisonExact = 4,

        [DisplayName("Validierung")]
        Calculation = 5,

        [DisplayName("Benutzer")]
        User = 6,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Berechnung")]
        CaptureIntelligence = 7,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Lookup-Regel")]
        Lookup = 8,

        [Obsolete("Use DataBaseComparisonFuzzy")] 
        [DisplayName("Unscharf")]
        Fuzzy = 9,
        [DisplayName("DataBaseComparisonFuzzy")]
        DataBaseComparisonFuzzy = 9,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Import")]
        Import = 10,

        [DisplayName("Format")]
        Format = 11,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Erfassung")]
        Completion = 12,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Erkennung")]
        Recognition = 13,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Neue Validierung")]
        NewValidations = 14,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("StandardMerger")]
        StandardMerger = 15,

        [Obsolete("Not sure, discuss with MM/TS")]
        [DisplayName("Währungsvalidierung")]
        CurrencyValidation = 16,

        [Obsolete("Not sure, discuss with MM/TS")] 
        [DisplayName("Erkennung-PostProcessing")]
        PostProcessing = 17,

        [DisplayName("Wenn-Dann-Regeln")]
        RulesEngine = 18,

        [DisplayName("Empfängererkennung")]
        ReceiverRecognition = 19,

        [DisplayName("Absendererkennung")]
        SenderRecognition = 20,

        /// <summary>
        /// The numbers jump from 20 to 30, so 21–29 belong to no member.
        /// </summary>
        [DisplayName("XML-Standardmapping")]
        XmlDefaultMapping = 30,

        [DisplayName("XML-Validierung")]
        XmlValidation = 31,

        [DisplayName("XML-Training")]
        XmlTraining = 32,

        /// <summary>
        /// From XmlDefaultMapping at 30, the numbers run without a gap up to Validation at 75.
        /// </summary>
        [DisplayName("Validierungswert")]
        ValidationValue = 33,
        [DisplayName("Export")]
        Export = 34,
        [DisplayName("Belegprüfung")]
        RuleCheck = 35,
        // used by the CI services (136)
        [DisplayName("Heuristik")]
        Heuristic = 36,
        [DisplayName("Regelprüfung")]
        RuleParser = 37,
        [DisplayName("Intern")]
        Internal = 38,
        [DisplayName("ERP")]
        ERP = 39,
        [DisplayName("Profil-Korrektur")]
        CorrectedByProfile = 40,
        [DisplayName("Externe Validierung")]
        ExternalValidation = 41,
        // used by the DMS fingerprint recognition (119)
        [DisplayName("DMS-Fingerprint")]
        DmsFingerprint = 42,
        /// <summary>
        /// From MultipleLocations on, members carry no DisplayName, except New at the end.
        /// </summary>
        MultipleLocations = 43,
        SafeMatch = 44,
        // used by the learning services (030)
        Auto = 45,
        CaptureThisMasterData = 46,
        DefaultValueSource = 47,
        Factualcheck = 48,
        InsertPixierWorkerAdress = 49,
        LearningField = 50,
        LineItemData = 51,
        Matching = 52,
        NoSource = 53,
        ReExamined = 54,
        RecognizedOrganisationvalreZa = 55,
        Rule = 56,
        SkippedByConfiguration = 57,
        SpecialFormat = 58,
        SupplierId = 59,
        UnsafeManuallySet = 60,
        // used by the completion services (124)
        Copy = 61,
        TrusteeCalculation = 62,
        FieldContextSnippet = 63,
        Ocr = 64,
        // used by the completion screens (130)
        CompletionCode = 65,
        CompletionProcessExpert = 66,
        DataEntry = 67,
        DataGrid_TextChanged = 68,
        FC_LookupValidator = 69,
        Init = 70,
        /// <summary>
        /// Manual is 71 here, while RecognitionSource.Manual is 1399.
        /// </summary>
        Manual = 71,
        RecognitionCode = 72,
        Reset = 73,
        TextChanged = 74,
        Validation = 75,
        // used by the recognition engine (106)
        Background = 1300,
        CaptureThis = 1301,
        Computed = 1302,
        Evaluation = 1303,
        ExportCardArchiveKeywordValue = 1304,
        ExternalDocumentContainerService = 1305,
        Fingerprint = 1306,
        Keywords = 1307,
        KeywordsPlusFingerprint = 1308,
        NoValidation = 1309,
        TotalValidation = 1310,
        UserDefinedField = 1311,
        UserRecognition = 1312,
        UserTraining = 1313,
        ValidationStrict = 1314,
        ValueList = 1315,
        // used by the recognition engine (106): line items, amounts, validations
        AfterSchedulerProcessing = 1400,
        Analyzer = 1401,
        CurrencyDiscovery = 1402,
        Dictionary = 1403,
        Formal = 1404,
        Formatting = 1405,
        InvoiceDetector = 1406,
        LineItemValidity = 1407,
        MergeResults = 1408,
        MissingAmountRecognition = 1409,
        Other = 1410,
        RowContentRegex = 1411,
        RuleApi = 1412,
        Validator = 1413,
        // used by the recognition engine (106)
        Mapping = 1200,
        // used by the recognition engine (106), core classes
        ValidationBlock = 1100,
        // used by the nscale plug-in (064)
        ImplicitSafetyCheck = 1414,
        /// <summary>
        /// ImplicitSafetyCheck and SourceCode continue the 1400 block at 1414 and 1415, right after
        /// Validator at 1413.
        /// </summary>
        SourceCode = 1415,
        // used by the Jalretor clients (084)
        DatabaseValue = 1500,
        DatabaseValueProcessed = 1501,
        SystemValue = 1502,
        SelectedFromDropdown = 1503,
        ResolvedBySelectionByRules = 1504,
        OcrWithDatabaseSearch = 1505,
        UserVerifiedAndCorrected = 1506,
        // used by the completion screen (116)
        Amount = 1600,
        ClearedManual = 1601,
        ValidationCalculatedValue = 1602,
        // used by the recognition station (078): a validity that the recognition has just set
        [DisplayName("Neu")]
        New = 1700
    }
}
