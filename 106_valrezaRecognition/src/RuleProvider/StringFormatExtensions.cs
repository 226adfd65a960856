namespace valreza.Recognition
{
    public static class StringFormatExtensions
    {
        /// <summary>
        /// string.Format with this string as the format
        /// </summary>
        public static string FormatString(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
