using System;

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
	}
}
