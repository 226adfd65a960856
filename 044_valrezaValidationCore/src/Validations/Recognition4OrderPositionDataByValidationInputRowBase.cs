/*
 * Shared matching rules for pairing a recognized invoice row with an order position. The checks
 * cover exact decimal equality, cross-comparison of the row's three article numbers with the
 * position's three, and description equality. A further check looks for an article number inside
 * the description or posting text. Text comparisons lower-case both sides, drop spaces and apply
 * RemoveSpecialCharsAndWhitespaces to both the same way. The article-number check also has side
 * effects: it records matched fields and can mark the row's article number as safe.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using System;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    public abstract class Recognition4OrderPositionDataByValidationInputRowBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Recognition4OrderPositionDataByValidationInputRowBase));

        /// <summary>
        /// A null on either side is never a match. Otherwise decimal equality ignores trailing
        /// zeros, so 1.0 and 1.00 match.
        /// </summary>
        protected static bool IsDecimalMatch(decimal? a, decimal? b)
        {
            if (a == null) return false;
            if (b == null) return false;
            if (a.Value == b.Value) return true;

            return false;
        }

        /// <summary>
        /// Overload with the arguments swapped, so predicates over order positions can pass the
        /// position first.
        /// </summary>
        protected static bool IsArticelNumberMatch(OrderPositionData orderPositionData, ValidationInputRow row, MatchedValueContainer matchedValues)
        {
            return IsArticelNumberMatch(row, orderPositionData, matchedValues);
        }

        /// <summary>
        /// Tries row.ArticleNumber, then ArticleNumber2, then ArticleNumber3, each against the
        /// position's ArticleNumber1, 2 and 3 in that order, and stops at the first hit. The field
        /// added to matchedValues follows the position slot that matched, not the row field
        /// compared. For example, row.ArticleNumber2 matching position ArticleNumber1 adds
        /// row.ArticleNumber. row.ArticleNumber is marked SafeByDatabase only when the slots line
        /// up (1–1, 2–2, 3–3).
        /// </summary>
        protected static bool IsArticelNumberMatch(ValidationInputRow row, OrderPositionData orderPositionData, MatchedValueContainer matchedValues)
        {
            // Blank row article numbers are skipped, so a row with all three blank never matches.
            if (!string.IsNullOrWhiteSpace(row.ArticleNumber.Value))
            {
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber.Value, orderPositionData.ArticleNumber1))
                {
                    row.ArticleNumber.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                    matchedValues.Add(row.ArticleNumber);
                    return true;
                }

                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber.Value, orderPositionData.ArticleNumber2))
                {
                    matchedValues.Add(row.ArticleNumber2);
                    return true;
                }

                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber.Value, orderPositionData.ArticleNumber3))
                {
                    matchedValues.Add(row.ArticleNumber3);
                    return true;
                }
            }

            if (!string.IsNullOrWhiteSpace(row.ArticleNumber2.Value))
            {
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber2.Value, orderPositionData.ArticleNumber1))
                {
                    matchedValues.Add(row.ArticleNumber);
                    return true;
                }

                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber2.Value, orderPositionData.ArticleNumber2))
                {
                    matchedValues.Add(row.ArticleNumber2);
                    row.ArticleNumber.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                    return true;
                }
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber2.Value, orderPositionData.ArticleNumber3))
                {
                    matchedValues.Add(row.ArticleNumber3);
                    return true;
                }
            }

            if (!string.IsNullOrWhiteSpace(row.ArticleNumber3.Value))
            {
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber3.Value, orderPositionData.ArticleNumber1))
                {
                    matchedValues.Add(row.ArticleNumber);
                    return true;
                }

                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber3.Value, orderPositionData.ArticleNumber2))
                {
                    matchedValues.Add(row.ArticleNumber2);

                    return true;
                }
                if (ArticleNumberMatchCheck.IsArticelNumberMatch(row.ArticleNumber3.Value, orderPositionData.ArticleNumber3))
                {
                    matchedValues.Add(row.ArticleNumber3);
                    row.ArticleNumber.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The row matches if the position's article number appears in either the description or
        /// the posting text.
        /// </summary>
        protected static bool DescriptionContainsArticleNo(ValidationInputRow row, OrderPositionData orderPositionData)
        {
            return TextContainsArticleNo(orderPositionData, row.Description.Value) || TextContainsArticleNo(orderPositionData, row.PostingText.Value);
        }

        /// <summary>
        /// Substring test: the normalized text must contain one of the position's non-blank article
        /// numbers, normalized the same way and tried in order 1, 2, 3.
        /// </summary>
        private static bool TextContainsArticleNo(OrderPositionData orderPositionData, string descriptionValue)
        {
            if (!string.IsNullOrWhiteSpace(descriptionValue))
            {
                string descriptionValueComparer = descriptionValue.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces();

                if (!string.IsNullOrWhiteSpace(orderPositionData.ArticleNumber1))
                {
                    if (descriptionValueComparer.Contains(orderPositionData.ArticleNumber1.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces()))
                        return true;
                }
                if (!string.IsNullOrWhiteSpace(orderPositionData.ArticleNumber2))
                {
                    if (descriptionValueComparer.Contains(orderPositionData.ArticleNumber2.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces()))
                        return true;
                }
                if (!string.IsNullOrWhiteSpace(orderPositionData.ArticleNumber3))
                {
                    if (descriptionValueComparer.Contains(orderPositionData.ArticleNumber3.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces()))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Whole-text equality after normalization, not containment. It is false if either
        /// description is blank, or if the row description is empty after normalizing.
        /// </summary>
        protected static bool IsDescriptionMatch(ValidationInputRow row, OrderPositionData orderPositionData)
        {
            if (!string.IsNullOrWhiteSpace(row.Description.Value) && !string.IsNullOrWhiteSpace(orderPositionData.Description))
            {
                string descriptionValueComparer = row.Description.Value.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces();

                if (!string.IsNullOrWhiteSpace(descriptionValueComparer))
                {
                    string orderPositionDataDescription = orderPositionData.Description.ToLower().Replace(" ", "").RemoveSpecialCharsAndWhitespaces();

                    if (descriptionValueComparer == orderPositionDataDescription)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
