using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.ValueLists
{
    /// <summary>
    /// Interface for <see cref="ValueListRecognitionService"/>
    /// </summary>
    public interface IValueListRecognitionService : IService
    {
        /// <summary>
        /// Loads an entire value list and puts it into memory.
        /// </summary>
        /// <param name="valueList">the valuelist to load</param>
        void LoadValueList(IValueList valueList);

        /// <summary>
        /// Checks a string of text against a value list field.
        /// </summary>
        /// <param name="recField">the tested field</param>
        /// <param name="textToCheck">text to test against the field</param>
        /// <param name="valueList">the underlying valuelist</param>
        /// <param name="value">the final recognized value (out)</param>
        /// <param name="clientId">client relevant for mapping value from other client</param>
        /// <returns></returns>
        bool Recognize(Field recField, string textToCheck, IValueList valueList, out string value, int clientId,
            out ValueRow valueRow);

        /// <summary>
        /// Returns the matching rows keyed by matched value; additionalTextToCheck is optional.
        /// </summary>
        Dictionary<string, IValueRow> Recognize(string textToCheck, IValueList valueList, int clientId, string additionalTextToCheck = null);

        /// <summary>
        /// Sets fieldvalues in document if a value list has exactly one entry
        /// </summary>
        /// <returns></returns>
        void SetFieldValuesIfOnlyOneValueListEntryExists(RecognitionDocument document, Profile profile, int clientId);

        /// <summary>
        /// Runs a value list entry synonym check
        /// </summary>
        /// <returns></returns>
        void RunSynonymCheck(RecognitionDocument document, Profile profile);

        /// <summary>
        /// Prepares the value list of one field before recognition; Initialize prepares the lists
        /// for a profile.
        /// </summary>
        void InitializeValueList(Field field);

        void Initialize(Profile currentProfile);

        /// <summary>
        /// Full text recognition of one value list field on one page, using the word combinations
        /// found in the text.
        /// </summary>
        RecognitionResult RunValueListFullTextRecognitionForValueListAndField(
            Field valueListField,
            int valueListId,
            int clientId,
            int page,
            string textToCheck,
            List<OcrItem> wordCombinationsInTextToCheck);
        /// <summary>
        /// Finds value list rows contained in the text; with fullWordsOnly set, only whole words
        /// match.
        /// </summary>
        bool RecognizeValuesInTextByContains(Field field, string textToCheck, int valueListId, bool fullWordsOnly, int clientId, out List<ValueListRowMatch> matches);

        /// <summary>
        /// Matches text against column values; allowMatchOnStartOrEnd also accepts matches at the
        /// start or end of the text.
        /// </summary>
        bool TryMatchTextToColumnValues(Field field, string text, int valueListId, int clientId, out List<ValueListRowMatch> valueRows, bool allowMatchOnStartOrEnd = false);
    }
}
