using valreza.AF.Common.PageOcr;

namespace valreza.Recognition
{
    public static class WordTypeExtension
    {
        /// <summary>
        /// Maps the CaptureThis word type onto the AF.Common word type of the same name. Any value
        /// not listed falls back to Word.
        /// </summary>
        public static WordType ToWordType(this valreza.CaptureThis.Common.PageOcr.WordType wordType)
        {
            switch (wordType)
            {
                case valreza.CaptureThis.Common.PageOcr.WordType.Word:
                    return WordType.Word;
                case valreza.CaptureThis.Common.PageOcr.WordType.ShortGroup:
                    return WordType.ShortGroup;
                case valreza.CaptureThis.Common.PageOcr.WordType.LongGroup:
                    return WordType.LongGroup;
                default:
                    return WordType.Word;
            }
        }
    }
}
