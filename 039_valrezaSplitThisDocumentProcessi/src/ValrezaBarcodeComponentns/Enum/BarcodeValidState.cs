/*
 * Three-state check result; Unknown is 0, so it is the default value.
 */
namespace valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum
{
    public enum BarcodeValidState
    {
        Unknown,
        Valid,
        Invalid
    }
}
