/*
 * Cuts an address text into parts by pattern-matching its text components. SplitByNdw extracts the
 * components, drops CrapComponent and SpacerComponent entries and reclassifies five-digit numbers
 * as words. It then runs a small state machine over each component's sequence character, records
 * cut positions in the original input, and finally splits and trims the input at those positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.Services.TextComponents;
using valreza.AF.Common.Logging;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
	public class StreetSplitter
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(StreetSplitter));

		public static IEnumerable<string> SplitByNdw(string input)
		{

			var textComponents = TextComponentExtractor.Extract(input).
				FilterOut(new[] { typeof(CrapComponent), typeof(SpacerComponent) }).ToList();

			ConvertNumberZipCodeToWord(textComponents);

			var seqChars = "N";
			TextComponentBase lastDictTextComponentWithNext = null;
			var cutPositions = new List<int>();

			var seqAll = new StringBuilder();
			foreach (var textComponent in textComponents)
			{
				seqAll.Append(textComponent.SequenceChar());
				// seqChars holds the characters accepted next: after N comes L or D, after L comes
				// D, and after D comes W. A W right after a D records that D's start as a cut. Any
				// unexpected character restarts the pattern and forgets the pending D. Example:
				// the sequence NDW cuts at the beginning of the D component.
				if (seqChars.Contains(textComponent.SequenceChar().ToString()))
				{
					if (textComponent.SequenceChar() == 'N')
					{
						seqChars = "LD";
					}
					else
					{
						if (textComponent.SequenceChar() == 'D')
						{
							seqChars = "W";
							lastDictTextComponentWithNext = textComponent;
						}
						else
						{
							if (textComponent.SequenceChar() == 'L')
							{
								seqChars = "D";
							}
							else
							{
								if (textComponent.SequenceChar() == 'W')
								{
									seqChars = "N";
									if (lastDictTextComponentWithNext != null)
									{
										cutPositions.Add(lastDictTextComponentWithNext.IndexBegin);
										lastDictTextComponentWithNext = null;
									}
								}
							}
						}
					}
				}
				else
				{
					if (textComponent.SequenceChar() == 'N')
					{
						seqChars = "LD";
					}
					else
					{
						seqChars = "N";
					}
					lastDictTextComponentWithNext = null;
				}
			}
			var lastPos = 0;
			var result = new List<string>();
			foreach (var cutPosition in cutPositions)
			{
				var substring = input.Substring(lastPos, cutPosition - lastPos);
				result.Add(substring.Trim());
				// The next part starts one character after the cut position. The text after the
				// last cut is always added, so n cuts give n+1 parts, and with no cuts the whole
				// trimmed input is returned.
				lastPos = cutPosition + 1;
			}

			result.Add(input.Substring(lastPos, input.Length - lastPos).Trim());
			if (Log.IsDebugEnabled)
			{
				Log.Debug("Txt: " + input);
				Log.Debug("Seqence: " + seqAll.ToString()); 
				Log.Debug("CutParts: " + string.Join("|", result));
			}
			return result;
		}

		private static void ConvertNumberZipCodeToWord(List<TextComponentBase> textComponents)
		{
			// The loop stops before the last component, so a five-digit number at the very end
			// stays a number. Converted words keep the original begin and end indexes.
			for (int i = 0; i < textComponents.Count - 1; i++)
			{
				var textComponent = textComponents[i];
				if (textComponent.SequenceChar() == 'N')
				{
					if (Regex.IsMatch(textComponent.Text, @"^\d{5}$"))
					{
						var wordComponent = new WordComponent(textComponent.Text, textComponent.IndexBegin, textComponent.IndexEnd);
						textComponents[i] = wordComponent;
					}
				}
			}
		}
	}
}
