/*
 * Validates text against the known internal names and reports each unknown name once. IsTextValid
 * picks one of two checks. CheckAllWords treats every word as a candidate and accepts field
 * internal names, value-list column names, numbers and a fixed set of keywords.
 * CheckTextInPlaceholders looks only at names written in braces and accepts field internal names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition.ValueLists;

namespace valreza.CaptureThis.Common.Recognition
{
    public class CheckTextForInternalNamePlaceholder
    {
        public bool IsTextValid(string text, out List<string> errors, bool checkAllwords = false)
        {
            if (checkAllwords)
            {
                CheckAllWords(text, out errors);
            }
            else
            {
                CheckTextInPlaceholders(text, out errors);
            }

            // Both checks always assign a new list to errors, so it is never null here. Empty or
            // whitespace text yields an empty list and true.
            return errors.Count == 0;
        }

        public bool CheckAllWords(string text, out List<string> errors)
        {
            errors = new List<string>();

            if (string.IsNullOrWhiteSpace(text))
                return true;

            // ToList makes a separate list, so the AddRange below does not change the list the
            // mapper returned.
            List<string> internalNameList = InternalNameFieldMapper.GetAllInternalNames().ToList();

            internalNameList.AddRange(InternalNameValueListColumnMapper.GetAllInternalNames());

            // Example: "{Amount} > 100 & USEFIRST(Foo)" splits into Amount, 100, USEFIRST and Foo.
            // USEFIRST is a keyword and 100 is numeric, so only Amount and Foo are looked up, and
            // each is reported unless it is a known internal name.
            string[] words = text.Split(new[] { ' ', '&', '=', '>', '<', '{', '}', ';', ',', '|', ':', '.', '\r', '\n', '(', ')' }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (var word in words)
            {
                if (string.IsNullOrWhiteSpace(word))
                    continue;

                // Keywords are matched case-insensitively, while internal names below are matched
                // with the list's default case-sensitive string comparison.
                if (!(0 == string.Compare(word, "REF", System.StringComparison.InvariantCultureIgnoreCase)
                    || 0 == string.Compare(word, "DOC", System.StringComparison.InvariantCultureIgnoreCase)
                    || 0 == string.Compare(word, "USEFIRST", System.StringComparison.InvariantCultureIgnoreCase)
                    || 0 == string.Compare(word, "USELAST", System.StringComparison.InvariantCultureIgnoreCase)
                    || 0 == string.Compare(word, "USESHORTEST", System.StringComparison.InvariantCultureIgnoreCase)
                    || 0 == string.Compare(word, "USELONGEST", System.StringComparison.InvariantCultureIgnoreCase)
                    || 0 == string.Compare(word, "LEV", System.StringComparison.InvariantCultureIgnoreCase)
                    || 0 == string.Compare(word, "IFUNIQUE", System.StringComparison.InvariantCultureIgnoreCase)))
                {
                    string w = word.Trim();

                    if (!internalNameList.Contains(w) && !w.IsNumeric())
                    {
                        if (!errors.Contains(w))
                        {
                            errors.Add(w);
                        }
                    }
                }
            }

            return errors.Count == 0;

        }

        public bool CheckTextInPlaceholders(string text, out List<string> errors)
        {
            errors = new List<string>();

            if (string.IsNullOrWhiteSpace(text))
                return true;

            List<string> internalNameList = InternalNameFieldMapper.GetAllInternalNames();

            // The pattern accepts only ASCII letters and digits between the braces, so {Amount}
            // yields Amount. Braces containing other characters, such as spaces, are not matched
            // at all.
            string placeholderPattern = "[{]([A-Z]|[a-z]|[0-9]){1,}[}]";
            MatchCollection matches = Regex.Matches(text, placeholderPattern, RegexOptions.Compiled);

            foreach (Match match in matches)
            {
                if (match.Success)
                {
                    string s = match.Value.Trim(new char[] { '{', '}' });

                    if (s.Contains(":")) s = s.ReadUntilChar(':');
                    if (s.Contains(".")) s = s.ReadUntilChar('.');


                    // Only field internal names are accepted here; value-list column names are
                    // not.
                    if (!internalNameList.Contains(s))
                    {
                        if (!errors.Contains(s))
                        {
                            errors.Add(s);
                        }
                    }
                }

            }

            return errors.Count == 0;
        }
    }
}
