// Stand-in for the rest of the vendor's 09.16 wrapper, whose native library is not on this machine:
// its function table (dll) and the calls of IQuickPdf go to the Quick PDF stand-in (see QuickPdfLibraryStandIn).
namespace valreza.OcrRecognition.QuickPdf.DebenuPDFLibraryDLL0916
{
    public partial class PDFLibrary
    {
        /// <summary>
        /// Nested subclass that only fixes the version label. PDFLibrary.Version reports 09.16,
        /// while every call runs in the base class with the given DLL file name.
        /// </summary>
        private class Library : QuickPdfLibraryStandIn { public Library(string dllFileName) : base(dllFileName, "09.16") { } }

        private readonly Library _library;
        /// <summary>
        /// Function table built once in the constructor. Its two filled entries route back into
        /// _library and ignore their id argument.
        /// </summary>
        private readonly DLL dll;
        private readonly int instanceID = 1;

        public PDFLibrary(string dllFileName)
        {
            _library = new Library(dllFileName);
            // The lambdas capture this and read _library when they run, not when they are built.
            // Each call through dll therefore reaches the same Library object as the public
            // methods.
            dll = new DLL
            {
                DebenuPDFLibraryUnlockKey = (id, key) => _library.UnlockKey(key),
                DebenuPDFLibraryUnlocked = id => _library.Unlocked(),
            };
        }

        /// <summary>
        /// Every member from here on forwards one to one to _library and adds no checks. Return
        /// codes, null strings and exceptions come straight from QuickPdfLibraryStandIn.
        /// </summary>
        public string Version => _library.Version;
        public bool LibraryLoaded() => _library.LibraryLoaded();
        public int NewDocument() => _library.NewDocument();
        public int LoadFromFile(string imageFileName, string password) => _library.LoadFromFile(imageFileName, password);
        /// <summary>
        /// Despite its name, this takes the file's bytes as a byte array and hands them, with the
        /// password unchanged, to LoadFromByteArray.
        /// </summary>
        public int LoadFromString(byte[] file, string password) => _library.LoadFromByteArray(file, password);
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
        public int GetFontEncoding() => _library.GetFontEncoding();
        public int GetFontID(int Index) => _library.GetFontID(Index);
        public int SelectFont(int fontId) => _library.SelectFont(fontId);
        public int FontType() => _library.FontType();
        public string FontName() => _library.FontName();
        public int GetPageImageList(int options) => _library.GetPageImageList(options);
        public int GetImageListCount(int ImageListID) => _library.GetImageListCount(ImageListID);
        public int GetImageListItemIntProperty(int ImageListID, int ImageIndexi, int PropertyID) => _library.GetImageListItemIntProperty(ImageListID, ImageIndexi, PropertyID);
        public double GetImageListItemDblProperty(int ImageListID, int ImageIndexi, int PropertyID) => _library.GetImageListItemDblProperty(ImageListID, ImageIndexi, PropertyID);
    }
}
