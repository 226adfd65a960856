/*
 * Names where a field value came from, giving each origin a fixed number and, for most of the
 * older ones, a German display text through DisplayName. Several names share one number: an
 * Obsolete name and its replacement, such as Script and FreeForm at 2, are the same value, so they
 * compare equal and Enum.ToString may print either name. Numbers below 100 are the general
 * sources. Higher blocks each group the sources of one set of callers: 999, 1000–1098, 1099–1119,
 * 1200–1203, 1300–1351, 1399, 1400–1411, 1500–1508, 1600–1613, 1700–1702, 1760–1765 and 1800–1805.
 */
using System;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Serializable lets the enum travel inside binary-serialized objects, where an enum is written
    /// as its number, so giving a member a new number changes what already written data reads back
    /// as.
    /// </summary>
    [Serializable]
    public enum RecognitionSource
    {
        /// <summary>
        /// Unknown is -1, not 0, so a field of this type that was never assigned holds 0, which is
        /// SenderTraining (and its obsolete alias SupplierLearning), not Unknown.
        /// </summary>
        [DisplayName("Unbekannt")]
        Unknown = -1,

        /// <summary>
        /// SupplierLearning and SenderTraining are one value, 0; Obsolete only makes the compiler
        /// warn where the old name is written, and both names parse to that same value.
        /// </summary>
        [Obsolete("Use SenderTraining")] 
        [DisplayName("Absendertraining")]
        SupplierLearning = 0,
        [DisplayName("Absendertraining")]
        SenderTraining = 0,

        [Obsolete("Use FormTraining")]
        [DisplayName("DMS-Training")]
        CloudLearning = 1,
        [DisplayName("Formular-Training")]
        FormTraining = 1,

        [Obsolete("Use FreeForm")]
        [DisplayName("Freiform / Programmierte Logik")]
        Script = 2,
        [DisplayName("Freiform / Programmierte Logik")]
        FreeForm = 2,

        /// <summary>
        /// UnknownOld keeps its own number 3, and the obsolete None further down keeps 9, so
        /// neither equals Unknown (-1) even though all three show the text Unbekannt; a check for
        /// an unknown source by value has to name each of them.
        /// </summary>
        [Obsolete("Use Unknown")]
        [DisplayName("Unbekannt")]
        UnknownOld = 3,

        [Obsolete("Use InputScreen")]
        [DisplayName("Manuelle Eingabe")]
        Completion = 4,
        [DisplayName("Manuelle Eingabe")]
        InputScreen = 4,

        /// <summary>
        /// The numbers 10, 16–19, 27–29 and 32–39 belong to no member, so a stored value such as 10
        /// has no name and ToString returns just the digits.
        /// </summary>
        [DisplayName("Wenn-Dann-Regeln")]
        Lookups = 5,
        [DisplayName("SafeDatabase")]
        SafeDatabase = 6,
        [Obsolete("Use DatabaseSearch")] 
        [DisplayName("Datenbank")]
        Database = 7,
        [DisplayName("DatabaseSearch")]
        DatabaseSearch = 7,
        [DisplayName("Import")]
        Import = 8,
        /// <summary>
        /// SafeImport takes 13, between StatisticService (12) and Validation (14), not next to
        /// Import (8); declaration order here does not follow the numbers.
        /// </summary>
        [DisplayName("Sicherer Import")]
        SafeImport = 13,

        [Obsolete("use Unknown")] 
        [DisplayName("Unbekannt")]
        None = 9,
        
        /// <summary>
        /// Merged takes 999, just below the 1000 block, and shows the text Mehrere Quellen.
        /// </summary>
        [DisplayName("Mehrere Quellen")]
        Merged = 999,

        [Obsolete("Use Calculated")] 
        [DisplayName("Berechnung")]
        Calculation = 11,        
        [DisplayName("Berechnung")]
        Calculated = 11,

        /// <summary>
        /// BookingPeriodLogic and FixedRules are both 15 and neither is Obsolete, so both names
        /// stay in use and compare equal; the obsolete Validation below keeps 14, so it is a
        /// different value from FixedRules.
        /// </summary>
        [DisplayName("Regelwerk")]
        BookingPeriodLogic = 15,
        [DisplayName("Regelwerk")]
        FixedRules = 15,

        [Obsolete("Use FixedRules")] 
        [DisplayName("Validierung")]
        Validation = 14,

        /// <summary>
        /// StatisticService has no DisplayName, and neither do Confirmed, LearningDbFinding and the
        /// members of the blocks from 1000 to 1805, apart from Manual, Folder, InternalValue,
        /// Recognized, Standard, Verified, ERP and those in 1760–1765.
        /// </summary>
        StatisticService = 12,

        [DisplayName("DatabaseMasterdataExact")]
        DatabaseMasterdataExact = 20,

        [DisplayName("DatabaseMasterdataFuzzy")]
        DatabaseMasterdataFuzzy = 21,

        [DisplayName("DatabaseKnowledgebaseExact")]
        DatabaseKnowledgebaseExact = 22,

        [DisplayName("DatabaseKnowledgebaseFuzzy")]
        DatabaseKnowledgebaseFuzzy = 23,

        [DisplayName("RulesNoMasterdata")]
        RulesNoMasterdata = 24,

        [DisplayName("FieldTypePossibleValue")]
        FieldTypePossibleValue = 25,

        [DisplayName("Empfängererkennung")]
        ReceiverRecognition = 26,

        /// <summary>
        /// XmlDefaultMapping is 30 both here and in ValiditySource, but other shared names differ
        /// in number; ReceiverRecognition, for example, is 26 here and 19 there, so converting
        /// between the two enums must go by name, not by casting the number.
        /// </summary>
        [DisplayName("XML-Standardmapping")]
        XmlDefaultMapping = 30,

        [DisplayName("XML-Training")]
        XmlTraining = 31,

        [DisplayName("Nicht gesetzt")]
        NotSet = 40,
        [DisplayName("Leer")]
        Empty = 41,
        [DisplayName("OCR")]
        Ocr = 42,
        [DisplayName("Barcode")]
        Barcode = 43,
        [DisplayName("Lokalisierung")]
        Locating = 44,
        [DisplayName("Hst")]
        Hst = 45,
        [DisplayName("Verifikation")]
        Verify = 46,
        [DisplayName("Explizit")]
        Explicit = 47,
        [DisplayName("Workflow")]
        Workflow = 48,
        [DisplayName("Manuelle Eingabe Freiform")]
        UserInputFreeform = 49,
        [DisplayName("Manuelle Eingabe Validierung")]
        UserInputValidation = 50,
        [DisplayName("Export")]
        Export = 51,

        // its own value: the recognition engine (106) tells it apart from Completion
        [DisplayName("Manuelle Eingabe")]
        Manual = 1399,
        /// <summary>
        /// ManualCorrection continues the low range at 52 after Manual (1399) is declared; the low
        /// range runs from 40 to 87 without a gap, broken in the declaration order only by Manual
        /// and ERP.
        /// </summary>
        [DisplayName("Manuelle Korrektur")]
        ManualCorrection = 52,
        [DisplayName("Abbruchwort")]
        CancellationWord = 53,
        [DisplayName("Validierungskette")]
        ValidationChain = 54,
        [DisplayName("Abhängigkeit")]
        Dependency = 55,
        [DisplayName("Textinfo")]
        TextInfo = 56,
        [DisplayName("Adressfeld-OCR")]
        AddressFieldOcr = 57,
        [DisplayName("Validierungskette (zuletzt)")]
        ValidationChainLast = 58,
        [DisplayName("CRM")]
        CrmBLF = 59,
        [DisplayName("Schnellindizierung")]
        QuickIndex = 60,
        [DisplayName("Belegprüfung")]
        DocumentIdCheck = 61,
        [DisplayName("Formale Prüfung")]
        FormalLookupCheck = 62,
        // used by the CI services (136)
        [DisplayName("System")]
        FromSystem = 63,
        [DisplayName("Training")]
        NotAutomaticRecognized = 64,
        [DisplayName("Training (Dokument)")]
        NotAutomaticRecognized_Document = 65,
        [DisplayName("Training (Dokument, manuell)")]
        NotAutomaticRecognized_Document_Manual = 66,
        [DisplayName("Dokument")]
        Document = 67,
        [DisplayName("Überschrieben")]
        Overridden = 68,
        [DisplayName("Positionsdaten")]
        LineItems = 69,
        [DisplayName("Elektronisch")]
        Electronic = 70,
        [DisplayName("Elektronisch (manuell)")]
        Electronic_Manual = 71,
        [DisplayName("Bewegungsdaten")]
        Business = 72,
        [DisplayName("Tabelle")]
        Table = 73,
        [DisplayName("Maschinelles Lernen")]
        MachineLearning = 74,
        [DisplayName("OCR-Vorlage")]
        OcrTemplate = 75,
        [DisplayName("Automatisch")]
        Automatic = 76,
        [DisplayName("Rückbau")]
        BackBuilding = 77,
        [DisplayName("CaptureThis")]
        CaptureThis = 78,
        [DisplayName("Import Global Netzwerk")]
        ImportGlobalNetzwerk = 79,
        [DisplayName("Validierungsmeldung")]
        ValidityMessage = 80,
        [DisplayName("XML-Import")]
        XmlImport = 81,
        // line items read from the ERP system (053's reference table, 044's order position check)
        [DisplayName("ERP")]
        ERP = 1805,
        [DisplayName("ERP-Prüfung")]
        ValidationERPService = 82,
        [DisplayName("Prüftext")]
        TextToFieldWriter = 83,
        // used by the DMS fingerprint recognition (119)
        [DisplayName("DMS-Fingerprint")]
        DmsFingerprint = 84,
        Confirmed = 85,
        LearningDbFinding = 86,
        // used by the document translation (154): a value that the web connection's client corrected
        [DisplayName("Manuelle Korrektur (Web)")]
        WebCorrection = 87,
        // used by the learning services (030)
        Add_AddressDBAsynchronous = 1000,
        /// <summary>
        /// The 1000 block runs from Add_AddressDBAsynchronous (1000) to Virtual (1098) in steps of
        /// one, in alphabetical order of the names.
        /// </summary>
        AddressDB = 1001,
        AddressLookUp = 1002,
        AddressRecognition = 1003,
        AiModule = 1004,
        AlternativeOcr = 1005,
        AutoForm = 1006,
        ByDoctypeCandidate = 1007,
        CaptureLithink = 1008,
        ChangedByUser = 1009,
        CheckDocument = 1010,
        CloudInfoXml = 1011,
        ComboBox = 1012,
        CompanyMatching = 1013,
        Compressed = 1014,
        DatabaseBrLogic = 1015,
        DatabaseColumn = 1016,
        DefaultDoctypeRecognition = 1017,
        Derived = 1018,
        Detection = 1019,
        Doc = 1020,
        DocumentClassifier = 1021,
        DocumentIssueControlServer = 1022,
        DocumentType = 1023,
        ERPMappingMultiTableValue = 1024,
        ERPMappingSingleTableValue = 1025,
        Excel = 1026,
        ExternalDbSearch = 1027,
        Factualcheck = 1028,
        Field = 1029,
        File = 1030,
        FilterValuesMail = 1031,
        FromTopRanked = 1032,
        FromXmlConfiguration = 1033,
        FullTextByFieldSearchValue = 1034,
        FullTextByXMLSearchValue = 1035,
        Function = 1036,
        Global = 1037,
        GrammaticallyProofed = 1038,
        Image = 1039,
        Insert = 1040,
        InsertPixierWorkerAdress = 1041,
        Internet = 1042,
        Interpreted = 1043,
        LearnData = 1044,
        LearningField = 1045,
        LearningPreDefined = 1046,
        LearningTool = 1047,
        LearningToolDoctype = 1048,
        LearningToolDoctypeClassification = 1049,
        Learning_Calculated = 1050,
        LibraryStatistic = 1051,
        Location_LeftRight = 1052,
        LogicBaseRecognition = 1053,
        Lookup = 1054,
        LuceneSearch = 1055,
        Manually = 1056,
        Matched = 1057,
        Missing = 1058,
        Mother = 1059,
        MultiValueCreated = 1060,
        NeuralNet = 1061,
        NotSpecified = 1062,
        OcrNotHumanReadable = 1063,
        OcrValidationValueBasedByFormat = 1064,
        OrganizationvalreZa = 1065,
        Previous = 1066,
        Profile = 1067,
        PrototypeMatching = 1068,
        Receiver = 1069,
        /// <summary>
        /// RegEx (1070) and Regex (1071) differ only in letter case; they are two values, so a name
        /// lookup has to match case-sensitively to keep them apart.
        /// </summary>
        RegEx = 1070,
        Regex = 1071,
        Regular = 1072,
        Repository = 1073,
        SafeOrganisationvalreZa = 1074,
        SenderList = 1075,
        Service = 1076,
        SpecialFormat = 1077,
        StandardOcr = 1078,
        StaticKeywordRecognition = 1079,
        Statistics = 1080,
        Stp = 1081,
        Supplier = 1082,
        TimeProposal = 1083,
        TrainWindow = 1084,
        Unsafe = 1085,
        UnsafeByRecorded = 1086,
        UserArea = 1087,
        UserAreaTreshold = 1088,
        UserEntered = 1089,
        UserImport = 1090,
        UserManual = 1091,
        UserManualByDistrictWhileCheckCode = 1092,
        UserManualByValueList = 1093,
        UserSpecific = 1094,
        UserValidated = 1095,
        V2Completion = 1096,
        Validator = 1097,
        Virtual = 1098,
        // used by the completion screens (130)
        AI = 1099,
        AddressDbService = 1100,
        ByDoctypeContext = 1101,
        CompletionDatabase = 1102,
        CompletionDatabase2 = 1103,
        Database2 = 1104,
        /// <summary>
        /// The INVALID_ and VALID_ prefixes are only part of the names; the enum has no Flags
        /// attribute and the numbers 1105–1119 simply count up, so validity cannot be read from the
        /// bits of the value.
        /// </summary>
        INVALID_Conflict = 1105,
        INVALID_NotFound = 1106,
        INVALID_SetFromForm = 1107,
        NINJAOCR = 1108,
        VALID_Calculation_Additional = 1109,
        VALID_Calculation_Required = 1110,
        VALID_Form = 1111,
        VALID_Freeform_PU3 = 1112,
        VALID_IfThenLookupRule_Automatic = 1113,
        VALID_IfThenLookupRule_Internal = 1114,
        VALID_IfThenLookupRule_Manual = 1115,
        VALID_Training_automatic = 1116,
        VALID_Training_manual = 1117,
        VALID_XmlFreeform = 1118,
        VALID_XmlTraining = 1119,
        // used by the recognition engine (106)
        AutoLearning = 1300,
        Capture = 1301,
        CompletionStored = 1302,
        DMS = 1303,
        DataNotFound = 1304,
        DefaultValue = 1305,
        Dictionary = 1306,
        DqsClassification = 1307,
        DqsExtraction = 1308,
        Evaluation = 1309,
        ExternalTraining = 1310,
        ExtractionWithIndividualPrototypes = 1311,
        ExtractionWithPrototypes = 1312,
        ExtractionWithXmlDefaultMapping = 1313,
        FallbackCompany = 1314,
        FieldCoupling = 1315,
        FinalResult = 1316,
        Fingerprint = 1317,
        Free = 1318,
        FreeOcr = 1319,
        FreeformXml = 1320,
        ImportedFromHistory = 1321,
        LastDocument = 1322,
        LearnedFingerprintConflict = 1323,
        LearningResult = 1324,
        LearningSolution = 1325,
        LineItemDistanceValidatedCloud = 1326,
        Lowio = 1327,
        Lstm = 1328,
        ManualLine = 1329,
        NirvanaIntern = 1330,
        NoResult = 1331,
        NotFound = 1332,
        NotSetNotNeeded = 1333,
        NullRecognition = 1334,
        OcrItem = 1335,
        OneClickFill = 1336,
        Parsed = 1337,
        RecognitionDocumentJson = 1338,
        RecoplusGrid = 1339,
        ScriptValidation = 1340,
        SumByLineItems = 1341,
        SupplierFingerprint = 1342,
        TotalValidatonByDatabaseRelation = 1343,
        TrainedSource = 1344,
        TrainingTool = 1345,
        UserSelectedPredefined = 1346,
        ValidationCalculatedValue = 1347,
        ValidationDocumentResult = 1348,
        ValueListReference = 1349,
        WalkawayFieldRecognition = 1350,
        XmlScript = 1351,
        // used by the recognition engine (106): line items, amounts, validations
        Automatically = 1400,
        Calculating = 1401,
        Correction = 1402,
        FirstByColumn = 1403,
        INTERNAL_VALIDATION = 1404,
        Keyword = 1405,
        LineItem = 1406,
        Mixed = 1407,
        NormalOcr = 1408,
        RecognitionObject = 1409,
        Test = 1410,
        Unspecified = 1411,
        // used by the recognition engine (106): e-invoice XML, scripting, free form
        DataScripting = 1200,
        CapturingSkript = 1201,
        PostProcessedByCodeLogic = 1202,
        DomainKnowledgeWithPossibleResults = 1203,
        // used by the recognition engine (106), core classes
        DocumentProperties = 1800,
        Internal = 1801,
        IntelligentRecognition = 1802,
        AllAnalyzer = 1803,
        FieldRecognition = 1804,
        // used by the Jalretor clients (084)
        ProgrammabilityDerived = 1500,
        ByBusinessLogicUnsafe = 1501,
        ByBusinessLogicSafe = 1502,
        SystemValue = 1503,
        Reset = 1504,
        Matchcode = 1505,
        Datalookup = 1506,
        // used by the input station (143): a value taken from the input folder's name, and an internal value of the workflow
        [DisplayName("Ordner")]
        Folder = 1507,
        [DisplayName("Intern")]
        InternalValue = 1508,
        // used by the completion screen (116)
        ClientHint = 1600,
        ClarificationDetermination = 1601,
        UserFuzzySearch = 1602,
        FormAnalyse = 1603,
        FormatDefinition_Freeform = 1604,
        FormatDefinition_FormID = 1605,
        FormTechnology = 1606,
        KeywordCoordinates_PartialCompare = 1607,
        KeywordCoordinates_ExactCompare = 1608,
        KeywordCoordinates_FireAlarm = 1609,
        Amount_HardCoded = 1610,
        Amount_RecalculateSum = 1611,
        SimpleFreeformRecognition = 1612,
        RemoteValidation = 1613,
        // used by the recognition station (078): a value that the recognition set
        [DisplayName("Erkennung")]
        Recognized = 1700,
        // used by the field migrator (020): the standard and the verified recognition documents
        [DisplayName("Standard")]
        Standard = 1701,
        /// <summary>
        /// Recognized, Standard and Verified take 1700–1702; 1703–1759 are unused before
        /// InteractiveCommand at 1760.
        /// </summary>
        [DisplayName("Geprüft")]
        Verified = 1702,
        // used by the learning tool (156): values set by an interactive command or by the
        // processing queue, which a training's results don't replace
        [DisplayName("Interaktiver Befehl")]
        InteractiveCommand = 1760,
        [DisplayName("Verarbeitungswarteschlange")]
        ProcessingQueue = 1761,
        // used by the learning tool (156): values from an XML template (a field of it or the whole template),
        // and values the user fixed or selected in training
        [DisplayName("XML-Vorlagenfeld")]
        WithXmlTemplateField = 1762,
        [DisplayName("XML-Vorlage")]
        WithXmlTemplate = 1763,
        [DisplayName("Vom Benutzer festgelegt")]
        UserFixed = 1764,
        /// <summary>
        /// UserSelection is the last member written, but ERP at 1805 holds the highest number in
        /// the enum.
        /// </summary>
        [DisplayName("Vom Benutzer ausgewählt")]
        UserSelection = 1765
    }
}
