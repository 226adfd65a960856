// Stand-in for the enumerations of GdPicture.NET (versions 8, 12 and 14): only the members that the tree names.
using System;
#if GDPICTURE12
namespace GdPicture12
#elif GDPICTURE8
namespace GdPicture
#else
namespace GdPicture14
#endif
{
    public enum GdPictureStatus
    {
        OK = 0,
#if GDPICTURE12
        // version 12's viewer casts the codes that it does not name (22 to 20000): the named codes come after them
        Aborted = 20001,
#else
        Aborted,
#endif
        AccessDenied, AccessError, AuthentificationRequired, BadCertificate, BadColorNumber, BadDataRead, BadFileFormat, BadImageDepth, BadPageIndex, BadParameter, BarcodeNotFound, CertificateBadType, CertificateBadUsage, CertificateIssuerCertificateUnknown, ControlAlreadyInCollection, ControlFileNotFound, ControlInvalidName, ControlInvalidType, ControlNotFound, CouldNotDisplayImage, DatabaseError, DivByZeroEx, EmptyImage, EndOfDocument, EndOfFilter, False, FatalError, FeatureLockedInCurrentProductSKU, FileDoesNotExist, FileException, FileIsCorrupted, FileNotFound, FileVersionNotSupported, FontFamilyNotFound, FontStyleNotFound, GdiplusNotInitialized, GenericError, IndexExceedMaximumPointSize, IndexIs2DEncoder, IndexNegative, InsufficientBuffer, InvalidArgument, InvalidBarcodeType, InvalidCall, InvalidImageFilesList, InvalidIndex, InvalidPageIndex, InvalidParameter, InvalidPattern, InvalidRegisteredBarcodeType, InvalidSubscriptionKey, MemoryStreamNotReadable, MemoryStreamNotSeekable, MemoryStreamNotWritable, NoField, NoMoreDataToRead, NotImplemented, NotTrueTypeFont, NullArgument, ObjectBusy, OferDevisionByZero, OferError, OferFunctionNotAvailable, OferInvalidInstructions, OferSyntax, OferTooFewArgumentsInFunctionCall, OferUnknownFunction, OferUnknownVariable, OferVariableAttrNotCorrect, OperationCanceled, OutOfMemory, PdfError, PdfFileNeedPassword, PdfFilePasswordRefused, PdfFileTypeNeedPassword, PdfFileTypePassWordRefused, PdfOk, PdfSavingFailed, PdfUnknown, PdfVerificationCertificateExpired, PdfVerificationCertificateNotYetValidated, PdfVerificationCertificateRevoked, PdfVerificationCertificateUntrusted, PdfVerificationIntegrityCheckFailed, PdfVerificationNoValidSignatureFound, PdfVerificationRevocationStatusUnknown, PdfViewerFailedToGetDocument, PdfViewerFailedToGetPage, PdfViewerFailedToRenderPage, PointsNumberNotEnough, ProfileNotFound, PropertyNotFound, PropertyNotSupported, ServerError, ServerNotPresent, TiffReadFrameError, TiffWriteFrameError, True, UnknownControl, UnknownFormat, UnknownImageFormat, UnsupportedCompression, UnsupportedException, UnsupportedFeature, UnsupportedGdiplusVersion, UnsupportedMultiframeContent, UnsupportedOperation, ValueOverflow, Win32Error, WrongState, afpRendererInputStreamError, afpRendererOutputStreamError, afpRendererUnknownError, afpViewerInputStreamError, afpViewerOutputStreamError, afpViewerUnknownError, barcodeUnknownError, failedToCreateSuggestedBarcode, psRendererInputStreamError, psRendererOutputStreamError, rasterizerCreateContextError, rasterizerParsePDFFileError
    }

    public enum TiffCompression { TiffCompressionAUTO, TiffCompressionNONE, TiffCompressionCCITT3, TiffCompressionCCITT4, TiffCompressionLZW, TiffCompressionRLE, TiffCompressionJPEG }

    public enum DocumentFormat { DocumentFormatUNKNOWN, DocumentFormatPDF, DocumentFormatTIFF, DocumentFormatJPEG, DocumentFormatPNG, DocumentFormatBMP, DocumentFormatGIF, DocumentFormatHTML }

    public enum PdfConformance
    {
        Unknown, UnknownPDF, PDF1_0, PDF1_1, PDF1_2, PDF1_3, PDF1_4, PDF1_5, PDF1_6, PDF1_7, PDF2_0,
        PDFA_1, PDFA_1A, PDFA_1B, PDFA_2A, PDFA_2B, PDFA_2U, PDFA_3A, PDFA_3B, PDFA_3U,
        PDFA_2A_Responsibility_Process, PDFA_2A_Responsibility_Provider, PDFA_2A_Responsibility_Recipient,
        PDFA_2B_Responsibility_Process, PDFA_2B_Responsibility_Provider, PDFA_2B_Responsibility_Recipient,
        PDFA_2U_Responsibility_Process, PDFA_2U_Responsibility_Provider, PDFA_2U_Responsibility_Recipient
    }

    public enum ViewerMouseMode { None, Cursor, Pan, SelectRegion, CustomShape, Magnifier, Area, ViewerMouseModeMagnifier, ViewerMouseModeMouseActivation, ViewerMouseModeMouseSelection, ViewerMouseModeZoomNoMagnifier }

    public enum ViewerZoomMode { Custom, Zoom100, FitPage, FitWidth, FitInWindow, FitToWidth, NoneOrAuto, ViewerZoomMode100, ViewerZoomModeFitToWidth, ViewerZoomModeFitToWindows, ViewerZoomModeFitToWindowsIfBigger }

    public enum ForegroundMixMode { Copy, Clear, Transparent, XorPixel, NOTSRCCOPY, REPLACE, ForegroundMixModeMASKPEN }

    public enum OCRMode { FavorSpeed, FavorAccuracy }

    public enum OCRLanguage { English, German, French, Italian, Spanish, Dutch, Portuguese }

    public enum EmulationMedia { Screen, Print }

    [Flags]
    public enum Barcode1DReaderType { Barcode1DReaderNone = 0, Barcode1DReaderCode39 = 1, Barcode1DReaderCode128 = 2, Barcode1DReaderEAN13 = 4, Barcode1DReaderEAN8 = 8, Barcode1DReaderUPCA = 16, Barcode1DReaderUPCE = 32, Barcode1DReaderCodebar = 64, Barcode1DReaderIndustrial2of5 = 128, Barcode1DReaderInterleaved2of5 = 256 }

    public enum DisplayQuality { None, Normal, Fastest, Better, High, HighQuality, NearestNeighbor, Optimized, Quality, DisplayQualityBicubic, DisplayQualityBilinear, DisplayQualityHighQualityBicubic, DisplayQualityHighQualityBilinear, DisplayQualityNearestNeighbor }

    public enum MouseButton { Left, Right, Middle, MouseButtonLeft, MouseButtonRight }

    public enum ViewerDocumentAlignment { Center, MiddleCenter, ViewerDocumentAlignmentCenter, TopLeft }

    public enum ViewerDocumentPosition { Center, MiddleCenter, ViewerDocumentPositionCenter, TopLeft }

    public enum ViewerMouseWheelMode { None, Scroll, Zoom, NextPage, ViewerMouseWheelModeOriginal, ViewerMouseWheelModeVerticalScrollBar, ViewerMouseWheelModeZoom }

    public enum PageDisplayMode { ShowImageAndAnnotations, ShowImageOnly }

    /// <summary>Kind of the displayed document; each version of the library names PDF differently.</summary>
    public enum DocumentType { Unknown, Bitmap, Pdf, PDFDocument, DocumentTypePDF, DocumentTypeBitmap }

    public enum TextAlignment { Center, Left, Right, textAlignLeft, textAlignCenter, textAlignRight }

    public enum ViewerMenuItem { PageSelection = 1, FirstPage, PrevPage, NextPage, LastPage, PrintDocument, RemoveText, PageRotation, RotateRight, Flip, RotateLeft, TotalAreaZoomOutputQuality, CropView, SetLicenseKey, ShowScrollbar, CopyVisibleAreaToClipboard, StampImage, ZoomIn, ZoomOut, Annotations, RemoveVisibleRegions, PdfProperties, PdfLinks, FitToWidth, FitToHeight, PdfFormFields }

#if GDPICTURE12 || GDPICTURE8
    // Version 14 has no FontStyle of its own, its callers take System.Drawing.FontStyle.
    [Flags]
    public enum FontStyle { FontStyleRegular = 0, FontStyleBold = 1, FontStyleItalic = 2, FontStyleUnderline = 4, FontStyleStrikeout = 8 }

    public enum TextAlign { TextAlignLeft, TextAlignCenter, TextAlignRight }
#endif

    public delegate void PageDisplayedEventHandler();
    public delegate void PageChangedEventHandler();
    public delegate void RotationEventHandler(System.Drawing.RotateFlipType rotation);
}
