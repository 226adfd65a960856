/*
 * Picks one OcrItem from candidate items for a Field, or checks a LearningField against a
 * MultiPageResultReader and Profile and returns a KeywordCheckResult.
 */
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Keyword.KeywordCheck
{
    public interface IKeywordChecker
    {
        OcrItem GetBestMatchingKeyword(System.Collections.Generic.IEnumerable<OcrItem> possibleItems, Field field, int variantFingerprintId);

        /// <summary>
        /// Its signature differs from DoKeywordCheck only by the extra displayName string.
        /// </summary>
        KeywordCheckResult DoKeywordCheckDoctype(MultiPageResultReader reader, LearningField learningFieldToTrain, Profile profile, string displayName);

        KeywordCheckResult DoKeywordCheck(MultiPageResultReader reader, LearningField learningFieldToTrain, Profile profile);
    }
}
