/*
 * Static helpers that test and clean OCR text for the field validators. The checks return 100 for
 * a match and 0 otherwise, and isDigitsInString(ref) returns a count. Each check catches its own
 * parse or character errors and returns 0, null or DateTime.MinValue. The cleaners ConvertToDigits
 * and ConvertToOCRClean remove characters by their code. ConvertToDigits reads codes through Asc,
 * which uses code page 1252, and ConvertToOCRClean uses the char value directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using valreza.AF.Common.PageOcr;

using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;

namespace valreza.Recognition.FieldValidator
{
	internal static class Normalization
	{
		/// <summary>
		/// Returns 100 only for a non-null item whose text IsDate accepts. The preCorrections list
		/// is not read.
		/// </summary>
		public static int isValidDate(OcrItem ocrItem, List<IPreCorrectionProvider> preCorrections)
		{
			if (ocrItem != null && IsDate(ocrItem.Text))
			{
				return 100;
			}

			return 0;
		}

		private static bool IsDate(string dateText)
		{
			if (string.IsNullOrWhiteSpace(dateText)) return false;
			try
			{
				// Parses with the current culture. Any parse failure, and any date that
				// DateTimeMinMaxHelper rejects, ends as false.
				DateTime d = DateTime.Parse(dateText);
				return DateTimeMinMaxHelper.IsDateTimeInValidRange(d);
			}
			catch
			{
				return false;
			}
		}

        /// <summary>
        /// Checks if the given OCR Items text matches the expected date format
        /// </summary>
        /// <param name="culture">the culture to use for checking date, type of "IFormatProvider" to make a union with current usage</param>
        public static bool IsValidDate(OcrItem item, List<IPreCorrectionProvider> preCorrections, IFormatProvider culture, string[] expectedFormats, DateTimeStyles dateStyle)
        {
            string text = item.Text;
            bool valid = false;
            try
            {
                // ParseExact accepts the text only if it fits one of expectedFormats. A parse
                // exception and an out-of-range date both leave valid false.
                DateTime d = DateTime.ParseExact(text, expectedFormats, culture, dateStyle);
                if (DateTimeMinMaxHelper.IsDateTimeInValidRange(d))
                {
                    valid = true;
                }
            }
            catch (Exception)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Returns 100 for any non-null text, even if it has no digits, and 0 for null. The counts
        /// come back through the out parameters: "A1 2" gives digits 2 and chars 2, and the space
        /// counts as a char.
        /// </summary>
        public static int isDigitsInString(string text, out int digits, out int chars)
        {
            string arg = text;
            digits = 0;
            chars = 0;
            try
            {
                if (arg == null)
                {
                    return 0;
                }

                string pattern = "0123456789";
                char[] textChars = arg.ToCharArray();
                foreach (char findc in textChars)
                {
                    if (pattern.IndexOf(findc) != -1)
                    {
                        digits++;
                    }
                    else
                    {
                        chars++;
                    }
                }
            }
            catch
            {
                return 0;
            }

            return 100;
        }

        /// <summary>
        /// Unlike the overload above, this one returns the digit count itself, and strCount
        /// receives the count of all other characters. Null or whitespace-only input returns 0 with
        /// strCount 0, so "ab" also returns 0 but with strCount 2.
        /// </summary>
        public static int isDigitsInString(string arg, ref int strCount)
        {
            int digitCount = 0;
            strCount = 0;
            try
            {
                if (arg == null || arg.Trim().Length == 0)
                {
                    return 0;
                }

                string pattern = "0123456789";
                char[] textChars = arg.ToCharArray();
                foreach (char findc in textChars)
                {
                    if (pattern.IndexOf(findc) != -1)
                    {
                        digitCount++;
                    }
                    else
                    {
                        strCount++;
                    }
                }
            }
            catch
            {
                return 0;
            }

            return digitCount;
        }


        public static int isNum(OcrItem item, NumberStyles numberStyle, out string retArg)
		{
			string text = item.Text;
			retArg = null;
			// Only the Currency and Integer styles are handled. Every other NumberStyles value
			// returns 0, and retArg always stays null.
			switch (numberStyle)
			{
				default:
					return 0;
				case NumberStyles.Currency:
					try
					{
						double result;
						// The bitwise "|" means both a "." and a "," must appear in the text. The
						// text must also not parse as a date, and it is then parsed with the
						// current culture. For example, "12,50" fails here because it has no ".".
						if (text != null && !IsDate(text) && !((text.IndexOf(".") == -1) | (text.IndexOf(",") == -1)) && double.TryParse(text, numberStyle, CultureInfo.CurrentCulture, out result))
						{
							return 100;
						}

						return 0;
					}
					catch
					{
						return 0;
					}
				case NumberStyles.Integer:
					try
					{
						int result2;
						if (int.TryParse(text, numberStyle, CultureInfo.CurrentCulture, out result2))
						{
							return 100;
						}

						return 0;
					}
					catch
					{
						return 0;
					}
			}
		}

		public static int isWord(OcrItem item, ref bool isWordGroup)
		{
			string arg = item.Text;
            try
            {
                if (arg != null)
                {
                    arg = arg.Trim();
                }

                // Text that ToSoundex accepts scores 100 only if it contains a space after
                // trimming. A single word returns 0, and so does any exception.
                if (!string.IsNullOrEmpty(arg) && AF.Common.Extensions.SoundexCreator.ToSoundex(arg, CultureInfo.CurrentCulture.LCID) != null)
				{
					if (arg.IndexOf(" ") != -1)
					{
						return 100;
					}

					return 0;
				}
			}
			catch (Exception)
			{
			}

            return 0;
		}

		public static int IsAlphaNumeric(OcrItem item, List<IPreCorrectionProvider> preCorrections)
		{
			string text = item.Text;
			string arg = text;
			int length = text.Length;
			if (length > 0)
			{
				// The one-based loop reads the character at index i-1. Each character must be an
				// ASCII letter or digit, and an empty text returns 0.
				for (int i = 1; i <= length; i++)
				{
					string character = Mid(arg, i - 1, 1);
					if (!Regex.IsMatch(character, "[0-9A-Za-z]"))
					{
						return 0;
					}
				}

				return 100;
			}
			else
			{
				return 0;
			}
		}

		public static string ConvertToDigits(string sString, bool letSpace, bool letpunctuation, bool repSpecChar)
		{
            try
            {
                if (sString == null) return null; 
                if (repSpecChar)
                {
                    // With repSpecChar set, uppercase "D" and "O" become "0" before filtering.
                    sString = sString.Replace("D", "0").Replace("O", "0");
                }

                bool removed;
                int index;
                do
                {
                    removed = false;
                    // Each pass stops at the first disallowed character and removes every
                    // occurrence of it, then restarts from the beginning. The loop ends after a
                    // pass removes nothing. For example, "12,5 €" with letSpace false and
                    // letpunctuation true loses the space and then "€", giving "12,5".
                    for (index = 0; index <= sString.Length - 1; index++)
                    {
                        // Kept: codes 48–57 (digits), code 32 (space) when letSpace is set, and
                        // codes 44 and 46 (comma and period) when letpunctuation is set.
                        if (Asc(sString.Substring(index, 1)) >= 48 & Asc(sString.Substring(index, 1)) <= 57)
                        {
                            continue;
                        }

                        if (letSpace && Asc(sString.Substring(index, 1)) == 32)
                        {
                            continue;
                        }

                        if ((letpunctuation && Asc(sString.Substring(index, 1)) == 44) | (letpunctuation && Asc(sString.Substring(index, 1)) == 46))
                        {
                            continue;
                        }

                        sString = sString.Replace(sString.Substring(index, 1), string.Empty);
                        removed = true;
                        break;
                    }
                }
                while (removed);

                if (sString != null) sString = sString.Trim();
                // Text that is empty after trimming comes back as null, not as an empty string.
                if (sString != null && sString.Length == 0) sString = null;
            }
            catch
            {
                return null;
            }

            return sString;
		}

		public static DateTime ConvertToDateTime(string arg, IFormatProvider provider)
		{
			try
			{
				return Convert.ToDateTime(arg, provider);
			}
			catch (Exception)
			{
				// DateTime.MinValue is the failure signal, so callers must compare against it
				// rather than catch an exception.
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// arr must already be sorted with the default comparer, or the result is undefined. A miss
		/// returns -1.
		/// </summary>
		public static int SearchBinaryInArray(string[] arr, string search)
		{
			// Array.BinarySearch returns the negative complement of the insertion point on a miss.
			// Here that becomes -1, so the insertion position is lost.
			int index = Array.BinarySearch(arr, search);
			if (index >= 0)
			{
				return index;
			}

			return -1;
		}

		public static string ConvertToOCRClean(string repChar, bool number, bool amount, bool letSpace, string RepStr, string letChar)
        {
            if (repChar == null) return null; 
            // Codes 33–64 are replaced with RepStr except in three cases: digits when number is
            // set, comma and period when amount is set, and any character listed in letChar.
            // Letters 65–90 and 97–122 are never in range.
            int charCode = 33;
			while (charCode <= 64)
			{
				if (!number || (number && (charCode < 48 | charCode > 57)))
				{
					if (!amount || ((charCode != 44) & (charCode != 46)))
					{
						if (letChar.IndexOf(Convert.ToChar(charCode).ToString()) < 0 && repChar.IndexOf(Convert.ToChar(charCode).ToString()) >= 0)
						{
							repChar = repChar.Replace(Convert.ToChar(charCode).ToString(), RepStr);
						}
					}
				}

				charCode++;
			}

			// Codes 91–96 are always replaced. letChar is not checked here.
			charCode = 91;
            while (charCode <= 96)
            {
				if (repChar.IndexOf(Convert.ToChar(charCode).ToString()) >= 0)
				{
					repChar = repChar.Replace(Convert.ToChar(charCode).ToString(), RepStr);
				}

				charCode++;
			}

			charCode = 123;
			// Codes 123–255 are replaced except for the listed codes, which are kept. For example,
			// "12.50 $" with number and amount set, letSpace false, an empty RepStr and an empty
			// letChar becomes "12.50".
			while (charCode <= 255)
			{
				if (charCode != 223 && charCode != 227 && charCode != 220 && charCode != 228 && charCode != 252 && charCode != 246 && charCode != 214 && charCode != 196 && charCode != 220 && repChar.IndexOf(Convert.ToChar(charCode).ToString()) >= 0)
				{
					repChar = repChar.Replace(Convert.ToChar(charCode).ToString(), RepStr);
				}

				charCode++;
			}

			if (!letSpace)
			{
				repChar = repChar.Replace(" ", string.Empty);
			}

			if (repChar == null) repChar = "";

			return repChar;
		}

		/// <summary>
		/// Zero-based wrapper around Substring, so an out-of-range start or length throws.
		/// </summary>
		public static string Mid(string param, int startIndex, int length)
		{
			string result = param.Substring(startIndex, length);
			return result;
		}

		public static string Mid(string param, int startIndex)
		{
			string result = param.Substring(startIndex);
			return result;
		}

		/// <summary>
		/// Returns the single byte that code page 1252 gives for the character. Input that is not
		/// exactly one character throws ArgumentOutOfRangeException.
		/// </summary>
		internal static int Asc(string p_strChar)
		{
			if (p_strChar.Length == 0 || p_strChar.Length > 1)
			{
				throw new ArgumentOutOfRangeException("p_strChar", p_strChar, "Must be a single character.");
			}

			char[] chars = new char[1] { Convert.ToChar(p_strChar) };
			byte[] bytes = System.Text.Encoding.GetEncoding(1252).GetBytes(chars);
			return bytes[0];
		}
	}
}
