namespace valreza.Sepa
{
    public static class StringExtensions
    {
        /// <summary>
        /// Kürzt auf höchstens maxLength Zeichen; null und kürzere Texte bleiben wie sie sind.
        /// </summary>
        public static string SafeSubstring(this string value, int maxLength)
        {
            return value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
