/*
 * Base values 0 to 3 plus AlternativeList = 4; None, First and DistinctWithKomma only alias
 * earlier values.
 */
namespace valreza.CaptureThis.Common.Presentation
{
    public enum AlternativeTextMode
    {
        Unknown,

        ShowFirst,

        Join,

        Hide,
        // used by the completion screens (130)
        None = Hide,
        First = ShowFirst,
        DistinctWithKomma = Join,
        AlternativeList = 4
    }
}
