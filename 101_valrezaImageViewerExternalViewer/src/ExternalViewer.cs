/*
 * Defines the option and status enums used by an image viewer, plus ExternalViewer, a WinForms
 * control base class whose members are nearly all virtual stubs. Most stubs do nothing or return a
 * neutral value (0, empty string, false, a 1x1 bitmap, Rectangle.Empty, GenericError), so a
 * subclass must override them to get real behaviour. The base class does real work in only four
 * places: LoadFile times the virtual DisplayFromFile call, ClearChanges empties ChangedPages,
 * Dispose releases the component container, and the constructor runs the designer layout setup.
 * Because LoadFile dispatches to DisplayFromFile, a subclass's loading code runs inside the timing
 * check.
 */
namespace valreza.ImageViewer.ExternalViewer
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using valreza.AF.Common.ImageViewer;
  using valreza.AF.Common.Logging;
  using valreza.CaptureThis.Common.Presentation;
  using valreza.CaptureThis.Common.Tools;

  /// <summary>
  /// Default has value 0, so an unset ViewerType field reads as Default rather than None, which is
  /// 5.
  /// </summary>
  public enum ViewerType
  {
    Default = 0,

    GDPictureV8 = 1,

    GDPictureV9 = 2,

    GDPictureV12 = 3,

    GDPictureV14 = 4,

    None = 5
  }

  /// <summary>
  /// Several names share one numeric value, so a switch cannot hold separate cases for aliases. For
  /// example, DisplayQualityNearestNeighbor and NearestNeighbor both equal 4, and ToString on such
  /// a value may return any of its names.
  /// </summary>
  public enum DisplayQuality
  {
    DisplayQualityBicubic = 0,

    DisplayQualityBicubicHQ = 1,

    DisplayQualityBilinear = 2,

    DisplayQualityBilinearHQ = 3,

    DisplayQualityLow = 4,

    DisplayQualityNearestNeighbor = DisplayQualityLow,

    DisplayQualityHighQualityBicubic = DisplayQualityBicubicHQ,

    DisplayQualityHighQualityBilinear = DisplayQualityBilinearHQ,

    NearestNeighbor = DisplayQualityLow,

    HighQuality = DisplayQualityBicubicHQ,

    None = 5,

    Normal = 6,

    Fastest = 7,

    High = 8,

    Better = 9,

    Quality = 10,

    Optimized = 11,

    /// <summary>
    /// Traced through the aliases, eDQ_Best equals HighQuality, which equals
    /// DisplayQualityBicubicHQ, so its value is 1.
    /// </summary>
    eDQ_Best = HighQuality,

    NORMAL = Normal,

    FAST = Fastest
  }

  /// <summary>
  /// Only two distinct values exist here: Clear is 1 and every other name is an alias of 0. So
  /// XorPixel, Copy, Transparent, REPLACE and NOTSRCCOPY cannot be told apart at run time.
  /// </summary>
  public enum ForegroundMixMode
  {
    ForegroundMixModeMASKPEN = 0,

    XorPixel = ForegroundMixModeMASKPEN,

    Copy = ForegroundMixModeMASKPEN,

    Clear = 1,

    Transparent = ForegroundMixModeMASKPEN,

    REPLACE = ForegroundMixModeMASKPEN,

    NOTSRCCOPY = ForegroundMixModeMASKPEN
  }

  /// <summary>
  /// Success is OK, which is 69, not 0. A default or uninitialised ImageStatus therefore reads as
  /// Aborted, so callers must compare against OK explicitly.
  /// </summary>
  public enum ImageStatus
  {
    Aborted = 0,

    AccessDenied = 1,

    BadTwainState = 2,

    Barcode1DReaderPluginNotLoaded = 3,

    Barcode1DReaderUnknownError = 4,

    BarcodeBarcodeLengthMustBe12 = 5,

    BarcodeBarcodeLengthMustBe2 = 6,

    BarcodeBarcodeLengthMustBe5 = 7,

    BarcodeBarcodeLengthMustBe5or6or9or11 = 8,

    BarcodeBarcodeLengthMustBe8or12 = 9,

    BarcodeBarcodeMustBinaryChar = 10,

    BarcodeCanNotDetermineStart = 11,

    BarcodeCouldNotInsertStart = 12,

    BarcodeDataMatrixReaderPluginNotLoaded = 13,

    BarcodeDataMatrixReaderUnknownError = 14,

    BarcodeIllegalUPCA = 15,

    BarcodeInvalidData = 16,

    BarcodeInvalidDestinationSize = 17,

    BarcodeInvalidLength = 18,

    BarcodeInvalidManufacturerCode = 19,

    BarcodeInvalidStart = 20,

    BarcodeInvalidStop = 21,

    BarcodeLengthMustBe11or12 = 22,

    BarcodeLengthMustBe12or13 = 23,

    BarcodeLengthMustBe13or14 = 24,

    BarcodeLengthMustBe7or8 = 25,

    BarcodeLengthMustBeMultipleOf2 = 26,

    BarcodeMustStartWith49 = 27,

    BarcodeMustStartWith978orBadLength = 28,

    BarcodeNoEncodingValueFound = 29,

    BarcodeNoStartInCurrentCodeSet = 30,

    BarcodeNotNumeric = 31,

    BarcodePDF417ReaderPluginNotLoaded = 32,

    BarcodeQRCodeReaderPluginNotLoaded = 33,

    BarcodeUnknownStartType = 34,

    CanNotCreateFile = 35,

    CertificateWrongFormat = 36,

    CertificateWrongPassword = 37,

    CertificateWrongPrivateKey = 38,

    DocumentAnalyzerDllRequired = 39,

    EncryptionSchemeNotSupported = 40,

    FileNotFound = 41,

    FontFamilyNotFound = 42,

    FontStyleNotFound = 43,

    GdimgplugDllRequired = 44,

    GdiplusNotInitialized = 45,

    GenericError = 46,

    InsufficientBuffer = 47,

    InternetConnectError = 48,

    InternetFtpGetFileError = 49,

    InternetFtpWriteFileError = 50,

    InternetHTTPWriteFileError = 51,

    InternetHttpInvalidFileLength = 52,

    InternetHttpOpenRequestError = 53,

    InternetHttpQueryError = 54,

    InternetHttpSendRequestError = 55,

    InternetHttpTransferError = 56,

    InternetOpenError = 57,

    InvalidBarCode = 58,

    InvalidLicense = 59,

    InvalidPDFHandle = 60,

    InvalidParameter = 61,

    JBIG2PluginNotLoaded = 62,

    NotImplemented = 63,

    NotIndexedPixelFormat = 64,

    NotTrueTypeFont = 65,

    OCRDictionaryNotFound = 66,

    OCRTesseractDllRequired = 67,

    OCRUnhandledException = 68,

    /// <summary>
    /// OK is the only success code in this enum, apart from PdfOk, which is 193.
    /// </summary>
    OK = 69,

    ObjectBusy = 70,

    OutOfMemory = 71,

    PdfBadPassword = 72,

    PdfCanNotBeDecrypted = 73,

    PdfCanNotOpenFile = 74,

    PdfCertificateNoPrivateKey = 75,

    PdfCertificateWrongFormat = 76,

    PdfCertificateWrongPassword = 77,

    PdfDocumentMustBeUnencrypted = 78,

    PdfErrorAddingImage = 79,

    PdfGenericError = 80,

    PdfInvalidContent = 81,

    PdfPasswordNeeded = 82,

    PdfRenderingPageError = 83,

    PdfUnsupportedInPdfA = 84,

    PrintingException = 85,

    ProfileNotFound = 86,

    PropertyNotFound = 87,

    PropertyNotSupported = 88,

    TemplateNotFound = 89,

    TwainError = 90,

    TwainInvalidTransferMode = 91,

    TwainTransferCanceled = 92,

    TwainTransferError = 93,

    UnknownImageFormat = 94,

    UnsupportedGdiplusVersion = 95,

    UnsupportedImageFormat = 96,

    UnsupportedPixelFormat = 97,

    ValueOverflow = 98,

    WIAGenericError = 99,

    Win32Error = 100,

    WrongGdTwainVersion = 101,

    WrongGdimgplugVersion = 102,

    WrongState = 103,

    NullArgument = 104,

    InvalidArgument = 105,

    PdfFileNeedPassword = 106,

    PdfFileTypeNeedPassword = 107,

    PdfFilePasswordRefused = 108,

    PdfFileTypePassWordRefused = 109,

    BadCertificate = 110,

    CertificateBadType = 111,

    CertificateIssuerCertificateUnknown = 112,

    CertificateBadUsage = 113,

    PdfVerificationCertificateUntrusted = 114,

    PdfVerificationCertificateRevoked = 115,

    PdfVerificationCertificateExpired = 116,

    PdfVerificationCertificateNotYetValidated = 117,

    PdfVerificationRevocationStatusUnknown = 118,

    PdfVerificationIntegrityCheckFailed = 119,

    PdfVerificationNoValidSignatureFound = 120,

    PdfSavingFailed = 121,

    TiffReadFrameError = 122,

    TiffWriteFrameError = 123,

    DivByZeroEx = 124,

    OperationCanceled = 125,

    InvalidCall = 126,

    ServerNotPresent = 127,

    ControlFileNotFound = 128,

    FeatureLockedInCurrentProductSKU = 129,

    FatalError = 130,

    afpViewerInputStreamError = 131,

    afpViewerOutputStreamError = 132,

    afpRendererInputStreamError = 133,

    afpRendererOutputStreamError = 134,

    psRendererInputStreamError = 135,

    psRendererOutputStreamError = 136,

    barcodeUnknownError = 137,

    rasterizerCreateContextError = 138,

    rasterizerParsePDFFileError = 139,

    FileDoesNotExist = 140,

    FileException = 141,

    FileIsCorrupted = 142,

    UnsupportedCompression = 143,

    FileVersionNotSupported = 144,

    BadPageIndex = 145,

    AccessError = 146,

    BadImageDepth = 147,

    UnsupportedMultiframeContent = 148,

    NoMoreDataToRead = 149,

    UnsupportedFeature = 150,

    UnsupportedException = 151,

    UnsupportedOperation = 152,

    UnknownFormat = 153,

    BadFileFormat = 154,

    UnknownControl = 155,

    MemoryStreamNotReadable = 156,

    MemoryStreamNotSeekable = 157,

    MemoryStreamNotWritable = 158,

    CouldNotDisplayImage = 159,

    ControlNotFound = 160,

    ControlInvalidType = 161,

    ControlInvalidName = 162,

    InvalidPageIndex = 163,

    InvalidPattern = 164,

    InvalidIndex = 165,

    InvalidBarcodeType = 166,

    IndexExceedMaximumPointSize = 167,

    IndexNegative = 168,

    PointsNumberNotEnough = 169,

    IndexIs2DEncoder = 170,

    InvalidRegisteredBarcodeType = 171,

    failedToCreateSuggestedBarcode = 172,

    BarcodeNotFound = 173,

    ControlAlreadyInCollection = 174,

    OferSyntax = 175,

    BadColorNumber = 176,

    OferError = 177,

    OferFunctionNotAvailable = 178,

    OferUnknownVariable = 179,

    OferTooFewArgumentsInFunctionCall = 180,

    OferDevisionByZero = 181,

    OferInvalidInstructions = 182,

    OferVariableAttrNotCorrect = 183,

    OferUnknownFunction = 184,

    BadParameter = 185,

    EndOfDocument = 186,

    NoField = 187,

    EndOfFilter = 188,

    PdfViewerFailedToGetDocument = 189,

    PdfViewerFailedToGetPage = 190,

    PdfViewerFailedToRenderPage = 191,

    PdfError = 192,

    PdfOk = 193,

    PdfUnknown = 194,

    afpViewerUnknownError = 195,

    afpRendererUnknownError = 196,

    BadDataRead = 197,

    InvalidImageFilesList = 198,

    EmptyImage = 199,

    ServerError = 200,

    AuthentificationRequired = 201,

    InvalidSubscriptionKey = 202,

    DatabaseError = 203,

    /// <summary>
    /// False and True are ordinary status codes (204 and 205), not booleans, and do not convert to
    /// bool.
    /// </summary>
    False = 204,

    True = 205
  }

  /// <summary>
  /// The values run from 0 to 5 with no explicit None member, so the default value 0 means area
  /// selection.
  /// </summary>
  public enum MouseMode
  {
    MouseModeAreaSelection = 0,

    MouseModeAreaZooming = 1,

    MouseModeDefault = 2,

    MouseModeMagnifier = 3,

    Cursor = 4,

    CustomShape = 5,

  }

  /// <summary>
  /// None is 3, so a zero-initialised MouseWheelMode means page change, not "no wheel handling".
  /// </summary>
  public enum MouseWheelMode
  {
    MouseWheelModePageChange = 0,

    MouseWheelModeVerticalScroll = 1,

    MouseWheelModeZoom = 2,

    None = 3,

  }

  /// <summary>
  /// A WinForms control base for concrete viewers. Callers code against these virtual members, and
  /// a subclass supplies the real rendering, zoom, region and coordinate logic.
  /// </summary>
  public class ExternalViewer : ControlBase, IDisposable
  {
    #region viewer basic functions

    /// <summary>
    /// One logger shared by all instances. LoadFile writes slow-load messages to it.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(ExternalViewer));

    /// <summary>
    /// Dispose releases this container only when it is non-null.
    /// </summary>
    private IContainer components = null;

    public float _currentRotationByAngle = 0;

    /// <summary>
    /// Because the constructor is protected, only subclasses can create a viewer.
    /// InitializeComponent sets the default size and colours before any subclass constructor body
    /// runs.
    /// </summary>
    protected ExternalViewer()
    {
      InitializeComponent();
    }

    /// <summary>
    ///  The ViewerType to use
    /// </summary>
    public virtual ViewerType ViewerType { get; protected set; }

    /// <summary>
    /// The setter is private, so a subclass reports unsaved changes by overriding this property
    /// rather than assigning it. In the base class it stays false.
    /// </summary>
    public virtual bool HasChanges { get; private set; } = false;

    /// <summary>
    /// The list is created once per instance and never replaced, so references to it stay valid.
    /// Nothing here prevents duplicate page numbers being added. ClearChanges empties it.
    /// </summary>
    public List<int> ChangedPages { get; } = new List<int>();

    /// <summary>
    /// Viewer external Width
    /// </summary>
    public virtual int Width { get; private set; }

    /// <summary>
    /// Viewer external Height
    /// </summary>
    public virtual int Height { get; private set; }

    /// <summary>
    /// The PdfSize witdh in pixel, not zoomed
    /// </summary>
    public virtual int PageWidth { get; private set; }

    /// <summary>
    /// The PdfSize height in pixel, not zoomed
    /// </summary>
    public virtual int PageHeight { get; private set; }

    /// <summary>
    /// Like the other size and position properties, this has a private setter that the base never
    /// assigns, so it reads 0 unless overridden.
    /// </summary>
    public virtual int PageCount { get; private set; }

    public virtual int CurrentPage { get; private set; }

    public virtual float HorizontalResolution { get; private set; }

    public virtual float VerticalResolution { get; private set; }

    public virtual int RegionCount { get; private set; }

    /// <summary>
    /// Gamma and the settable properties below only store the assigned value in the base class.
    /// Applying that value to the display is left to an overriding subclass.
    /// </summary>
    public virtual float Gamma { get; set; }

    public virtual double Zoom { get; set; }

    public virtual bool ContinuousViewMode { get; set; }

    public virtual bool EnableMenu { get; set; }

    public virtual DisplayQuality DisplayQuality { get; set; }

    public virtual MouseMode MouseMode { get; set; }

    public virtual MouseWheelMode MouseWheelMode { get; set; }

    /// <summary>
    /// Empty hook. A subclass can place setup here that must run after construction.
    /// </summary>
    public virtual void Initialize()
    {
    }

    /// <summary>
    /// Empty in the base class.
    /// </summary>
    public virtual void RegisterKey()
    {
    }

    /// <summary>
    /// like zoom + 1 step
    /// </summary>
    public virtual void ZoomPlus()
    {
    }

    /// <summary>
    /// like zoom - 1 step
    /// </summary>
    public virtual void ZoomMinus()
    {
    }

    /// <summary>
    /// No-op in the base class, like the other zoom methods around it.
    /// </summary>
    public virtual void Fit()
    {
    }

    /// <summary>
    /// Zoom 100%
    /// </summary>
    public virtual void Zoom100()
    {
    }

    /// <summary>
    /// The area is passed as a Rectangle, and the base class ignores it.
    /// </summary>
    public virtual void ZoomArea(Rectangle areaToBeDisplayed)
    {
    }

    public virtual void ZoomWidth()
    {
    }

    /// <summary>
    /// The base class ignores the requested mode.
    /// </summary>
    public virtual void SetZoom(ZoomSetting mode)
    {
    }

    public virtual void Rotate(RotateFlipType type)
    {
    }

    /// <summary>
    /// The base class neither rotates nor updates _currentRotationByAngle.
    /// </summary>
    public virtual void RotateByAngle(float angle)
    {
    }

    /// <summary>
    /// The base class does nothing here. The numbering convention for page is set by the overriding
    /// viewer.
    /// </summary>
    public virtual void DisplayPage(int page)
    {
    }

    public virtual void DisplayNextPage()
    {
    }

    public virtual void DisplayPreviousPage()
    {
    }

    public virtual void CloseDocument()
    {
    }

    public virtual void SetRegionColor(int regionId, Color color)
    {
    }

    /// <summary>
    /// In the base class, every region query returns 0, so callers receive zeros until a subclass
    /// overrides these methods.
    /// </summary>
    public virtual int GetRegionID(int number)
    {
      return 0;
    }

    public virtual int GetRegionPage(int regionId)
    {
      return 0;
    }

    public virtual float GetRegionLeft(int regionId)
    {
      return 0;
    }

    public virtual float GetRegionTop(int regionId)
    {
      return 0;
    }

    public virtual float GetRegionWidth(int regionId)
    {
      return 0;
    }

    public virtual float GetRegionHeight(int regionId)
    {
      return 0;
    }

    /// <summary>
    /// The display area coordinates X, Y, W and H (in screen pixels).
    /// </summary>
    public virtual void GetDisplayedArea(ref int x, ref int y, ref int w, ref int h)
    {
    }

    /// <summary>
    /// Refresh and Redraw are empty hooks in this class.
    /// </summary>
    public virtual void Refresh()
    {
    }

    public virtual void Redraw()
    {
    }

    /// <summary>
    /// The ref outputs are left untouched in the base class, so the caller gets back whatever
    /// values it passed in.
    /// </summary>
    public virtual void CoordDocumentToViewer(int docX, int docY, ref int viewerX, ref int viewerY)
    {
    }

    public virtual void CoordViewerToDocument(int viewerX, int viewerY, ref int docX, ref int docY)
    {
    }

    /// <summary>
    /// Returns the text of the current page (only for PDF).
    /// </summary>
    public virtual string PdfGetPageText()
    {
      return "";
    }

    /// <summary>
    /// The returned Bitmap is IDisposable and belongs to the caller. Even the base 1x1 placeholder
    /// should be disposed.
    /// </summary>
    public virtual Bitmap GetPageThumbnailAsBitmap(int width, int height, int page, Color color)
    {
      return new Bitmap(1, 1);
    }

    public virtual void RemoveAllRegions()
    {
    }

    public virtual void RemoveRegionByName(string name)
    {
    }

    /// <summary>
    /// Parameters in pixels.
    /// </summary>
    public virtual int AddRegion(string name, int left, int top, int width, int height, ForegroundMixMode mixmode,
      Color color)
    {
      return 0;
    }

    /// <summary>
    /// Parameters in inches.
    /// </summary>
    public virtual int AddRegionInches(string name, float left, float top, float width, float height,
      ForegroundMixMode mixmode, Color color)
    {
      return 0;
    }

    /// <summary>
    /// Returns an empty string in the base class whatever the id.
    /// </summary>
    public virtual string GetRegionName(int id)
    {
      return "";
    }

    /// <summary>
    /// Set a new name to this Region ID.
    /// </summary>
    public virtual bool SetRegionName(int id, string name)
    {
      return false;
    }

    /// <summary>
    /// Sets the destination page of the Region.
    /// </summary>
    public virtual bool SetRegionPage(int id, int page)
    {
      return false;
    }

    /// <summary>
    /// The mouse position getters return 0 in the base class.
    /// </summary>
    public virtual int GetMouseLeftInDocument()
    {
      return 0;
    }

    public virtual int GetMouseTopInDocument()
    {
      return 0;
    }

    public virtual void ClearRect()
    {
    }

    /// <summary>
    /// Like the other ref-based getters, the base leaves the caller's values unchanged.
    /// </summary>
    public virtual void GetRectCoordinatesOnDocument(ref int left, ref int top, ref int width, ref int height)
    {
    }

    /// <summary>
    /// The scroll bar getters return 0, and SetVScrollBarPosition ignores its argument, in the base
    /// class.
    /// </summary>
    public virtual int GetVScrollBarPosition()
    {
      return 0;
    }

    public virtual int GetVScrollBarMaxPosition()
    {
      return 0;
    }

    public virtual void SetVScrollBarPosition(int position)
    {
    }

    /// <summary>
    /// Checks if the file opened is a PDF file.
    /// </summary>
    public virtual bool IsPdfFile()
    {
      return false;
    }

    /// <summary>
    /// The base class reports GenericError without touching the file. LoadFile is the timed entry
    /// point that calls this.
    /// </summary>
    public virtual ImageStatus DisplayFromFile(string filePath)
    {
      return ImageStatus.GenericError;
    }

    /// <summary>
    /// A field-like event can be invoked only from inside ExternalViewer itself, not from a
    /// subclass.
    /// </summary>
    public event EventHandler<EventArgs> PageDisplayed;

    /// <summary>
    /// should be always used to check for load time - BEWARE: this is slow
    /// </summary>
    public ImageStatus LoadFile(string filePath)
    {
      // The stopwatch measures only the DisplayFromFile call, including any subclass override.
      System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
      sw.Start();
      var status = DisplayFromFile(filePath);
      sw.Stop();
      // The check is strictly greater than 1000 ms. A 1500 ms load logs and breaks, while exactly
      // 1000 ms does not.
      if (sw.ElapsedMilliseconds > 1000)
      {
        // Writes the file path and the measured milliseconds to the shared logger.
        _log.InfoFormat($"Load of {filePath} take {sw.ElapsedMilliseconds} ms");
        // Pauses in the debugger only when one is attached, and at most once, so repeated slow
        // loads do not keep stopping execution.
        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Ladezeit für Datei ist sehr hoch");
      }

      // The status is returned unchanged whether or not the load was slow.
      return status;
    }

    /// <summary>
    /// Returns the page height in inches of the current PDF page 
    /// </summary>
    public virtual double PdfGetPageHeight()
    {
      return 0;
    }

    /// <summary>
    /// Returns the page width in inches of the current PDF page 
    /// </summary>
    public virtual double PdfGetPageWidth()
    {
      return 0;
    }

    /// <summary>
    /// DrawLine neu für die Linienanzeige bassierend auf tatsächlchen Koordinaten mit Breite und Höhe
    /// </summary>
    public virtual void DrawLine(List<System.Drawing.Rectangle> lines, string filePath, Linie line,
      bool clearExistingArrows)
    {
    }

    /// <summary>
    /// No-op in the base class.
    /// </summary>
    public virtual void DrawTextbox(string text, System.Drawing.Rectangle region)
    {
    }

    /// <summary>
    /// The dpi value defaults to 96 when omitted. The base class writes no file.
    /// </summary>
    public virtual void CreateDummyFile(List<Bitmap> bmps, int pageCount, string filename, int dpi = 96)
    {
    }

    /// <summary>
    /// virtueller Control wird implementiert um EnableMenu ein ausgeschaltenes ContextMenu zu überschreiben
    /// </summary>
    public virtual void ActivateContextMenu(bool activate)
    {
    }

    /// <summary>
    /// Converts a Rectangle representing a screen selection into a Rectangle with the original Image coordinates
    /// </summary>
    public virtual Rectangle ScreenToRectangleOnImage(System.Drawing.Rectangle region)
    {
      return Rectangle.Empty;
    }

    /// <summary>
    /// Returns a new 1x1 bitmap, which the caller must dispose.
    /// </summary>
    public virtual Bitmap GetRegionAsBitmap(Rectangle region)
    {
      return new Bitmap(1, 1);
    }

    /// <summary>
    /// Converts a Rectangle with the original Image coordinates into a Rectangle on the screen
    /// </summary>
    public virtual Rectangle RectangleOnImageToScreen(Rectangle regionInPixel)
    {
      return Rectangle.Empty;
    }

    /// <summary>
    /// No-op here. It does not clear ChangedPages or HasChanges.
    /// </summary>
    public virtual void SaveChanges(string filePath)
    {
    }

    /// <summary>
    /// Only the page list is emptied. HasChanges is not affected by this call.
    /// </summary>
    public virtual void ClearChanges()
    {
      this.ChangedPages.Clear();
    }

    protected override void Dispose(bool disposing)
    {
      // The disposing flag is true on an explicit Dispose call. Only then are managed components
      // released, never on the finalizer path.
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      // The control's own handles are freed by the base call, which runs whatever disposing is.
      base.Dispose(disposing);
    }

    /// <summary>
    /// SuspendLayout and ResumeLayout(false) batch these property changes without forcing an
    /// immediate layout pass. The 6x13 font-based scaling base lets the 169x150 default size scale
    /// with the system font.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      //
      // ExternalViewer
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ButtonShadow;
      this.Name = "ExternalViewer";
      this.Size = new System.Drawing.Size(169, 150);
      this.ResumeLayout(false);
    }
  }

  #endregion
}
