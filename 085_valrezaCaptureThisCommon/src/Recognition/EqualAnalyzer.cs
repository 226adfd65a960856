/*
 * Decides whether recognized field values match completion or check values. Text pairs are
 * compared after normalization. ValueEquals treats Int32, decimal and double as numbers that match
 * within a tolerance, and otherwise falls back to object equality. The RecognitionResult helpers
 * try the text first and compare internal values only if that fails.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.Data;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.CaptureThis.Common.Recognition
{
	public static class EqualAnalyzer
	{
		public static bool RecognitionEqualsCompletion(RecognitionResult recResult, decimal tolerance = 0.0m)
		{
			var equals = ValueEquals(recResult.CompletionText, recResult.Text, tolerance);

			if (equals) { return true; }

			// Internal values are compared only for format fields or when the completion internal
			// value has a concrete type, and always with a fixed 0.1 tolerance; the caller's
			// tolerance only reaches the comparison above.
			if (recResult.IsFormatField || ( recResult.CompletionInternalValue != null && recResult.CompletionInternalValue.GetType() != typeof(object)))
			{
				equals = ValueEquals(recResult.CompletionInternalValue, recResult.InternalValue, 0.1m);
			}

			return equals;
		}

		public static bool TextEquals(string completionText, string recognitionText)
		{
			// A null and an empty string count as equal here, so null versus "" returns true; only
			// null against non-empty text fails on the next line.
			if (string.IsNullOrEmpty(completionText) && string.IsNullOrEmpty(recognitionText)) return true;
			if (completionText == null || recognitionText == null) return false;
			return string.Equals(recognitionText.NormalizeText(), completionText.NormalizeText(), StringComparison.InvariantCulture);
		}

		public static bool RecognitionEquals(RecognitionResult completionValue, RecognitionResult recognitionValue, decimal tolerance = 0.0m)
		{
			var equals = TextEquals(completionValue.Text, recognitionValue.Text);
			if (equals) { return true; }

			equals = ValueEquals(completionValue.InternalValue, recognitionValue.InternalValue, tolerance);
			return equals;
		}

		public static bool ValueEquals(object completionValue, object recognitionValue, decimal tolerance = 0.0m)
		{
			bool equals = false;

			// A null completion value never matches, even when the recognition value is also null.
			if (completionValue != null)
			{
				if (IsNummeric(completionValue))
				{
					// wenn null dann wie 0 behandeln
					if (Convert.ToDecimal(completionValue) == 0 && recognitionValue == null)
					{
						equals = true;
					}
					else if (IsNummeric(recognitionValue) && Math.Abs(Convert.ToDecimal(completionValue) - Convert.ToDecimal(recognitionValue)) <= tolerance)
					{
						// Example: completion 10.05m, recognition 10.1 as double and tolerance
						// 0.1m give a difference of 0.05, so the values match.
						equals = true;
					}                    
				}

				if (!equals)
				{
					equals = completionValue.Equals(recognitionValue);
				}
			}

			return equals;
		}

		private static bool IsNummeric(object obj)
		{
			// long, float and other numeric types are not treated as numbers here; they fall
			// through to Equals, where the boxed types must match exactly.
			bool isNum = (obj is Int32 || obj is decimal || obj is double);
			return isNum;
		}


		public static bool CheckEqualsCompletion(RecognitionResult recResult, decimal tolerance = 0.0m)
		{
			var equals = ValueEquals(recResult.CheckedValue, recResult.CompletionText, tolerance);

			if (equals) { return true; }
			
			// Mirrors RecognitionEqualsCompletion, but compares the checked values against the
			// completion values.
			if (recResult.IsFormatField || ( recResult.CheckInternalValue != null && recResult.CheckInternalValue.GetType() != typeof(object)))
			{
				equals = ValueEquals(recResult.CheckInternalValue, recResult.CompletionInternalValue, 0.1m);
			}

			return equals;
		}
	}
}
