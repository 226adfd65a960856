/*
 * Declares regex list recognition: loading a RegexList, then testing values against a list given
 * by id or by instance.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.RegexLists
{
    public interface IRegexListRecognitionService : IService
    {
        /// <summary>
        /// force defaults to false when omitted.
        /// </summary>
        void LoadRegexList(RegexList regexList, bool force = false);
        bool Recognize(string value, int regexListId);
        bool Recognize(string value, RegexList regexList);
        bool RecognizeIndexOf(string toCheck, int regexListId, out List<string> values);
    }
}
