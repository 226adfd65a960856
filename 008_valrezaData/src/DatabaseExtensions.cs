using System.Text.RegularExpressions;

namespace valreza.Data
{
    public static class DatabaseExtensions
    {
        public static string ExtractCountQuery(this string query)
        {
            if (Regex.IsMatch(query, @"^select \* from", RegexOptions.IgnoreCase))
            {
                return query.Substring(0, 7) + "Count(*)" + query.Substring(8);
            }

            return null;
        }
    }
}
