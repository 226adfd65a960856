/*
 * Turns a nullable decimal into text only for 1, 10, 12 or 100; any other value gives null.
 */
namespace Translater
{
	public static class Extensions
	{
		public static string ToZeitEinheit(this decimal? d)
		{
			if (!d.HasValue) return null;

			switch (d)
			{
				case 12: return "12";
				case 10: return "10";
				case 100: return "100";
				case 1: return "1";
				default: return null;
			}
		}
	}
}
