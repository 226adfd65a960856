/*
 * Pre-correction providers that each take one recognised string in Correct and return a corrected
 * one without changing their own state. Configurable providers expose serialized properties that
 * are read on every call. The two remove-and-replace variants trim configured characters from both
 * ends and then apply "old=new" replacements, taken from a '|'-separated string or from an array.
 * The other providers normalise characters through Normalization, reshape invoice numbers by digit
 * pattern, or cut a string at a length and append a wildcard.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Validation;
using valreza.ValbeNor;
using valreza.ValbeNor.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.FieldValidator;
using System.Text.RegularExpressions;
using System;

namespace valreza.Recognition.PreCorrectionProvider
{
    /// <summary>
    /// Replacement pairs come from one string in the form "old=new|old=new".
    /// </summary>
    [Serializable]
    public class RemoveAndReplace : IPreCorrectionProvider
    {
        /// <summary>
        /// The empty default splits into one empty entry with no '=', so nothing is replaced.
        /// </summary>
        string replaces = "";
        /// <summary>
        /// Any of these characters is stripped from the start; a null value turns the trimming off.
        /// </summary>
        string leadingChars = "-:,.\';—•";
        string lastChars = "-:,.\';—•";

        public override string ToString()
        {
            return "Remove and Replace";
        }
        /// <summary>
        /// Corrects the specified string to correct.
        /// </summary>
        /// <param name="stringToCorrect">The string to correct.</param>
        public string Correct(string stringToCorrect)
        {
            // Trailing characters are trimmed first, then leading ones, then replacements run, so
            // a replacement can put a trimmed character back at an end. With the defaults ": 123."
            // becomes " 123", because the space is not in the set.
            string tmp = stringToCorrect;

            if (lastChars != null)
            {
                tmp = tmp.TrimEnd(lastChars.ToCharArray());
            }

            if (leadingChars != null)
            {
                tmp = tmp.TrimStart(leadingChars.ToCharArray());
            }

            if (replaces != null)
            {
                string[] replacems = replaces.Split('|');

                foreach (string s in replacems)
                {
                    // Only the first two parts are used, so "a=b=c" replaces a with b; an entry
                    // without '=' is skipped and "x=" removes every x.
                    string[] parts = s.Split('=');

                    if (parts.Length > 1)
                    {
                        tmp = tmp.Replace(parts[0], parts[1]);
                    }
                }
            }
            return tmp;
        }

        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove leading characters", 0)]
        [SerializeToScript]
        public string RemoveLeadingChars { set { leadingChars = value; } get { return leadingChars; } }
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove last characters", 0)]

        public string RemoveLastChars { set { lastChars = value; } get { return lastChars; } }
        [ShowConfiguration(typeof(StringConfiguration), "", "Replacements", "replace characters", 0)]
        [SerializeToScript]
        public string Replaces { set { replaces = value; } get { return replaces; } }
    }

    /// <summary>
    /// Each array item is one "old=new" pair, so a '|' can be part of a pair; while the array is
    /// null no replacements run.
    /// </summary>
    [Serializable]
    public class RemoveAndReplace2 : IPreCorrectionProvider
    {
        string[] replaces;
        string leadingChars = "-:,.\';—•";
        string lastChars = "-:,.\';—•";

        public override string ToString()
        {
            return "Remove and Replace 2";
        }
        /// <summary>
        /// Corrects the specified string to correct.
        /// </summary>
        /// <param name="stringToCorrect">The string to correct.</param>
        public string Correct(string stringToCorrect)
        {
            string tmp = stringToCorrect;

            if (lastChars != null)
            {
                tmp = tmp.TrimEnd(lastChars.ToCharArray());
            }

            if (leadingChars != null)
            {
                tmp = tmp.TrimStart(leadingChars.ToCharArray());
            }

            if (replaces != null)
            {
       
                foreach (string s in replaces)
                {
                    string[] parts = s.Split('=');

                    if (parts.Length > 1)
                    {
                        tmp = tmp.Replace(parts[0], parts[1]);
                    }
                }
            }
            return tmp;
        }

        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove leading characters", 0)]
        [SerializeToScript]
        public string RemoveLeadingChars { set { leadingChars = value; } get { return leadingChars; } }
        [SerializeToScript]
        [ShowConfiguration(typeof(StringConfiguration), "", "Removements", "remove last characters", 0)]

        public string RemoveLastChars { set { lastChars = value; } get { return lastChars; } }
        [SerializeToScript]
        public string[] Replaces { set { replaces = value; } get { return replaces; } }
    }

    /// <summary>
    /// Hands the text to Normalization.ConvertToOCRClean with fixed arguments; Clone copies through
    /// CloneObject.
    /// </summary>
    [Serializable]
    class CorrectSpecialChars : IPreCorrectionProvider, ICloneable
    {
        public string Correct(string stringToCorrect)
        {
            return Normalization.ConvertToOCRClean(stringToCorrect, false, false, false, "", "");
        }

        public object Clone()
        {
            CloneObject clone = new CloneObject();
            return clone.Clone(this);
        }
        public override string ToString()
        {
            return "Remove special chars";
        }
    }

    /// <summary>
    /// Spaces are removed first, then the first matching pattern decides the result.
    /// </summary>
    public class InvoiceNoCorrections : IPreCorrectionProvider
    {
        public string Correct(string stringToCorrect)
        {
            stringToCorrect = stringToCorrect.Replace(" ", "");
            if (Regex.IsMatch(stringToCorrect, @"^\d{15}$"))
            {
                // Fifteen digits keep the first 11.
                stringToCorrect = stringToCorrect.Substring(0, 11);
                return stringToCorrect;
            }
            else if (Regex.IsMatch(stringToCorrect, @"^\d{13}$"))
            {
                // Thirteen digits keep the 5 characters starting at index 8: "1234567890123"
                // becomes "90123".
                stringToCorrect = stringToCorrect.Substring(8, 5);
                return stringToCorrect;
            }
            else if (Regex.IsMatch(stringToCorrect, @"^R\d{5}–\d{10}$"))
            {
                // Skips the 'R' and the next digit and keeps 12 characters: "R12345–0123456789"
                // becomes "2345–0123456".
                stringToCorrect = stringToCorrect.Substring(2, 12);
                return stringToCorrect;
            }
            else
            {
                // Leading zeros are removed only for pure digit strings of 2 to 30 digits or the
                // 4-6 dash form: "000123" becomes "123", "0012-345678" becomes "12-345678" and
                // "0000" becomes empty. Any other string comes back with only its spaces removed.
                if (Regex.IsMatch(stringToCorrect, @"^\d{2,30}$") || Regex.IsMatch(stringToCorrect, @"^\d{4}-\d{6}$"))
                    stringToCorrect = stringToCorrect.TrimStart('0');
                return stringToCorrect;
            }
        }
    }

    /// <summary>
    /// Shortens long values to a prefix followed by a wildcard.
    /// </summary>
    public class CutoffAtLength : IPreCorrectionProvider
    {
        int position = 0;
        string wildcard = "*";
        public override string ToString()
        {
            return "Cutoff at length and set wildcard";
        }

        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "Cutoff at length", 0)]
        [SerializeToScript]
        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        [ShowConfiguration(typeof(StringConfiguration), "", "", "Wildcard", 1)]
        [SerializeToScript]
        public string Wildcard
        {
            get { return wildcard; }
            set { wildcard = value; }
        }

        public string Correct(string stringToCorrect)
        {
            // Only strings longer than Position are cut: Position 5 turns "ABCDEFG" into "ABCDE*",
            // while "ABCDE" stays unchanged with no wildcard. The default 0 turns any non-empty
            // string into the wildcard alone; null or empty input is returned unchanged.
            if (!string.IsNullOrEmpty(stringToCorrect) && stringToCorrect.Length > position)
            {
                return stringToCorrect.Substring(0, position) + wildcard;
            }
            return stringToCorrect;
        }
    }
}
