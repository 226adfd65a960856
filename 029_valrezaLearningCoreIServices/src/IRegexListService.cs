/*
 * Inserts, updates, deletes and finds RegexList entries, either by integer list id or by internal
 * name; GetInternalNames lists those names.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Core.IServices
{
    public interface IRegexListService : IService
    {
        void InsertRegexList(RegexList regexList);
        void DeleteRegexList(RegexList regexList);
        void UpdateRegexList(RegexList regexList);
        RegexList GetRegexList(int listId);
        RegexList GetRegexListByInternalName(string internalName);
        List<string> GetInternalNames();
    }
}
