using System.Collections.Generic;

namespace valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Struct
{
    /// <summary>
    /// An import document as read by the barcode reader: its path, its page count and the barcodes
    /// found on its pages.
    /// </summary>
    public class DocumentInfoContainer
    {
        public string FilePath { get; private set; }

        public int PageCount { get; private set; }

        public List<ValrezaBarcode> Barcodes { get; private set; }

        public DocumentInfoContainer(string filePath, int pageCount, List<ValrezaBarcode> barcodes)
        {
            FilePath = filePath;
            PageCount = pageCount;
            Barcodes = barcodes;
        }
    }
}
