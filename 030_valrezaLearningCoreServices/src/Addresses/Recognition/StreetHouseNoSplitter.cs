/*
 * Splits a street line into a street name and a comma-separated list of house numbers. Split cuts
 * at the first digit from 1 to 9 and normalizes separators. It expands ranges such as 12-14 or
 * 5a-c into single numbers, calling itself for a range that ends before a comma, and resolves '+'
 * or 'u.' lists. CreateStreetValues turns that output into street strings with one house number
 * each. The text "9999" in houseNo marks that no house number was split off, and
 * CreateStreetValues tests for it.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
	public class StreetHouseNoSplitter
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(StreetHouseNoSplitter));

		/// <summary>
		/// Returns true only when both street and house number end up non-blank. When no digit is
		/// found, or the first digit is at index 0, it returns false with street set to the whole
		/// input and houseNo "9999". Example: "Hauptstr. 12-14" gives street "Hauptstr." and
		/// houseNo "12,13,14".
		/// </summary>
		public bool Split(string input, out string street, out string houseNo)
		{
			street = input;
			houseNo = "9999";
			int insertIndex = GetFirstIndexOfNo(input);
			if (insertIndex <= 0) return false;
			street = input.Substring(0, insertIndex).Trim();
			try
			{
				houseNo = input.Substring(insertIndex, input.Length - insertIndex).Trim();
				// Slash, semicolon and ampersand all become commas, so the later code only has to
				// split on ','.
				houseNo = houseNo.Replace("/", ",").Replace(";", ",").Replace("&", ",");
				// Bereich von Hausnummer erkennen
				if (houseNo.Contains("-"))
				{
					List<string> hausNos = new List<string>();
					string temp = "";
					string lastRangeEnd = "";
					// Walks the characters: '-' moves the collected text into lastRangeEnd as a
					// range start, a comma closes the current part, spaces are dropped and
					// anything else is collected. Example: "1-3, 7" yields "1,2,3" through the
					// recursive call at the comma and then "7" at the end.
					for (int charIndex = 0; charIndex < houseNo.Length; charIndex++)
					{
						char c = houseNo[charIndex];
						if (c == '-')
						{
							lastRangeEnd = temp;
							temp = string.Empty;
							continue;
						}
						if (c == ',' || c == '/')
						{
							// A range ending at the separator is expanded on its own; the next part starts without one.
							if (!string.IsNullOrWhiteSpace(lastRangeEnd) && Split("x " + lastRangeEnd + "-" + temp, out _, out string rangeNos))
							{
								hausNos.Add(rangeNos);
							}
							else
							{
								hausNos.Add(temp);
							}
							lastRangeEnd = string.Empty;
							temp = string.Empty;
							continue;
						}
						if (c == ' ') continue;
						temp += c.ToString();
					}
					if (!string.IsNullOrWhiteSpace(temp))
					{
						// Caps a numeric range at 250 entries: 1-1000 stops after 250 numbers and
						// logs a warning.
						int breakAfter = 250;
						if (!string.IsNullOrWhiteSpace(lastRangeEnd))
						{
							if (int.TryParse(lastRangeEnd, out int startSerie))
							{
								if (int.TryParse(temp, out int endSerie))
								{
									if (endSerie >= 9999)
									{
										DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Hausnummern fehler!");
									}
									for (int z = startSerie; z <= endSerie; z++)
									{
										hausNos.Add(z.ToString());
										breakAfter--;
										if (breakAfter <= 0)
										{
											_log.WarnFormat("Break HouseNo Loop after {0} Entries", hausNos.Count);
											break;
										}
									}
								}
								else
								{
									// A number followed by a letter end, such as "5-c", adds "5"
									// and then 5a, 5b, 5c, because the letters always start at
									// 'a'.
									hausNos.Add(lastRangeEnd);
									string prefix = lastRangeEnd;
									char startChar = 'a';
									char endChar = temp.ToLower().Last();
									int dif = endChar - startChar;
									for (int x = 0; x <= dif; x++)
									{
										char charToAdd = (char)(startChar + x);
										hausNos.Add(prefix + charToAdd);
										if (breakAfter <= 0)
										{
											_log.WarnFormat("Break HouseNo Loop after {0} Entries", hausNos.Count);
											break;
										}
									}
								}
							}
							else
							{
								// When both ends carry a letter, as in "5a-c", the prefix is
								// lastRangeEnd without its last character, giving 5a, 5b, 5c. Here
								// the last characters are compared as written, without lowering
								// case.
								string prefix = (lastRangeEnd.Substring(0, lastRangeEnd.Length - 1)).Trim();
								char startChar = lastRangeEnd.Last();
								char endChar = temp.Last();
								int dif = endChar - startChar;
								for (int x = 0; x <= dif; x++)
								{
									char charToAdd = (char)(startChar + x);
									hausNos.Add(prefix + charToAdd);
									if (breakAfter <= 0)
									{
										_log.WarnFormat("Break HouseNo Loop after {0} Entries", hausNos.Count);
										break;
									}
								}
							}
						}
						else
						{
							// No range start was seen since the last comma, so the remaining text
							// is added as it is.
							hausNos.Add(temp);
							temp = string.Empty;
						}
					}
					houseNo = string.Join(",", hausNos);
				}
				// Both 'u.' and '+' list extra numbers. Each part is kept if it has fewer than
				// five leading digits, and a part that starts with a non-digit is joined to the
				// previous number. Example: "3 u. 5+a" becomes "3,5,5a".
				houseNo = houseNo.Replace("u.", "+");
				if (houseNo.Contains("+"))
				{
					houseNo = houseNo.Replace("+", ",");
					houseNo = houseNo.Replace(" ", "");
					string[] split = houseNo.Split(new[] { ',' });
					int lastHausNo = -1;
					List<string> cleanedHausNos = new List<string>();
					foreach (string houseNoSplit in split)
					{
						int hausNoLength = -1;
						for (int charIndex = 0; charIndex < houseNoSplit.Length; charIndex++)
						{
							char c = houseNoSplit[charIndex];
							if (!char.IsDigit(c))
							{
								if (charIndex == 0 && lastHausNo != -1)
								{
									cleanedHausNos.Add($"{lastHausNo}{houseNoSplit}");
								}
								break;
							}
							hausNoLength = charIndex;
						}
						if (hausNoLength == -1) continue;
						string number = houseNoSplit.Substring(0, hausNoLength + 1);
						if (number.Length < 5 && int.TryParse(number, out lastHausNo))
						{
							cleanedHausNos.Add(houseNoSplit);
						}
					}
					houseNo = string.Join(",", cleanedHausNos);
				}
			}
			catch (Exception)
			{
				// Any exception during parsing makes the split count as failed.
				return false;
			}
			return !string.IsNullOrWhiteSpace(street) && !string.IsNullOrWhiteSpace(houseNo);
		}

		private static int GetFirstIndexOfNo(string input)
		{
			// Zero is left out of the set, so the cut falls at the first digit from 1 to 9. A
			// result of 0 or -1 makes Split fail.
			return input.IndexOfAny(new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9' });
		}

		/// <summary>
		/// Returns the street joined with each house number: "Hauptstr. 12-14" gives "Hauptstr.
		/// 12", "Hauptstr. 13" and "Hauptstr. 14". With addStreetWithoutHouseNumber the bare street
		/// is added first. When no number was split off, the bare street is the only entry.
		/// </summary>
		public static String[] CreateStreetValues(string value, bool addStreetWithoutHouseNumber = false, bool addSingleResult = false)
		{
			var scriptSplitter = new StreetHouseNoSplitter();
			scriptSplitter.Split(value, out var street, out var houseNo);
			var streetResultList = new List<string>();
			if (addStreetWithoutHouseNumber || houseNo.Equals("9999"))
			{
				streetResultList.Add(street);
			}
			if (!houseNo.Equals("9999"))
			{
				foreach (var singleHouseNumber in houseNo.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
				{
					streetResultList.Add(string.Join(" ", street, singleHouseNumber));
				}
			}
			// Unless addSingleResult is set, a list of one entry or fewer is returned empty, so
			// "Hauptstr. 5" gives no values.
			if (!addSingleResult && streetResultList.Count <= 1)
			{
				streetResultList.Clear();
			}
			return streetResultList.ToArray();
		}
	}
}
