/*
 * Flattens OCR text into a single-line string. It removes line breaks and tabs, decodes a few XML
 * entities and drops or converts no-break space forms. It then turns the typographic apostrophe
 * into ASCII and maps the characters listed in ReplaceMinus to the hyphen-minus. A null text
 * throws NullReferenceException at the first Replace.
 */
using System;
using System.Drawing.Imaging;

namespace valreza.AF.Common.PageOcr.Nuance
{
    public static class MainOcrTextNormalizer
    {
        /// <summary>
        /// The no-break space character becomes a space, but its entity forms are removed with no
        /// space left behind. Soft hyphen entities become "-". Trim runs last, so spaces produced
        /// by any replacement at either end are dropped.
        /// </summary>
        public static string Normalize(string text)
        {
            // &amp; is decoded last, so "&amp;lt;" ends as "&lt;" and is not decoded twice.
            return ReplaceMinus(ReplaceApostroph(System.Text.RegularExpressions.Regex.Replace(text
                .Replace("\r", string.Empty).Replace("\n", string.Empty)
                .Replace("\v", string.Empty).Replace("\t", string.Empty)
                .Replace('\u00A0', ' ').Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", '"'.ToString()).Replace("&apos;", "'").Replace("&amp;", "&")
                .Replace("&#160;", "").Replace("&nbsp;", "").Replace("&numsp;", "")
                .Replace("&NoBreak;", "").Replace("&shy;", "-").Replace("&#x00AD;", "-")
                .Replace("\r", string.Empty), "\\n( )*\\n?", "")))
                .Trim();
        }

        /// <summary>
        /// Only the right single quotation mark is changed; every other character passes through.
        /// </summary>
        private static string ReplaceApostroph(string normalizedInputText)
        {
            char replacement = '\'';

            char stringchar = '’';
            normalizedInputText = normalizedInputText.Replace(stringchar, replacement);
            return normalizedInputText;
        }

        /// <summary>
        /// Replacements run one after another. Each one yields the ASCII '-', which no later step
        /// changes, so the order does not affect the result.
        /// </summary>
        private static string ReplaceMinus(string normalizedInputText)
        {
            char replacement = '-';

            char stringchar = '\u00AD';
            normalizedInputText = normalizedInputText.Replace(stringchar, replacement);
            stringchar = '−';
            normalizedInputText = normalizedInputText.Replace(stringchar, replacement);
            stringchar = '슭';
            normalizedInputText = normalizedInputText.Replace(stringchar, replacement);
            stringchar = '─';
            normalizedInputText = normalizedInputText.Replace(stringchar, replacement);
            stringchar = '–';
            normalizedInputText = normalizedInputText.Replace(stringchar, replacement);
            return normalizedInputText;
        }
    }
}
