using valreza.AF.Common.Fuzzy;

namespace valreza.AF.Common.Static
{
    public static class Statics
    {
        /// <summary>
        /// Zeichen, die vor Soundex und Keyword-Vergleichen entfernt werden.
        /// </summary>
        public const string SoundexReplacement = FuzzySearch.SoundexReplacement;
    }
}
