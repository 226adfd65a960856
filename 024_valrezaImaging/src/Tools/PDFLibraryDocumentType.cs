namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Document type.
    /// </summary>
    public enum PDFLibraryDocumentType
    {
        /// <summary>
        /// Bitmap Image
        /// </summary>
        BMP,
        /// <summary>
        /// JPEG Image
        /// </summary>
        JPEG,
        /// <summary>
        /// Windows Metafile
        /// </summary>
        WMF,
        /// <summary>
        /// Enhanced Metafile
        /// </summary>
        EMF,
        /// <summary>
        /// Encapsulated PostScript
        /// </summary>
        EPS,
        /// <summary>
        /// PNG Image
        /// </summary>
        PNG,
        /// <summary>
        /// GIF Image
        /// </summary>
        GIF,
        /// <summary>
        /// TIFF Image
        /// </summary>
        TIFF,
        /// <summary>
        /// EMF+ 
        /// </summary>
        EMFPlus,
        /// <summary>
        /// HTML5
        /// </summary>
        HTML5,
        /// <summary>
        /// GroupFour TIFF File format
        /// </summary>
        G4TIFF
    }
}
