using System;
using System.Linq;


namespace Solnevia
{
	public class SolneviaNormalisation 
     {
		public string NormalizeOrderNumber(string text)
		{
			// Im Feld OrderNo kommen zu Bestell- und Lieferschein-Nr. noch andere Informationen.
			// Dies muss hier gelöscht werden
			if (string.IsNullOrWhiteSpace(text))
				return text;

			// Only leading and trailing punctuation and spaces are removed; inner characters stay,
			// so "(12/34)" becomes "12/34".
			string normalized = text.Trim('/', '\\', ' ', '-', ',', '.', ':', ';', '(', ')');

			if (normalized.Contains("/"))
			{
				// Only the part before the first slash is kept, so "12/34" becomes "12".
				normalized = normalized.Split('/')[0];
			}

			return normalized;
		}

		public string NormalizeDeliveryNoteNumber(string text)
		{
			// Im Feld OrderNo kommen zu Bestell- und Lieferschein-Nr. noch andere Informationen.
			// Dies muss hier gelöscht werden
			if (string.IsNullOrWhiteSpace(text))
				return text;

			string normalized = text.Trim('/', '\\', ' ', '-', ',', '.', ':', ';', '(', ')');

			// Unlike order numbers, slashes inside the value are kept.
			return normalized;
		}

	}
}
