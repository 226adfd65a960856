using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.Services.Keyword.KeywordCheck
{
    /// <summary>
    /// Decides the keyword status of a learning field from the keyword candidates of a document,
    /// with the thresholds of the learning parameters.
    /// </summary>
    public class KeywordStatusChecker : IKeywordStatusChecker
    {
        private readonly LearningParameterConfiguration _learningParameterConfiguration;
        private readonly LearningKeywordSearch _keywordSearch = new LearningKeywordSearch();

        public KeywordStatusChecker(LearningParameterConfiguration learningParameterConfiguration)
        {
            _learningParameterConfiguration = learningParameterConfiguration;
        }

        /// <summary>
        /// Page by page: found in its search area anywhere gives Normal, else found elsewhere KeywordOtherPos, else NoKeyword.
        /// </summary>
        public KeywordStatus CheckKeywordStatus(MultiPageResultReader reader, LearningField learningField, Field relatedField)
        {
            var statuses = reader.OcrPages.Select(page => CheckKeywordStatus(page, learningField, relatedField)).ToList();
            return statuses.Contains(KeywordStatus.Normal) ? KeywordStatus.Normal
                : statuses.Contains(KeywordStatus.KeywordOtherPos) ? KeywordStatus.KeywordOtherPos : KeywordStatus.NoKeyword;
        }

        /// <summary>
        /// NoKeyword when the field has none or the page lacks it; Normal when it lies in the search area
        /// around the trained keyword region, else KeywordOtherPos.
        /// </summary>
        public KeywordStatus CheckKeywordStatus(SinglePageResultReader reader, LearningField learningField, Field relatedField)
        {
            string keyword = learningField.KeywordWithOutSpecialChars;
            if (string.IsNullOrWhiteSpace(keyword)) return KeywordStatus.NoKeyword;
            var found = (reader.Words ?? new OcrItem[0]).Concat(reader.WordGroups ?? new List<OcrItem>())
                .Where(item => _keywordSearch.IsKeywordCandidate(keyword, Normalize(item.Text), _learningParameterConfiguration)).ToList();
            if (!found.Any()) return KeywordStatus.NoKeyword;
            return found.Any(item => !_keywordSearch.KeywordOutsideSearchArea(learningField.KeywordRegion, item.Region, relatedField, reader, _learningParameterConfiguration))
                ? KeywordStatus.Normal : KeywordStatus.KeywordOtherPos;
        }

        /// <summary>
        /// For the candidates the keyword search took: none gives Deleted, an exact one Normal,
        /// only similar ones PossiblyUpdated (then only exact matches count).
        /// </summary>
        public KeywordStatus CheckKeywordStatus(LearningField learningField, List<OcrItem> candidates)
        {
            if (candidates == null || candidates.Count == 0) return KeywordStatus.Deleted;
            return candidates.Any(item => Normalize(item.Text) == learningField.KeywordWithOutSpecialChars) ? KeywordStatus.Normal : KeywordStatus.PossiblyUpdated;
        }

        private static string Normalize(string text)
        {
            return (text ?? "").ToLower().RemoveSpecialChars(true).Replace(" ", "");
        }
    }
}
