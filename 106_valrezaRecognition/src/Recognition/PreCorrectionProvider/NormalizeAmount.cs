/*
 * Three pre-correction providers clean a recognized text value, each through a Correct method that
 * takes the raw string and returns the corrected one. NormalizeAmount trims configured characters
 * at both ends, drops trailing letters, applies a replacement table and shortens one doubled
 * separator. Its settings live in static fields, so a value set through any instance is seen by
 * every instance and by the static CorrectValue. ReplaceRegex deletes regex matches and can then
 * strip special or non-number characters. SimpleCorrections trims and replaces with per-instance
 * settings and can reshape a ten-character value holding the current year.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Validation;
using valreza.Recognition.ConfigurationForms;
using System.Text;

namespace valreza.Recognition.Recognition.PreCorrectionProvider
{
    [System.Serializable]
    public class NormalizeAmount : IPreCorrectionProvider
    {
        public override string ToString()
        {
            return "Normalize Amount";
        }
        /// <summary>
        /// Entries are split on '|' and each one is 'from=to'; an empty 'to' deletes the text. They
        /// run in order, so '()=0' runs before '(=0' and turns a pair into a single zero.
        /// </summary>
        static string replaces = "—=-| =|_=|#=|'=|*=|+=|`=|´=|^=|°=|i=1|I=1|l=1|z=2|Z=2|B=8|A=4|()=0|(=0|)=0|S=5|\"=|;=|:=|/=|<=|>=|ß=8|Ö=0|O=0";
        static string leadingChars = "\":,.';•°^´`_%<>R";
        static string lastChars = ":,.';•°^_´`%<>\"" + '«' + '»';
        static string removeDoubles = ".,";


        /// <summary>
        /// Expects a non-null input. The ends are trimmed before replacement. For example,
        /// "'12O,5O." loses the final '.', then the leading apostrophe, then the trailing letter
        /// 'O', giving "12O,5", which O=0 turns into "120,5".
        /// </summary>
        public static string CorrectValue(string StringToCorrect)
        {
            string value = StringToCorrect;

            if (!string.IsNullOrEmpty(lastChars))
            {
                value = value.TrimEnd(lastChars.ToCharArray());        
            }

            if (!string.IsNullOrEmpty(leadingChars))
            {
                value = value.TrimStart(leadingChars.ToCharArray());         
            }

            string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            value = value.TrimEnd(allowedChars.ToCharArray());

            StringBuilder sb = new StringBuilder(value);
            if (!string.IsNullOrEmpty(replaces))
            {
                string[] arr = replaces.Split('|');
                foreach (string chars in arr)
                {                 
                    string[] charsToReplace = chars.Split('=');
                    if (charsToReplace.Length > 1)
                    {
                        // An entry with an empty 'from', such as '=x', makes StringBuilder.Replace
                        // throw; an entry without '=' has already been skipped above.
                        sb.Replace(charsToReplace[0], charsToReplace[1]);
                    }
                }
            }

            if (!string.IsNullOrEmpty(removeDoubles))
            {
                char[] charsToRemoveDouble = removeDoubles.ToCharArray();
                foreach (char ch in charsToRemoveDouble)
                {
                    // Only the first occurrence of the character is examined. If the next
                    // character matches, one copy is removed; either way, IndexOf from the same
                    // index finds that position again and ends the loop. So '1..5' becomes '1.5',
                    // while '1.2..3' is left as it is because its first '.' is not doubled.
                    int index = sb.ToString().IndexOf(ch, 0);
                    while (index < sb.Length - 1)
                    {
                        if (index == -1) break;

                        if (sb[index + 1] == ch) sb.Remove(index, 1);                     
                        int newIndex = sb.ToString().IndexOf(ch, index);
                        if (newIndex == index) break;
                        index = newIndex;
                    }
                }
            }

            value = sb.ToString();
            return value;
        }

        /// <summary>
        /// Uses the shared static settings, not any per-instance state.
        /// </summary>
        public string Correct(string stringToCorrect)
        {
            return CorrectValue(stringToCorrect);      
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove leading characters", 0)]
        public string RemoveLeadingChars { get { return leadingChars; } set { leadingChars = value; } }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove last characters", 0)]
        public string RemoveLastChars { get { return lastChars; } set { lastChars = value; } }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove double characters", 0)]
        public string RemoveDoubles {
            get
            {
                return removeDoubles;
            }
            set
            {
                removeDoubles = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Replacements", "replace characters", 0)]
        public string Replaces { get { return replaces; } set { replaces = value; } }
    }

    [System.Serializable]
    public class ReplaceRegex : IPreCorrectionProvider
    {

        private string[] regexes;
        private bool replaceSpecialChars = false;
        private bool removeNonNumbers = false;
        private bool ignoreCase = false;

        public override string ToString()
        {
            return "Replace Regex | Special Chars | Non Numbers";
        }

        /// <summary>
        /// Each pattern's matches are deleted in array order, with IgnoreCase applied to every
        /// pattern; a null array skips this step. The two character filters then run in a fixed
        /// order, special characters first, each only when its flag is set. With no flags and no
        /// patterns, the input comes back unchanged.
        /// </summary>
        public string Correct(string stringToCorrect)
        {
            string value = stringToCorrect;
            if (regexes != null)
            {
                foreach (string reg in regexes)
                {
                    if (ignoreCase)
                    {
                        value = System.Text.RegularExpressions.Regex.Replace(value, reg, "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        value = System.Text.RegularExpressions.Regex.Replace(value, reg, "");
                    }
                }
            }
            if (replaceSpecialChars)
            {
               value = AF.Common.Extensions.StringNormalizationAndCorrectionExtensions.RemoveSpecialChars(value, true);
            }

            if (removeNonNumbers)
            {
                value = AF.Common.Extensions.StringNormalizationAndCorrectionExtensions.RemoveNonNumberChars(value);
            }

            return value;
        }

        [SerializeToScript]
        public string[] Regexes
        {
            get
            {
                return regexes;
            }
            set
            {
                regexes = value;
            }
        }
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Replace special chars?", 2)]
        public bool ReplaceSPecialChars
        {
            get
            {
                return replaceSpecialChars;
            }
            set
            {
                replaceSpecialChars = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Replace non numbers?", 3)]
        public bool RemoveNonNumbers
        {
            get
            {
                return removeNonNumbers;
            }
            set
            {
                removeNonNumbers = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Ignore case?", 1)]
        public bool IgnoreCase
        {
            get
            {
                return ignoreCase;
            }
            set
            {
                ignoreCase = value;
            }
        }
    }


    [System.Serializable]
    public class SimpleCorrections : IPreCorrectionProvider
    {
        public override string ToString()
        {
            return "Simple corrections";
        }

        /// <summary>
        /// Uses the same 'from=to' format as NormalizeAmount, but is applied with string.Replace on
        /// per-instance fields. The first two entries delete spaces and hyphens.
        /// </summary>
        private string replaces = " =|-=|O=0|o=0|I=1|z=2|(=|)=";
        private string leadingChars = "-:,.\\#[]()?!|/';—•";
        private string lastChars = "-:,.\\#[]()?!|/';—•";
        private bool dateCorrection = false;

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove leading characters", 0)]
        public string RemoveLeadingChars { get { return leadingChars; } set { leadingChars = value; } }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove last characters", 0)]
        public string RemoveLastChars { get { return lastChars; } set { lastChars = value; } }

        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Replacements", "replace characters", 0)]
        public string Replaces { get { return replaces; } set { replaces = value; } }

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Special Date Corrections?", 4)]
        public bool DateCorrection { get { return dateCorrection; } set { dateCorrection = value; } }
        

        public string Correct(string stringToCorrect)
        {
            if (string.IsNullOrWhiteSpace(stringToCorrect)) return stringToCorrect;

            string value = stringToCorrect;

            if (lastChars != null)
            {
                value = value.TrimEnd(lastChars.ToCharArray());
            }

            if (leadingChars != null)
            {
                value = value.TrimStart(leadingChars.ToCharArray());
            }

            // This fixed set is trimmed from both ends after the configured trims, so clearing
            // RemoveLeadingChars or RemoveLastChars does not stop these characters from being
            // removed.
            value = value.Trim('—', '•', '-', ':', ',', '.', '\\', '#', '\'', ';');

            if (replaces != null)
            {
                string[] arr = replaces.Split('|');
                foreach (string chars in arr)
                {
                    string[] charsToReplace = chars.Split('=');
                    if (charsToReplace.Length > 1)
                    {
                        value = value.Replace(charsToReplace[0], charsToReplace[1]);
                    }
                }
            }

            #region field depending corrections
            // When set, the value returned is CorrectDate's result, which depends on the current
            // year.
            if (dateCorrection)
            {
                return CorrectDate(value);
            }
            #endregion

            return value;
        }

        /// <summary>
        /// Acts only on a ten-character value that holds the current four-digit year exactly once;
        /// this is detected by deleting every occurrence and checking that the length shrank by
        /// four. The unanchored pattern needs the year, '1', two digits, '1' and two digits, ten
        /// characters in all, so it must span the whole value. For a current year YYYY,
        /// 'YYYY105107' becomes 'YYYY/05/07', because the '1' at index 4 and at index 7 are
        /// replaced by '/'. Anything else is returned unchanged.
        /// </summary>
        private string CorrectDate(string input)
        {
            if (!string.IsNullOrEmpty(input) && input.Length == 10)
            {
                string ye = DateTime.Now.Year.ToString();
                if (System.Text.RegularExpressions.Regex.Replace(input, ye, "").Length == input.Length - 4)
                {
                    if (System.Text.RegularExpressions.Regex.IsMatch(input, ye + "1\\d{2}1\\d{2}"))
                    {
                        return ye + "/" + input.Substring(5, 2) + "/" + input.Substring(8, 2);
                    }
                }
            }
            return input;
        }
    }
}
