/*
 * Shared by reader and writer: the fixed set of characters that may separate fields, and
 * GetAllowedSeparators, which returns the members of a given set that occur in config, in that
 * set's order.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.FileNameDataConverter
{
    public abstract class FileNameDataConverterBase
    {
        protected readonly char[] PossibleSeparators = new[] { ' ', '_', '-', '.', '=', '\\', '/', ':', '#' };
        protected char[] GetAllowedSeparators(string config, char[] possibleSeparators)
        {
            var s = new List<char>();
            foreach (var c in possibleSeparators)
            {
                if (config.Contains(c.ToString() ?? ""))
                {
                    s.Add(c);
                }
            }
            return s.ToArray();
        }
    }
}
