/*
 * Inserts a decimal comma into amounts in a column of OCR items that were read as 3 to 6 digits,
 * optionally followed by € or E. Such an item is repaired only when it lies strictly between the
 * lowest and highest line of the other items on the same page. The comma goes before the last two
 * characters of its cleaned text, so a cleaned "12345" becomes "123,45". If anything was repaired,
 * the repaired items are returned together with the other items, ordered by page and line.
 * Digit-only items outside the span are left out. Otherwise the input is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;

namespace valreza.Recognition.Recognition.LineItems
{
	public class GetItemsForVerticleRule
	{
		public IEnumerable<OcrItem> GetItems1(IEnumerable<OcrItem> input)
		{
			// A null or empty sequence is returned as it is.
			if (input == null || input.Count() == 0)
				return input;

			List<OcrItem> result = new List<OcrItem>();

			List<OcrItem> inputItemsWithoutCommaAndCents = input.Where(c => Regex.IsMatch(c.Text, "^\\d{3,6}[€E]?$")).ToList();

			var inputWithCommaAndCentsInSameLine = input.Except(inputItemsWithoutCommaAndCents);

			if (inputItemsWithoutCommaAndCents.Any() && inputWithCommaAndCentsInSameLine.Any())
			{
				List<int> pages = input.Select(c => c.Page).Distinct().ToList();

				foreach (var page in pages)
				{
					var itemsOnpage = inputWithCommaAndCentsInSameLine.Where(c => c.Page == page);
					if (itemsOnpage.Any())
					{
						int maxLineNumber = itemsOnpage.Max(c => c.Line);
						int minLineNumber = itemsOnpage.Min(c => c.Line);

						foreach (var item in inputItemsWithoutCommaAndCents)
						{
							if (item.Page == page && item.Line > minLineNumber && item.Line < maxLineNumber)
							{
								// The item is cloned, so the input items keep their original text.
								var existItem = item.Clone();
								var cleanedText = existItem.Text.RemoveSpecialChars(true);
								existItem.Text = cleanedText.Substring(0, cleanedText.Length - 2) + "," + cleanedText.Substring(cleanedText.Length - 2);
								result.Add(existItem);
							}
						}
					}
				}

				if (result.Any())
				{
					result.AddRange(inputWithCommaAndCentsInSameLine);
					result = result.OrderBy(c => c.Page).ThenBy(x => x.Line).ToList();
				}
			}

			if (result.Any())
				return result;

			return input;
		}
	}
}
