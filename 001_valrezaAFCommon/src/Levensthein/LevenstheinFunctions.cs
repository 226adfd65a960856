using System;

namespace valreza.AF.Common.Levensthein
{
    /// <summary>
    /// Levenshtein-Distanz (Einfügen, Löschen, Ersetzen kosten je 1), Groß-/Kleinschreibung zählt.
    /// </summary>
    public static class LevenstheinFunctions
    {
        /// <summary>
        /// Mit zwei Zeilenvektoren statt der ganzen Matrix. Ist maxDistanceToBreak größer 0 und
        /// übersteigt schon das Minimum einer Zeile diesen Wert, wird abgebrochen und dieses Minimum
        /// (also ein Wert größer maxDistanceToBreak) zurückgegeben.
        /// </summary>
        public static int VectorLevenshtein(this string source, string target, int maxDistanceToBreak = -1)
        {
            source = source ?? string.Empty;
            target = target ?? string.Empty;
            var previous = new int[target.Length + 1];
            var current = new int[target.Length + 1];
            for (int j = 0; j <= target.Length; j++)
            {
                previous[j] = j;
            }

            for (int i = 1; i <= source.Length; i++)
            {
                current[0] = i;
                int rowMin = current[0];
                for (int j = 1; j <= target.Length; j++)
                {
                    int cost = source[i - 1] == target[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                    rowMin = Math.Min(rowMin, current[j]);
                }

                if (maxDistanceToBreak > 0 && rowMin > maxDistanceToBreak)
                {
                    return rowMin;
                }

                var swap = previous;
                previous = current;
                current = swap;
            }

            return previous[target.Length];
        }

        /// <summary>
        /// Die Distanz über die volle Matrix.
        /// </summary>
        public static int DefaultLevenshtein(string source, string target)
        {
            source = source ?? string.Empty;
            target = target ?? string.Empty;
            var d = new int[source.Length + 1, target.Length + 1];
            for (int i = 0; i <= source.Length; i++) d[i, 0] = i;
            for (int j = 0; j <= target.Length; j++) d[0, j] = j;
            for (int i = 1; i <= source.Length; i++)
            {
                for (int j = 1; j <= target.Length; j++)
                {
                    int cost = source[i - 1] == target[j - 1] ? 0 : 1;
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[source.Length, target.Length];
        }
    }
}
