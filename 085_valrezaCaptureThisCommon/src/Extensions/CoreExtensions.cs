using System;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common.Enums;

namespace valreza.CaptureThis.Common.Extensions
{
	public static class CoreExtensions
	{
		/// <summary>
		/// Drops the dots without writing "ae"/"oe"/"ue", e.g. "Müller" gives "Muller"; ß is left
		/// as it is.
		/// </summary>
		public static string ReplaceUmlaut2(this string text)
		{
			return text.Replace("ä", "a").Replace("ö", "o").Replace("ü", "u").Replace("Ä", "A")
				.Replace("Ö", "O")
				.Replace("Ü", "U");
		}

		/// <summary>
		/// Text bis vor das erste der Zeichen, z.B. "HOST01\SQLEXPRESS" gibt "HOST01"; ohne Treffer der ganze Text.
		/// </summary>
		public static string ReadUntilChar(this string text, params char[] chars)
		{
			var index = text.IndexOfAny(chars);
			return index < 0 ? text : text.Substring(0, index);
		}

		/// <summary>
		/// Das erste Zeichen als Text; false bei null oder leerem Text.
		/// </summary>
		public static bool TryGetFirstCharAsString(this string text, out string firstChar)
		{
			firstChar = string.IsNullOrEmpty(text) ? null : text.Substring(0, 1);
			return firstChar != null;
		}

		/// <summary>
		/// Der Text ohne die ersten Zeichen, z.B. "K4711" mit 1 gibt "4711"; null bleibt null.
		/// </summary>
		public static string ChopAtStart(this string text, int count)
		{
			if (text == null) return null;
			return count >= text.Length ? string.Empty : text.Substring(count);
		}

		/// <summary>
		/// Setzt den Text in Klammern oder Anführungszeichen, z.B. "abc" mit SingleQuotes gibt "'abc'".
		/// </summary>
		public static string SurroundWith(this string text, SurroundStringWith surroundWith = SurroundStringWith.RoundBrackets)
		{
			switch (surroundWith)
			{
				case SurroundStringWith.RoundBrackets: return "(" + text + ")";
				case SurroundStringWith.CurlyBrackets: return "{" + text + "}";
				case SurroundStringWith.DoubleQuotes: return "\"" + text + "\"";
				case SurroundStringWith.SingleQuotes: return "'" + text + "'";
				case SurroundStringWith.SquareBracket: return "[" + text + "]";
				default: throw new ArgumentOutOfRangeException(nameof(surroundWith), surroundWith, null);
			}
		}

		/// <summary>
		/// Ersetzt Zeilenumbrüche (\r\n, \n, \r) durch ein Leerzeichen.
		/// </summary>
		public static string RemoveLineBreaks(this string text)
		{
			return text?.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
		}

		/// <summary>
		/// Fasst Folgen von Leerzeichen zu einem zusammen.
		/// </summary>
		public static string ReplaceDoubleSpaceWithSingleSpaceCharacters(this string text)
		{
			return text == null ? null : Regex.Replace(text, " {2,}", " ");
		}
	}
}
