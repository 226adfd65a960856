/*
 * Turns a collection of integers into a short text of consecutive runs and single values.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Writes a list of row numbers as ranges, e.g. 1, 2, 3, 5, 7, 8 as "1-3, 5, 7-8".
    /// </summary>
    public static class FormatListOfIntToRange
    {
        public static string BuildRangesByListOfNumbers(IEnumerable<int> numbers)
        {
            // Duplicates are dropped and the values sorted: 3, 1, 2, 2, 5 becomes 1, 2, 3, 5 and
            // then "1-3, 5". An empty input gives an empty string.
            var sorted = numbers.Distinct().OrderBy(x => x).ToList();
            var ranges = new List<string>();
            for (int i = 0; i < sorted.Count; i++)
            {
                var start = sorted[i];
                // Moves i past consecutive values. The outer loop's i++ then starts the next run
                // right after the last value taken.
                while (i + 1 < sorted.Count && sorted[i + 1] == sorted[i] + 1)
                {
                    i++;
                }
                ranges.Add(start == sorted[i] ? start.ToString() : start + "-" + sorted[i]);
            }
            return string.Join(", ", ranges);
        }
    }
}
