/*
 * Three CheckKeywordStatus overloads yield a KeywordStatus for a LearningField, taking either a
 * single-page or a multi-page reader with the related Field, or a ready list of OcrItem candidates
 * with no reader.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.Services.Keyword.KeywordCheck
{
    public interface IKeywordStatusChecker
    {
        KeywordStatus CheckKeywordStatus(SinglePageResultReader reader, LearningField learningField, Field relatedField);

        KeywordStatus CheckKeywordStatus(LearningField learningField, List<OcrItem> candidates);

        KeywordStatus CheckKeywordStatus(MultiPageResultReader reader, LearningField learningField, Field relatedField);
    }
}
