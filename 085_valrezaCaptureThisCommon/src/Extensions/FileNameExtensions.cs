/*
 * Checks and cleans strings meant to be used as file names. One method only tests a name. Another
 * rewrites it by collapsing each run of characters the platform rejects into one replacement and
 * trimming trailing spaces and dots. A third maps several Unicode dash characters to the ASCII
 * minus.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace valreza.CaptureThis.Common.Extensions;

public static class FileNameExtensions
{
    public static bool ContainsInvalidFileNameChars(this string fileName)
    {
        // Null, empty or all-whitespace names count as invalid, so the result is true rather than
        // an exception.
        if (string.IsNullOrWhiteSpace(fileName))
            return true;
        
        // A trailing space or dot is rejected even though neither appears in the platform's
        // invalid list.
        if (fileName.EndsWith(" ", StringComparison.Ordinal) || fileName.EndsWith(".", StringComparison.Ordinal))
            return true;
        
        var invalidChars = Path.GetInvalidFileNameChars();
        
        foreach (var invalidChar in invalidChars)
        {
            if (fileName.Contains(invalidChar.ToString()))
                return true;
        }
        
        return false;
    }

    public static string ReplaceInvalidFileNameChars(this string input, char replacement = '_')
    {
        if (string.IsNullOrWhiteSpace(input))
            return string.Empty;
        
        var invalidChars = Path.GetInvalidFileNameChars();
        var sb = new StringBuilder(input.Length);
        // Tracks runs of invalid characters so each run yields a single replacement, e.g. "a//b"
        // becomes "a_b".
        var lastWasReplacement = false;
        
        foreach (var ch in input)
        {
            var isInvalid = false;
            foreach (var invalidChar in invalidChars)
            {
                if (ch == invalidChar)
                {
                    isInvalid = true;
                    break;
                }
            }
            
            if (isInvalid)
            {
                if (!lastWasReplacement)
                {
                    sb.Append(replacement);
                    lastWasReplacement = true;
                }
            }
            else
            {
                sb.Append(ch);
                lastWasReplacement = false;
            }
        }
        
        // Trim trailing spaces and dots (invalid at end on Windows)
        var result = sb.ToString().TrimEnd(' ', '.');
        // The trim can empty the result, e.g. "..." returns an empty string, and a trailing
        // replacement of ' ' or '.' is trimmed as well.
        return result;
    }

    /// <summary>
    /// Null passes through as null, and all other characters are left unchanged.
    /// </summary>
    public static string? ReplaceUnicodeHyphensWithMinus(this string? input)
    {
        if (input is null)
            return null;
        string ret = input;
        // Replace Unicode hyphen/dash characters with the standard ASCII minus
        ret = ret.Replace('\u2010', '-')  // Hyphen
            .Replace('\u2011', '-')  // Non-breaking hyphen
            .Replace('\u2012', '-')  // Figure dash
            .Replace('\u2013', '-')  // En dash
            .Replace('\u2014', '-')  // Em dash
            .Replace('\u2212', '-'); // Minus sign
        
        return ret;
    }
}
