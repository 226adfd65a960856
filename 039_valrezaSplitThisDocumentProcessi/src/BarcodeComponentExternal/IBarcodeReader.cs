/*
 * Contract for reading a file into a DocumentInfoContainer; GdBarcodeReader implements it.
 */
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Struct;

namespace valreza.SplitThis.DocumentProcessing.BarcodeComponentExternal
{
    public interface IBarcodeReader
    {
        DocumentInfoContainer GetImportDocumentContainer(string filePath);
    }
}
