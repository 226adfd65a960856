namespace valreza.ElectronicDataInterchange
{
    public static class ElectronicDataInterchangeExtensions
    {
        /// <summary>
        /// Removes <paramref name="prefix"/> from the start of <paramref name="text"/> when it stands there.
        /// </summary>
        public static string TrimPrefix(this string text, string prefix)
        {
            return text.StartsWith(prefix) ? text.Substring(prefix.Length) : text;
        }
    }
}
