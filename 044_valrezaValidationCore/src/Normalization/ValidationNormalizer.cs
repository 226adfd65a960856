/*
 * Rewrites article numbers into a comparable form, choosing the rule set by manufacturer name.
 * NormalizeArticleNumber guards empty input and dispatches. Each manufacturer routine makes fresh
 * SimpleConditions and SimpleNormalizations helpers and tries patterns in a fixed order, where the
 * first match wins. Text that fits no pattern is returned as given or only stripped of spaces.
 */
using System;
using System.Text.RegularExpressions;

namespace valreza.Validation.Core.Normalization
{
    public class ValidationNormalizer
    {
        public static string NormalizeArticleNumberFord(string text)
        {
            var s = new SimpleNormalizations();
            var c = new SimpleConditions();

            // Rules are tried top to bottom and the first match decides. This one needs nine
            // characters, three trailing capitals and digits before them: "123456ABC" becomes
            // "123456".
            if(c.HATLAENGE(text, 9) && c.ENDETMITB(text, 3) && c.ISTNUMERISCH(s.HINTENABSCHNEIDEN(text, 3)))
            {
                return s.HINTENABSCHNEIDEN(text, 3);
            }
            else if(c.HATLAENGE(text, 8) && c.ISTNUMERISCH(text) && c.STARTETMIT(text, "0"))
            {
                // Eight digits with a leading zero lose that zero: "01234567" becomes "1234567".
                return s.VORNEABSCHNEIDEN(text, 1);
            }
            else if(c.HATLAENGE(text, 9) && c.STARTETMIT(text, "0") && c.ENDETMITB(text, 1) && c.ISTNUMERISCH(s.HINTENABSCHNEIDEN(text, 1)))
            {
                // Nine characters, a leading zero, one trailing capital and digits between:
                // "01234567A" loses both ends and becomes "1234567".
                var t = s.VORNEABSCHNEIDEN(text, 1);
                return s.HINTENABSCHNEIDEN(t, 1);
            }
            else if ((c.HATLAENGE(s.GLÄTTEN(text), 6) || c.HATLAENGE(s.GLÄTTEN(text), 7)) && c.ISTNUMERISCH(s.GLÄTTEN(text)))
            {
                // Six or seven digits once spaces are removed are returned without spaces: "123
                // 456" becomes "123456".
                return s.GLÄTTEN(text);
            }
            else if (c.HATLAENGE(text, 9) && c.ENTHAELTREGEX(text, @"(([A-Z]{2}\d)|([A-Z]\d[A-Z]))$") && c.ISTNUMERISCH(s.HINTENABSCHNEIDEN(text, 3)))
            {
                // Reached only after the three-capitals rule failed. The last three characters are
                // two capitals and a digit, or capital, digit, capital: "123456AB1" becomes
                // "123456".
                return s.HINTENABSCHNEIDEN(text, 3);
            }
            else if (c.HATLAENGE(text, 10) && c.ENTHAELTREGEX(text, @"0(([A-Z]{2}\d)|([A-Z]\d[A-Z])|([A-Z]{3}))$") && c.ISTNUMERISCH(s.HINTENABSCHNEIDEN(text, 4)))
            {
                // Ten characters ending in a zero plus a three-character letter/digit group, with
                // six digits before: "1234560AB1" becomes "123456".
                return s.HINTENABSCHNEIDEN(text, 4);
            }
            else
            {
                // No rule matched, so the text is returned untouched, spaces included.
                return text;
            }
        }

        public static string NormalizeArticleNumberDalrodex(string text)
        {
            var s = new SimpleNormalizations();

            // Strips the listed punctuation and then spaces: "(AB 12)*" becomes "AB12". Called
            // directly with null, this throws.
            text = text.Replace("(", "");
            text = text.Replace(")", "");
            text = text.Replace("*", "");
            text = text.Replace("#", "");
            text = text.Replace("!", "");
            text = s.GLÄTTEN(text);
            
            return text;
        }

        public static string NormalizeArticleNumberVW(string text)
        {
            var s = new SimpleNormalizations();
            
            // The first choice is an eight-digit run at the start, optionally after up to five
            // digits and a space: "12 12345678" yields "12345678".
            var m = Regex.Match(text, @"^(\d{1,5} )?(?<ARBEITSPOS>\d{8})");

            if (m.Success)
            {                
                string arbeitspos = m.Groups["ARBEITSPOS"].Value;
                
                return arbeitspos;
            }
            else
            {
                // Otherwise the method searches right to left for space-separated groups of 1–3,
                // 3, 3 and optionally 1–3 capitals or digits. Spaces and leading zeros are then
                // removed, so "0A1 234 567" yields "A1234567".
                m = Regex.Match(text, @"^(\d{1,5} )?(?<TEILEPOS>[A-Z0-9]{1,3} [A-Z0-9]{3} [A-Z0-9]{3}( [A-Z0-9]{1,3})?)", RegexOptions.RightToLeft);

                if (m.Success)
                {
                    string teilepos = s.GLÄTTEN(m.Groups["TEILEPOS"].Value);
                    teilepos = s.GLÄTTEN(teilepos);
                    teilepos = s.VORNEENTFERNEN(teilepos, '0');
                    
                    return teilepos;
                }
                else
                {   
                    // If neither pattern matches, texts of eight or more characters come back
                    // without spaces and shorter ones come back unchanged.
                    if(text.Length >= 8)
                    {
                        var tx = s.GLÄTTEN(text);
                        text = s.VORNEENTFERNEN(text, '0');

                        return tx;
                    }

                    return text;
                }
            }
        }

        public static string NormalizeArticleNumber(string text, string manufacturer = null)
        {
            // Null or empty input is returned as is, so the routines below never receive null from
            // here.
            if (String.IsNullOrEmpty(text)) { return text; }

            if(manufacturer != null)
            {
                // Names are compared ignoring case. A null manufacturer, or one that matches none
                // of these checks, falls through to the default rule.
                if (manufacturer.ToUpper().Equals("DALRODEX", StringComparison.OrdinalIgnoreCase)) { return NormalizeArticleNumberDalrodex(text); }
                if (manufacturer.ToUpper().Equals("FORD", StringComparison.OrdinalIgnoreCase)) { return NormalizeArticleNumberFord(text); }
                if (manufacturer.ToUpper().Equals("VW", StringComparison.OrdinalIgnoreCase) || manufacturer.ToUpper().Equals("VOLKSWAGEN", StringComparison.OrdinalIgnoreCase) || manufacturer.ToUpper().Equals("SKODA", StringComparison.OrdinalIgnoreCase) || manufacturer.ToUpper().Equals("AUDI", StringComparison.OrdinalIgnoreCase) || manufacturer.ToUpper().Equals("SEAT", StringComparison.OrdinalIgnoreCase)) { return NormalizeArticleNumberVW(text); }
            }
            // The default rule only removes spaces.
            return NormalizeArticleNumberDefault(text);
        }

        public static string NormalizeArticleNumberDefault(string text)
        {
            var s = new SimpleNormalizations();

            return s.GLÄTTEN(text);
        }
    }
}
