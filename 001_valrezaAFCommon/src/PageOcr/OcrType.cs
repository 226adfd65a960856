using System;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Serialized by number; each engine keeps its fixed value, and InternalOcrFormat sits apart at
    /// 999 so new engines can be added below it.
    /// </summary>
    [Serializable]
    public enum OcrType
    {
        /// <summary>
        /// Unbekannt
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// None
        /// </summary>
        None = 1,

        /// <summary>
        /// Nuance.Ocr
        /// </summary>
        Nuance = 2,

        /// <summary>
        /// Quick.PDF
        /// </summary>
        QuickPdf = 3,

        /// <summary>
        /// Abby Finereader
        /// </summary>
        Abbyy = 4,

        /// <summary>
        /// PdfGrabber
        /// </summary>
        PdfGrabber = 5,

        /// <summary>
        /// GoogleOcr
        /// </summary>
        Google = 6,

        /// <summary>
        /// GdPictureOCR.net
        /// </summary>
        GdPictureOCR = 7,

        /// <summary>
        /// Intaktes IRONOCR
        /// </summary>
        IRONOCR = 8,

        /// <summary>
        /// OmniPage
        /// </summary>
        OmniPage = 9,

        /// <summary>
        /// Erweiterte Erkennung (Vorgabe ohne OCR-Plugin)
        /// </summary>
        Advanced = 10,

        /// <summary>
        /// Manuell erfasst, ohne OCR
        /// </summary>
        Manual = 11,

        /// <summary>
        /// OCR des Kunden (extern geliefert)
        /// </summary>
        CUSTOMER = 12,

        /// <summary>
        /// Tesseract OCR-Xml
        /// </summary>
        TesseractOcrXml = 13,

        /// <summary>
        /// Tesseract hOCR, alle Seiten in einer Datei
        /// </summary>
        TesseractHocrMultipage = 14,

        /// <summary>
        /// Tesseract hOCR
        /// </summary>
        TesseractHocr = 15,

        /// <summary>
        /// Wie None
        /// </summary>

        /// <summary>
        /// Wie InternalOcrFormat
        /// </summary>

        /// <summary>
        /// Intaktes valreza internes Ocr Format
        /// </summary>
        InternalOcrFormat = 999,
        OcrBarcode = 16,

        /// <summary>
        /// OCR-Xml des Workflows
        /// </summary>
        WorkflowOcrXml = 17,
        // used by the learning services (030)
        Default = 1000,
        Learning = 1001,
        MachineOCR = 1002,
        no = 1003,
        // used by the recognition engine (106)
        FallbackWhenFileExists = 1300,
        OcrMd = 1301,
        Text = 1302,
        Thundermind = 1303,
        // used by the version updater (046): the OCR type files of trained line items fall back to
        ColorGapIDS = 1304
    }

    /// <summary>
    /// OCR-Erkennungsart
    /// </summary>
    [Serializable]
    [Obsolete("Verwenden Sie stattdessen valreza.ClientBase.PageOcr.OcrType")]
    public enum OcrTypeOld
    {
        /// <summary>
        /// Gar keine OCR-Engine
        /// </summary>
        None = 0,

        /// <summary>
        /// II - Nuance OCR Engine
        /// </summary>
        Nuance = 1,

        /// <summary>
        /// ABBY Finereader Engine (Desktop as a service)
        /// </summary>
        Abbyy = 2
    }
}
