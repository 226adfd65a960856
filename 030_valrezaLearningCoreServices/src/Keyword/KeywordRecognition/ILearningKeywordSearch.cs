/*
 * Keyword lookup on one page of OCR results for a LearningField and its related Field, tuned by a
 * LearningParameterConfiguration, plus string similarity and position tests for candidate
 * keywords.
 */
using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.Services.Keyword.KeywordRecognition
{
    public interface ILearningKeywordSearch
    {
        /// <summary>
        /// Returns one OcrItem, unlike GetAllMatchingKeywords, and additionally receives an
        /// ILearningFieldService from the Core.IServices namespace.
        /// </summary>
        OcrItem GetKeyword(SinglePageResultReader reader, LearningField learningField, Field relatedField, Core.IServices.ILearningFieldService learningFieldService, LearningParameterConfiguration recogParameters);

        /// <summary>
        /// Returns a List of OcrItem rather than the single item GetKeyword gives.
        /// </summary>
        List<OcrItem> GetAllMatchingKeywords(SinglePageResultReader reader, LearningField learningField, Field relatedField, LearningParameterConfiguration recogParameters);

        /// <summary>
        /// Compares two strings under the LearningParameterConfiguration instead of a fixed
        /// percentage.
        /// </summary>
        bool IsKeywordCandidate(string originalKeyword, string keywordToCheck, LearningParameterConfiguration recogParameters);

        /// <summary>
        /// Like IsKeywordCandidate, but the threshold is passed directly as an int minPercent.
        /// </summary>
        bool KeywordIsSimilar(string originalKeyword, string keywordToCheck, int minPercent);

        /// <summary>
        /// Checks whether keyword found is too far from the original position
        /// </summary>
        /// <param name="originalKeywordRegion">The original keyword region.</param>
        /// <param name="keywordRegionToCheck">The keyword location to check.</param>
        bool KeywordOutsideSearchArea(Rectangle originalKeywordRegion, Rectangle keywordRegionToCheck, Field relatedField, SinglePageResultReader reader, LearningParameterConfiguration recogParameters);
    }
}
