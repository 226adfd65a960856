using System;

namespace valreza.Workflow.Core
{
    /// <summary>
    /// Bit mask that selects which parts of a document are moved on load or save. Each station uses
    /// a Get and a Set preset.
    /// </summary>
    [Flags]
    [Serializable]
    public enum RelevantDocumentData
    {
        /// <summary>
        /// Zero selects no parts at all.
        /// </summary>
        None = 0,
        DocHeader = 1 << 0, // 0x00000001,
        HumanReadableFiles = 1 << 1, // 0x00000002,
        OcrXmlFiles = 1 << 2, // 0x00000004,
        Properties = 1 << 3, // 0x00000008,
        Pages = 1 << 4, //0x00000010,
        Fields = 1 << 5, //0x00000020,
        LineItems = 1 << 6,// 0x00000040;
        ExtendedData = 1 << 7, //0x00000080
        QuickQcr = 1 << 8,  // 0x00000100
        /// <summary>
        /// Each single part must keep its own unique bit, because the presets below are built by
        /// OR-ing these bits.
        /// </summary>
        CompressedStorageFolder = 1<<9,
        OriginalInputData  = 1 << 10,
        EdiFiles = 1 << 11,
        HumanReadableEdiFileRepresentations = 1 << 12,
        Welvorio = 1 << 13,
        Eml = 1 << 14,
        CorrectionTemplateDocument = 1 << 15,
        XCharDocuments = 1 << 16,
        // names under which the transfer helper reads the parts above
        OriginalDocumentBytes = OriginalInputData,
        PageCollections = Pages,
        MultiPageResultReaderQuick = QuickQcr,
        // the fields and line items of a document that a customer plug-in loads, changes and saves (123)
        LineItemResults = DocHeader | Fields | LineItems,
        // names under which the archive link asks for the viewable files and the OCR files
        FileContent = HumanReadableFiles,
        OcrFiles = OcrXmlFiles,
        // names used by the full-text index, the support packages and the training data (030)
        Header = DocHeader,
        BLOB = HumanReadableFiles,
        DocumentFile = HumanReadableFiles,
        FieldCollection = Fields,
        UserChangedTrackingFields = Fields,
        DocumentLogDataCurrentStation = Properties,


        /// <summary>
        /// Input writes everything it produced except OCR output, QuickQcr and the compressed
        /// folder.
        /// </summary>
        InputData = DocHeader | HumanReadableFiles | Properties | Pages | 
            Fields | LineItems | ExtendedData | EdiFiles | Welvorio | Eml,
        /// <summary>
        /// OCR receives only the header and the OCR XML files.
        /// </summary>
        InputDataWithOCR = DocHeader | OcrXmlFiles,
        OCRDataGet = DocHeader | HumanReadableFiles | Properties | Fields |
            LineItems | ExtendedData | EdiFiles,
        OCRDataSet = DocHeader | OcrXmlFiles | Properties | LineItems | 
            ExtendedData | HumanReadableEdiFileRepresentations,
        /// <summary>
        /// Adds page data to the OCR read set.
        /// </summary>
        OCRDataGetWithFields = OCRDataGet | Pages,
        PagesAndFields = Pages | Fields,
        OCRDataSetWithFields = OCRDataSet | Pages | Fields,

        /// <summary>
        /// Recognition reads everything OCR writes plus page and field data.
        /// </summary>
        RecognitionDataGet = OCRDataGetWithFields | OcrXmlFiles,
        RecognitionDataSet = DocHeader | Properties | Pages | Fields | 
                             LineItems | ExtendedData | QuickQcr | HumanReadableEdiFileRepresentations,

        /// <summary>
        /// Completion reads both the readable files and the EDI files with their readable forms.
        /// </summary>
        CompletionDataGet = DocHeader | HumanReadableFiles | Pages | Fields | LineItems |
            EdiFiles | HumanReadableEdiFileRepresentations,
        CompletionDataGetWithOcr = CompletionDataGet | QuickQcr,
        CompletionDataSet = DocHeader | Properties | Pages | Fields | LineItems,

        ExportData = DocHeader | HumanReadableFiles | Properties | Pages | Fields | LineItems |
            ExtendedData | EdiFiles | HumanReadableEdiFileRepresentations | Eml,
        DocumentMonitorDetails = DocHeader | Properties | HumanReadableFiles | 
            Fields | LineItems | QuickQcr | EdiFiles | HumanReadableEdiFileRepresentations,
        /// <summary>
        /// Contains no DocHeader, so the overview alone does not load header data.
        /// </summary>
        DocumentMonitorOverview = HumanReadableFiles | EdiFiles | HumanReadableEdiFileRepresentations,
        /// <summary>
        /// Includes CompressedStorageFolder, which the export presets leave out.
        /// </summary>
        Support = DocHeader | HumanReadableFiles | OcrXmlFiles | Properties | Fields | LineItems |
            ExtendedData | QuickQcr | CompressedStorageFolder | EdiFiles |
            HumanReadableEdiFileRepresentations | Welvorio | Eml,
        ExportDataWithoutDoc = DocHeader | Properties | Pages | Fields | LineItems | ExtendedData | QuickQcr,
        /// <summary>
        /// Sets every bit, including bits no part defines yet.
        /// </summary>
        All = ~None,
        // the whole content of a stored document that the recognition statistics load (106)
        Content = DocHeader | HumanReadableFiles | OcrXmlFiles | Properties | Pages | Fields | LineItems,
        // names under which the input station (143) creates a document and the export station (050) loads one
        Document_Header = DocHeader,
        ImageContainer_StructureSnapshot = HumanReadableFiles | Pages,
        ImageContainer_OriginalFileData = OriginalInputData,
        Field_DataStructure = Fields,
        Field_ValueData = Fields,
        LineItem_DataStructure = LineItems,
        LineItem_ValueData = LineItems,
        OCR_Result = OcrXmlFiles,
        LineItemData = LineItems,
        PageCollection = Pages,
        DocumentFiles = HumanReadableFiles,
        // names under which the OCR station (091) reads and writes a document: its files, the
        // readable representations it adds, and (after a text PDF replaced it) the original file
        DocumentFilesRead = HumanReadableFiles,
        DocumentFilesComplete = HumanReadableFiles | HumanReadableEdiFileRepresentations | Pages,
        DocumentFilesReplaceComplete = DocumentFilesComplete | OriginalInputData,
        OcrResults = OcrXmlFiles,
        Log = Properties,
        // names under which the recognition station (078) opens a document (its id, stored files
        // and OCR, classification and export data) and closes it (classification, export data
        // and process log)
        DocumentIdRead = DocHeader,
        DocumentArchiveRead = HumanReadableFiles | OcrXmlFiles | EdiFiles | Properties,
        ClassificationCms = DocHeader | Pages | Fields | LineItems | QuickQcr | HumanReadableEdiFileRepresentations,
        Export = ExtendedData,
        ProcessLog = Properties,
        Barcode = DocHeader,
        DocumentIdStore = DocHeader,
        DocumentState = DocHeader,
        DocumentArchiveStoreBinding = HumanReadableFiles,
        DocumentLocationStore = Properties,
        // names under which the completion screen and its support copies (116) load a document
        ALL = All,
        LoadAllExceptCustomProperties = DocHeader | HumanReadableFiles | OcrXmlFiles | Pages | Fields | LineItems | ExtendedData | QuickQcr,
        Documents = HumanReadableFiles,
        DocumentData = Fields | LineItems | ExtendedData,
        DocumentInfo = DocHeader | Properties | Pages,
        CorrectionTrail = OcrXmlFiles | QuickQcr,
        CorrectionTrail_GetSupportData = Support,
        CheckError = Properties
    }
}
