/*
 * Barcode kinds the reader reports; Unsupported is the fallback for any unmapped GdPicture 1D
 * type.
 */
namespace valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum
{
    public enum ValrezaBarcodeType
    {
        Code25,
        Code39,
        Code128,
        Ean8,
        Ean13,
        Upca,
        Upce,
        Codebar,
        Pdf417,
        Ocr,
        Unsupported
    }
}
