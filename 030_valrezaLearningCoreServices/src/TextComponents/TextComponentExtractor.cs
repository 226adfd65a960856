/*
 * Splits a string into consecutive typed components that cover every character exactly once.
 * KindOf classifies each character, neighbours of the same kind (except punctuation) are grouped,
 * and Create builds the matching component type. FilterOut then drops components by their exact
 * runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.TextComponents
{
    /// <summary>
    /// Cuts a text into components: runs of digits (N), a single letter (L), runs of two letters or
    /// more (W), white space (S), punctuation (D, one component each character) and anything else (C).
    /// </summary>
    public static class TextComponentExtractor
    {
        /// <summary>
        /// Example: "ab 12." gives WordComponent "ab" (0–1), SpacerComponent " " (2–2),
        /// NumberComponent "12" (3–4) and DividerComponent "." (5–5). Begin and end are inclusive
        /// indexes. Null or empty input gives an empty list.
        /// </summary>
        public static IEnumerable<TextComponentBase> Extract(string input)
        {
            var result = new List<TextComponentBase>();
            if (string.IsNullOrEmpty(input))
            {
                return result;
            }

            int begin = 0;
            while (begin < input.Length)
            {
                char kind = KindOf(input[begin]);
                int end = begin;
                // Punctuation is never extended, so "!!" yields two DividerComponents.
                if (kind != 'D')
                {
                    while (end + 1 < input.Length && KindOf(input[end + 1]) == kind)
                    {
                        end++;
                    }
                }

                string text = input.Substring(begin, end - begin + 1);
                result.Add(Create(kind, text, begin, end));
                // Restarting right after the inclusive end means no character is skipped or
                // counted twice.
                begin = end + 1;
            }

            return result;
        }

        /// <summary>
        /// Leaves out the components of the given types.
        /// </summary>
        public static IEnumerable<TextComponentBase> FilterOut(this IEnumerable<TextComponentBase> components, IEnumerable<Type> types)
        {
            // The types are read once into a list, while the filter on components is lazy and runs
            // when the result is enumerated. GetType is compared exactly, so subclasses of a
            // listed type are kept.
            var typesToLeaveOut = types.ToList();
            return components.Where(c => !typesToLeaveOut.Contains(c.GetType()));
        }

        private static char KindOf(char c)
        {
            if (char.IsDigit(c)) return 'N';
            if (char.IsLetter(c)) return 'L';
            if (char.IsWhiteSpace(c)) return 'S';
            if (char.IsPunctuation(c)) return 'D';
            return 'C';
        }

        private static TextComponentBase Create(char kind, string text, int begin, int end)
        {
            switch (kind)
            {
                case 'N':
                    return new NumberComponent(text, begin, end);
                case 'L':
                    // Letters are grouped first and only then split by run length: "a" becomes a
                    // LetterComponent, "ab" a WordComponent.
                    return text.Length == 1
                        ? (TextComponentBase)new LetterComponent(text, begin, end)
                        : new WordComponent(text, begin, end);
                case 'S':
                    return new SpacerComponent(text, begin, end);
                case 'D':
                    return new DividerComponent(text, begin, end);
                default:
                    return new CrapComponent(text, begin, end);
            }
        }
    }
}
