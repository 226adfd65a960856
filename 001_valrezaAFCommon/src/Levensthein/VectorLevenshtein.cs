using System;
using System.Text.RegularExpressions;

namespace valreza.AF.Common.Levensthein
{
    /// <summary>
    /// Prozentwerte über die Levenshtein-Distanz: die Eingaben werden klein geschrieben und
    /// Leerraum zu einem Leerzeichen zusammengefasst; Distanz in Prozent = Distanz / längere Länge.
    /// </summary>
    public class VectorLevenshtein : ILevenshteinPercentage
    {
        public int GetDistance(string source, string target)
        {
            return LevenstheinFunctions.VectorLevenshtein(source, target);
        }

        public decimal GetDistancePercentage(string s, string t)
        {
            s = Normalize(s);
            t = Normalize(t);
            int length = Math.Max(s.Length, t.Length);
            if (length == 0)
            {
                return 0;
            }

            return LevenstheinFunctions.VectorLevenshtein(s, t) * 100m / length;
        }

        public decimal GetEqualPercentage(string s, string t)
        {
            return 100m - GetDistancePercentage(s, t);
        }

        private static string Normalize(string input)
        {
            return Regex.Replace((input ?? string.Empty).ToLowerInvariant(), @"\s+", " ").Trim();
        }
    }
}
