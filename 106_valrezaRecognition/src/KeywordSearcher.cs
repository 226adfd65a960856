/*
 * Internal delegate for keyword search taking an OCR item, one page reader, a keyword regex and
 * field details, returning quality storage.
 */
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;

internal delegate valreza.Learning.Keyword.KeywordSearch.KeywordOcrItemQualityStorage.OcrItemQualityStorage KeywordSearcher(
	OcrItem fieldItem,
	SinglePageResultReader reader,
	Regex keywordRegex,
	string fieldName,
	string ignoreValues,
	valreza.Learning.Domain.Entities.Recognition.Field field);
