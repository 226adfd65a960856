/*
 * Compares two article numbers after normalising both: a leading "OT" is dropped, spaces and
 * whatever RemoveSpecialCharsAndWhitespaces strips are removed, and leading zeros are trimmed.
 * Blank inputs, or inputs that normalise to nothing, never match.
 */
using System;

using valreza.Learning.Domain;
using valreza.AF.Common.Extensions;

namespace valreza.Validation.Core.Validations
{
    public static class ArticleNumberMatchCheck
    {
        public static bool IsArticelNumberMatch(string articleNumberA, string articleNumberB)
        {
			if (String.IsNullOrWhiteSpace(articleNumberA))
				return false;
			if (String.IsNullOrWhiteSpace(articleNumberB))
				return false;

			// The prefix test is case-sensitive and runs before spaces are removed, so " OT12"
			// keeps its OT and becomes "OT12", which does not match "12".
			if (articleNumberA.StartsWith("OT"))
			{
				articleNumberA = articleNumberA.Substring(2);
			}
			if (articleNumberB.StartsWith("OT"))
			{
				articleNumberB = articleNumberB.Substring(2);
			}
			articleNumberA = articleNumberA.Replace(" ", "").RemoveSpecialCharsAndWhitespaces().TrimStart('0');
			articleNumberB = articleNumberB.Replace(" ", "").RemoveSpecialCharsAndWhitespaces().TrimStart('0');

			if (String.IsNullOrWhiteSpace(articleNumberA))
				return false;
			if (String.IsNullOrWhiteSpace(articleNumberB))
				return false;

			var result = articleNumberA == articleNumberB;
			if (!result)
				return false;
			else return true;
        }

    }
}
