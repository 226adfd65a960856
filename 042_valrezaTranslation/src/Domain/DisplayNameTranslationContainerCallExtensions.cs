namespace valreza.Translation.Domain
{
    /// <summary>
    /// The forms in which callers set texts with parameter names that <see cref="DisplayNameTranslationContainer"/> doesn't have.
    /// </summary>
    public static class DisplayNameTranslationContainerCallExtensions
    {
        /// <summary>
        /// Slot 0 holds German and slot 1 holds English: text0 and text1 are textDe and textEn.
        /// </summary>
        public static DisplayNameTranslationContainer SetTexts(this DisplayNameTranslationContainer container, string text0 = null, string text1 = null)
        {
            return container.SetTexts(textDe: text0, textEn: text1);
        }
    }
}
