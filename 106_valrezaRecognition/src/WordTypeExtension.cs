using valreza.AF.Common.PageOcr;

namespace valreza.Recognition
{
    public static class WordTypeExtension
    {
        /// <summary>
        /// Maps the recognition word type onto the AF.Common word type of the same name. Any value
        /// not listed falls back to Word.
        /// </summary>
        public static valreza.AF.Common.PageOcr.WordType ToWordType(this WordType wordType)
        {
            switch (wordType)
            {
                case WordType.Word:
                    return valreza.AF.Common.PageOcr.WordType.Word;
                case WordType.ShortGroup:
                    return valreza.AF.Common.PageOcr.WordType.ShortGroup;
                case WordType.LongGroup:
                    return valreza.AF.Common.PageOcr.WordType.LongGroup;
                default:
                    return valreza.AF.Common.PageOcr.WordType.Word;
            }
        }
    }
}
