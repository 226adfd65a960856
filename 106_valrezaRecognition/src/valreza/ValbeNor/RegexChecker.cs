/*
 * Returns the trimmed value of each match of a pattern in a string, in match order, or null when
 * nothing matches or enumerating the matches throws.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace valreza.ValbeNor
{
    static class RegexChecker
    {
        // helper to evaluate all regex matches
        public static List<string> CheckRegexAllMatches(string SearchStr, string strRegEx)
        {
            MatchCollection mcall;
            List<string> Retval = new List<string>();
            // ExplicitCapture stops unnamed groups from capturing; only whole-match values are
            // used. The constructor sits outside the try, so an invalid pattern throws to the
            // caller.
            Regex myRegex = new Regex(strRegEx, RegexOptions.ExplicitCapture);

            if (myRegex.IsMatch(SearchStr))
            {
                try
                {
                    mcall = myRegex.Matches(SearchStr);

                    foreach (Match m in mcall)
                    {
                        Retval.Add(m.Value.Trim());
                    }
                    return Retval;
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                // Retval is still empty on this path, so the branch always returns null; callers
                // get null, never an empty list.
                if (Retval != null & Retval.Count > 0)
                {
                    return Retval;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
