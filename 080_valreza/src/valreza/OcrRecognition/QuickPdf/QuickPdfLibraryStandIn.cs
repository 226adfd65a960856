// Stand-in for the vendor's wrappers (PDFLibrary) of the native Quick PDF libraries, which are not on
// this machine: the calls of IQuickPdf go to the Quick PDF stand-in in stubs/QuickPDF (PDFsharp, PdfPig).
namespace valreza.OcrRecognition.QuickPdf
{
    /// <summary>
    /// Derived classes only pass a version label. Every IQuickPdf member forwards to one wrapped
    /// PDFLibrary per instance, except the two font queries below, which answer 0 themselves.
    /// </summary>
    public abstract class QuickPdfLibraryStandIn : PDFLibraryBase, IQuickPdf
    {
        /// <summary>
        /// The global:: prefix picks the PDFLibrary in the root-level DebenuPDFLibraryDLL1511
        /// namespace. Unqualified, the name would resolve to
        /// valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1511.PDFLibrary, declared at the end
        /// of this file. That class derives from this one, so each constructor would build another
        /// and recurse until the stack overflows.
        /// </summary>
        private global::DebenuPDFLibraryDLL1511.PDFLibrary _library;

        protected QuickPdfLibraryStandIn(string dllFileName, string version)
        {
            // Each instance creates its own wrapped library and passes dllFileName through
            // unchanged.
            _library = new global::DebenuPDFLibraryDLL1511.PDFLibrary(dllFileName);
            // Version comes from the derived class, not from the wrapped library. It names the
            // label passed to base, not the library type actually called.
            Version = version;
        }

        public string Version { get; }
        public bool LibraryLoaded() => _library.LibraryLoaded();
        public int UnlockKey(string licenseKey) => _library.UnlockKey(licenseKey);
        public int NewDocument() => _library.NewDocument();
        public int Unlocked() => _library.Unlocked();
        public int LoadFromFile(string imageFileName, string password) => _library.LoadFromFile(imageFileName, password);
        /// <summary>
        /// The wrapped library's method for bytes is LoadFromString; this maps the IQuickPdf name
        /// onto it.
        /// </summary>
        public int LoadFromByteArray(byte[] file, string password) => _library.LoadFromString(file, password);
        public int PageCount() => _library.PageCount();
        public int SetMeasurementUnits(int measurementUnits) => _library.SetMeasurementUnits(measurementUnits);
        public int SelectPage(int pageNumber) => _library.SelectPage(pageNumber);
        public double PageWidth() => _library.PageWidth();
        public double PageHeight() => _library.PageHeight();
        public int PageRotation() => _library.PageRotation();
        public string GetPageText(int extractOptions) => _library.GetPageText(extractOptions);
        public int RemoveDocument(int docID) => _library.RemoveDocument(docID);
        public string GetInformation(int key) => _library.GetInformation(key);
        public void ReleaseLibrary() => _library.ReleaseLibrary();
        public int FindFonts() => _library.FindFonts();
        /// <summary>The stand-in reads no font programs: encoding and type are unknown (0).</summary>
        public int GetFontEncoding() => 0;
        /// <summary>
        /// FindFonts, GetFontID, SelectFont and FontName still reach _library, so fonts can be
        /// listed, selected and named. These two answers stay 0 whichever font is selected.
        /// </summary>
        public int FontType() => 0;
        public int GetFontID(int Index) => _library.GetFontID(Index);
        public int SelectFont(int fontId) => _library.SelectFont(fontId);
        public string FontName() => _library.FontName();
        public int GetPageImageList(int options) => _library.GetPageImageList(options);
        public int GetImageListCount(int ImageListID) => _library.GetImageListCount(ImageListID);
        public int GetImageListItemIntProperty(int ImageListID, int ImageIndexi, int PropertyID) => _library.GetImageListItemIntProperty(ImageListID, ImageIndexi, PropertyID);
        public double GetImageListItemDblProperty(int ImageListID, int ImageIndexi, int PropertyID) => _library.GetImageListItemDblProperty(ImageListID, ImageIndexi, PropertyID);
    }
}

// The library versions that QuickPdfLibraryFactory loads by the name of their DLL.
namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL0912
{
    /// <summary>
    /// Each namespace below declares its own PDFLibrary that differs only in the version string.
    /// All of them forward to the same wrapped library type.
    /// </summary>
    public class PDFLibrary : QuickPdfLibraryStandIn { public PDFLibrary(string dllFileName) : base(dllFileName, "09.12") { } }
}

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1411
{
    public class PDFLibrary : QuickPdfLibraryStandIn { public PDFLibrary(string dllFileName) : base(dllFileName, "14.11") { } }
}

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1511
{
    public class PDFLibrary : QuickPdfLibraryStandIn { public PDFLibrary(string dllFileName) : base(dllFileName, "15.11") { } }
}

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1711
{
    public class PDFLibrary : QuickPdfLibraryStandIn { public PDFLibrary(string dllFileName) : base(dllFileName, "17.11") { } }
}

namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL1811
{
    public class PDFLibrary : QuickPdfLibraryStandIn { public PDFLibrary(string dllFileName) : base(dllFileName, "18.11") { } }
}
