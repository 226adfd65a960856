/*
 * Finds the page numbers of a recognition container whose first classifier result fits a requested
 * document type. GetPagesForType walks the page dictionary and keeps each key for which
 * IsAllowedPage accepts the page. A missing container, document or page map gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Recognition.Recognition.LineItems
{
	public static class ClassificationPageAnalyzer
	{
		public static List<int> GetPagesForType(RecognitionContainer container, string type)
		{
			List<int> pages = new List<int>();

			if (container != null && container.RecognitionDocument != null && container.RecognitionDocument.Pages != null)
			{
				foreach (var pageItem in container.RecognitionDocument.Pages)
				{
					if (IsAllowedPage(pageItem.Value, type))
					{
						pages.Add(pageItem.Key);
					}
				}
			}

			return pages;
		}

		private static bool IsAllowedPage(valreza.Learning.Domain.Entities.Recognition.Results.RecognitionPage recognitionPage, string type)
		{
			if (recognitionPage.ClassifierResults == null || recognitionPage.ClassifierResults.Count == 0)
			{
				return false;
			}

			// Only the first classifier result of a page is considered.
			var pageClassification = recognitionPage.ClassifierResults.FirstOrDefault();
			if (string.IsNullOrEmpty(pageClassification))
			{
				return false;
			}

			if (type == "Rechnung_Gutachter")
			{
				if (pageClassification == "Rechnung_Gutachter")
				{
					return true;
				}
			}
			else if (type == "Rechnung_Werkstatt")
			{
				// Both excluded names contain "Rechnung", so without these checks the substring
				// test below would accept them.
				if (pageClassification == "Rechnung_Gutachter")
				{
					return false;
				}
				if (pageClassification == "Rechnungskopie")
				{
					return false;
				}
				// The lowercase test also accepts classifications containing "rechnung" in any
				// casing.
				if (pageClassification.Contains("Rechnung") || pageClassification.Contains("Gutschrift") || pageClassification.ToLower().Contains("rechnung"))
				{
					return true;
				}
			}
			else if (pageClassification == type)
			{
				// Any other requested type needs an exact, case-sensitive match.
				return true;
			}

			return false;
		}
	}
}
