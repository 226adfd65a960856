namespace valreza.ImportExport.Import
{
    /// <summary>
    /// Source names as the remote SQL sources use them.
    /// </summary>
    public static class SqlExtensions
    {
        /// <summary>
        /// The name without the quoting characters of SQL, e.g. "[dbo].[Kostenstellen]" gives
        /// "dbo.Kostenstellen", as SQL Server names the object in its messages.
        /// </summary>
        public static string RemoveSqlSpecialChars(this string name)
        {
            if (name == null) return null;
            foreach (var c in new[] { "[", "]", "\"", "'", "`", ";" })
            {
                name = name.Replace(c, string.Empty);
            }
            return name;
        }

        /// <summary>
        /// The name between the configured prefix and postfix, e.g. "Kostenstellen" with "v_" and
        /// "_2024" gives "v_Kostenstellen_2024".
        /// </summary>
        public static string AddPrefixPostFix(this string name, string prefix, string postfix)
        {
            return (prefix ?? string.Empty) + name + (postfix ?? string.Empty);
        }
    }
}
