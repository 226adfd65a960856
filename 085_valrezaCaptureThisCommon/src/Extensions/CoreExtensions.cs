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
	}
}
