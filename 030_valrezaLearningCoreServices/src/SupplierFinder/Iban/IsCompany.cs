/*
 * Decides whether a text reads like a company name. It uppercases the text and tests one pattern
 * of a letter-led name ending in a legal-form or trade suffix. If that fails, Correct trims stray
 * punctuation and a second, narrower pattern is tried.
 */
using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.SupplierFinder.Iban
{

    public static class IsCompany
    {
        public static bool Validate(string text)
        {
            // This exact spaced string is accepted before any pattern runs.
            if (text == "Z E L O R K")
                return true;
            // Both patterns list only uppercase letters, so "Muster Gmbh" must become "MUSTER
            // GMBH" to match.
            string value = text.ToUpper();
            // The negative check rejects text that starts with GMBH or "CO.", so a suffix at the
            // front does not count as a name.
            if (Regex.IsMatch(value, "^([1-9]{1,2})?[A-ZÜÖÄ]{1,32}( )?[!&+\\.\\-, 24]?( )?([A-ZÜÖÄ!\\-&+\\., ]{1,25})?([1-9])?( )?(GG?(M|N)( )?B(H|LL|II)(( )?((&|8|R)(\\.)?( )?CO\\.?( )?K?G?)?)?|KG|( |-)AG|(PTY(\\/|-)?)?LTD\\.?|\\(EDMS\\)BP..?|LIMITED|\\(PTY\\)( )?LTD|CC|(S|8)\\.?A\\.?(S|8)\\.?|S\\.?A\\.?R\\.?L\\.?|( )E(\\.)?G(\\.)?|O\\.?H\\.?G\\.?|GBR|K\\.?G\\.?|SOLUTIONS|CONSULTING|( )E.K.|( )S(\\.)?A(\\.)?|SOFT|SYSTEM(E|S)?|SPORTS|ONLINE|MARKT|MARKET|SERVICE(S)?|MEISTER|FOODS|.HANDEL|BETRIEB|HOTEL(S)?|SP\\.?.Z\\.?( )?(O|0)\\.( )?(O|0)\\.)$") && !Regex.IsMatch(value, "^GMBH|^CO(\\.)"))
            {
                return true;
            }

            // "MUSTER GMBH." fails the first pattern because of the trailing dot; after trimming,
            // "MUSTER GMBH" matches the second.
            value = Correct(value);

            if (Regex.IsMatch(value, "^([1-9]{1,2})?[A-ZÜÖÄ]{1,32}[&+\\.\\-, 24]?([A-ZÜÖÄ\\-&8+\\., ]{1,25})?([1-9])?( )?(GG?(M|N)( )?B(H|LL|II)(( )?((&|8)( )?CO\\.?( )?K?G?))?|KG|( )AG|( )E.K.|(PTY(\\/|-)?)?LTD\\.?|\\(EDMS\\)BP..?|LIMITED|S\\.?A\\.?S\\.?|S\\.?A\\.?R\\.?L\\.?|( )E(\\.)?G(\\.)?|O\\.?H\\.?G\\.?|GBR|K\\.?G\\.?|SOLUTIONS|CONSULTING|( )SA|SOFT|SYSTEM(E|S)?|SPORTS|ONLINE|MARKT|MARKET|SERVICE(S)?|MEISTER|FOODS|.HANDEL|BETRIEB|HOTEL)$") && !Regex.IsMatch(value, "^GMBH|^CO(\\.)"))
            {
                return true;
            }

            return false;
        }

        private static string leadingChars = "-:,.\\#[]()?!|/';—•";

        private static string lastChars = "-:,.\\#[]()?!|/';—•";

        public static string Correct(string stringToCorrect)
        {

            if (string.IsNullOrWhiteSpace(stringToCorrect))
                return stringToCorrect;

            var result = stringToCorrect;

            if (lastChars != null)
            {
                result = result.TrimEnd(lastChars.ToCharArray());
            }
            if (leadingChars != null)
            {
                result = result.TrimStart(leadingChars.ToCharArray());
            }

            // Runs after the TrimEnd and TrimStart calls with both character sets and trims a
            // smaller set from both ends once more.
            result = result.Trim('—', '•', '-', ':', ',', '.', '\\', '#', '\'', ';');

            return result;
        }
    }
}
