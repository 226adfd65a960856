/*
 * Reduces a date format string to the distinct date-part letters d, M and y, in order of first
 * appearance. Matching is case-sensitive, so minute 'm' or 'D' are ignored: "dd.MM.yyyy" yields
 * "dMy", "yyyy-MM-dd" yields "yMd", and a string without them yields "".
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
    public class FormatStringExtractor
    {
        public static string GetDMYFromFormatString(string formatString)
        {
            var dates = new List<char>(3);
            char[] specialChars = new char[] { 'd', 'M', 'y' };
            foreach (char token in formatString)
            {
                if (specialChars.Contains(token))
                {
                    if (!dates.Contains(token))
                    {
                        dates.Add(token);
                    }
                }
            }

            var result = string.Join("", dates);
            return result;
        }
    }
}
