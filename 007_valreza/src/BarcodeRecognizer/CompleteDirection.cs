/*
 * Two options, numbered from one, so the default value zero matches neither.
 */
namespace valreza.BarcodeRecognizer
{
    public enum CompleteDirection
    {
        Name = 1,
        Date,
    }
}
