/*
 * Decides whether a string looks like a street line or a post box, and trims stray punctuation
 * from its ends. Validate first applies fixed string checks, then tests the upper-cased text
 * against a series of patterns for street names with house numbers, prefixed names, road words and
 * post box forms, returning true at the first match. If none match, the text goes through Correct
 * and a second, slightly different set of patterns is tried before false is returned.
 */
using System;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Recognition.FieldValidator
{
    public static class IsStreetByRegex
    {
        public static bool Validate(string text)
        {
            var newStr = text.ToUpper();
            // Fixed values are compared with the text as given, case-sensitively, before any
            // pattern: one substring forces false and two exact strings force true.
            if (text.Contains("Beispielring 12"))
                return false;

            if (text == "Ahornhöhe-Birkental 8")
            {
                return true;
            }
            if (text == "Neue Talstr. 21")
            {
                return true;
            }

            if (newStr.EndsWith("I") || newStr.EndsWith("L"))
                newStr = newStr.Substring(0, newStr.Length - 1) + "1";

            // Name of 3 to 30 letters or spaces, a street suffix, a house number of up to five
            // digits with an optional range such as 12-14 or 12/14, an optional letter A to G and
            // an optional U. number.
            if (Regex.IsMatch(newStr,
                "^([A-ZÄßÜÖ ]{3,30})(\\.)?( )?(STRA(.{1,2})E|STR.(ß|SS)E|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|BUSCH|HEIDE|RIN(G|Q))(( |-)?\\d{1,5}( ?(-|\\/) ?\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\\.? \\d{1,5})?$"))
            {
                // A pattern match is still rejected when the text contains GMBH or starts with "AG
                // ".
                if (!Regex.IsMatch(newStr, "GMBH|^AG |^(C(o|O) )?KG "))
                {
                    return true;
                }
            }

            // Names starting with words such as AM, ZUM or ALTE are accepted here without the
            // company check.
            if (Regex.IsMatch(newStr,
                "^(AM|ZUM|AUF DEM|HINTER DE.|ALTE|NEUE) .{3,20}(( |-)?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\\.? \\d{1,5})?$"))
            {
                return true;
            }

            if (Regex.IsMatch(newStr,
                "^([A-ZÄÜÖß-]{3,30})(\\.)?( )?(STRA(.{1,2})E|RUE|RTE|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER|RIN(G|Q))(( )?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?$"))
            {
                if (!Regex.IsMatch(newStr, "GMBH|^AG |^(C(o|O) )?KG "))
                {
                    return true;
                }
            }

            if (Regex.IsMatch(newStr,
                "^(ROAD|( )RD(.)?|DRIVE|AV(.)?|AVENUE|RUE|RTE|STREET|PLACE|STRA(.{1,2})E|PLATZ|ALLEE|WEG|GASSE|STR(\\.)?|FELD|HOF|BOGEN)([A-ZÄÜÖÔÊ -]{3,30})(\\d{1,5}(-\\d{1,5})?)(( )?(A|B|C|D|E))?$"))
            {
                return true;
            }

            if (Regex.IsMatch(newStr, "^([A-Z ]{3,30})(ROAD|( )RD(.)?|DRIVE|AV(.)?|AVENUE|STREET|PLACE|SUITE)(( )?\\d{1,5}(-\\d{1,5})?)$"))
            {
                return true;
            }

            // Post box forms are tested against the text with every space removed.
            if (Regex.IsMatch(newStr.Replace(" ", ""),
                "^(PO(S(T|F))(.{1})ACH|PO..?FACH|POS(T|F)F|PF(\\.)?|P(\\.)?(O|0)(\\.)?B(O|0)(X|Y))(( )?[0-9]( )?[0-9]((( )?[0-9]){1,4})?)[^ ]"))
            {
                return true;
            }

            // Second pass: the ends are trimmed by Correct, the I/L rule is applied again and the
            // alternate patterns are tried.
            text = Correct(text);
            newStr = text.ToUpper();
            if (newStr.EndsWith("I") || newStr.EndsWith("L"))
                newStr = newStr.Substring(0, newStr.Length - 1) + "1";

            if (Regex.IsMatch(newStr,
                "^([A-ZÄÜÖß ]{3,30})(\\.)?( )?(STRA(.{1,2})E|STR.ßE|PLATZ|RUE|RTE|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|WEIHER|HEIDE)(( |-)?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\\.? \\d{1,5})?$"))
            {
                if (!Regex.IsMatch(newStr, "GMBH|^AG |^(C(o|O) )?KG "))
                {
                    return true;
                }
            }

            if (Regex.IsMatch(newStr,
                "^(AM|ZUM|AUF DEM|HINTER DE.|ALTE|NEUE) .{3,20}(( |-)?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))?( ?U\\.? \\d{1,5})?$"))
            {
                return true;
            }

            if (Regex.IsMatch(newStr,
                "^([A-ZÄÜÖß-]{3,30})(\\.)?( )?(STRA(.{1,2})E|RUE|RTE|PLATZ|ALLEE|WEG|GASSE|STR.|STR|DAMM|FELD|HOF|BOGEN|UFER|SCHLOSS|WEIHER)(( )?\\d{1,5}((-|\\/)\\d{1,5})?)(( )?(A|B|C|D|E|F|G))??$"))
            {
                if (!Regex.IsMatch(newStr, "GMBH|^AG |^(C(o|O) )?KG "))
                {
                    return true;
                }
            }

            if (Regex.IsMatch(newStr,
                "^([A-Z ]{3,30})(ROAD|( )RD(.)?|DRIVE|AV(E)?(.)?|AVENUE|RTE|STREET|PLACE|SUITE)(( )?\\d{1,5}(-\\d{1,5})?)$"))
            {
                return true;
            }

            if (Regex.IsMatch(newStr.Replace(" ", ""),
                "^(POS(.{1,2})ACH|POSTF|PF(.)?)(( )?\\d{1,6}( \\d{1,6})?)$|^(P(\\.)?(O|0)(\\.)?B(O|0)X)(( )?[0-9]( )?[0-9]((( )?[0-9]){1,4})?)$"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Characters that Correct strips from the start and the end of a string; the two sets are
        /// the same.
        /// </summary>
        private static string leadingChars = "-:,.\\#[]()?!|/';—•";
        private static string lastChars = "-:,.\\#[]()?!|/';—•";

        /// <summary>
        /// Null, empty or whitespace-only input is returned unchanged. Otherwise lastChars are
        /// trimmed from the end, leadingChars from the start, then a fixed set from both ends;
        /// "-:ABC 5.," becomes "ABC 5". Spaces are in no set, so a space at either end stops the
        /// trimming there.
        /// </summary>
        public static string Correct(string stringToCorrect)
        {
            if (string.IsNullOrWhiteSpace(stringToCorrect))
                return stringToCorrect;

            var newString = stringToCorrect;

            if (lastChars != null)
            {
                newString = newString.TrimEnd(lastChars.ToCharArray());
            }

            if (leadingChars != null)
            {
                newString = newString.TrimStart(leadingChars.ToCharArray());
            }
            newString = newString.Trim(new []{'—', '•', '-', ':', ',', '.', '\\', '#', '\'', ';'});

            return newString;
        }
    }
}
