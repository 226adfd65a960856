namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Document numbers (order, delivery note) in a comparable form.
    /// </summary>
    public static class SimpleTextNormalizer
    {
        /// <summary>
        /// Without "Nr", the surrounding punctuation and all spaces, e.g. "Nr. 12 34" gives "1234".
        /// </summary>
        public static string Normalize(string text)
        {
            return text.Replace("Nr", "")
                .Trim('/', '\\', ' ', '-', ',', '.', ':', ';', '(', ')', '[', ']', '{', '}')
                .Replace(" ", "");
        }
    }
}
