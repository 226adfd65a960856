/*
 * Declares a PDF library wrapper where a document is loaded from a file or bytes, and then pages,
 * fonts and image lists are read. Most members return int codes or IDs. The page and font queries
 * take no page or font argument and pair with SelectPage and SelectFont. IQuickPdfOcrRecognition
 * adds version and per-file info queries to the OCR engine contract.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.OcrRecognition.QuickPdf
{
    public interface IQuickPdf
    {
        bool LibraryLoaded();

        int UnlockKey(string licenseKey);

        int NewDocument();

        int Unlocked();

        int LoadFromFile(string imageFileName, string password);

        int LoadFromByteArray(byte[] file, string password);

        int PageCount();

        int SetMeasurementUnits(int measurementUnits);

        int SelectPage(int pageNumber);

        double PageWidth();

        double PageHeight();

        int PageRotation();

        string GetPageText(int extractOptions);

        int RemoveDocument(int docID);

        string GetInformation(int key);

        string Version { get; }

        void ReleaseLibrary();

        int FindFonts();

        int GetFontEncoding();

        /// <summary>
        /// The int returned here is the kind of value SelectFont takes as fontId.
        /// </summary>
        int GetFontID(int Index);

        int GetFontIsEmbedded();

        int GetFontIsSubsetted();

        int GetFontMetrics(int MetricType);

        int SelectFont(int fontId);

        int FontType();

        string FontName();

        /// <summary>
        /// The returned int is the ImageListID that the three image list methods below take.
        /// </summary>
        int GetPageImageList(int options);

        int GetImageListCount(int ImageListID);

        int GetImageListItemIntProperty(int ImageListID, int ImageIndexi, int PropertyID);

        double GetImageListItemDblProperty(int ImageListID, int ImageIndexi, int PropertyID);
    }

    public interface IQuickPdfOcrRecognition : IOcrRecognition
    {
        string GetVersion();

        string GetInfo(string fileName);
    }
}
