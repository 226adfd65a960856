using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Recognizes values with the regexes of a regex list. Loaded lists are kept compiled by id
    /// (a list is read through IRegexListService when first asked for by id).
    /// </summary>
    public class RegexListRecognitionService : valreza.Learning.Core.ServiceBase.ServiceBase, IRegexListRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RegexListRecognitionService));
        private static readonly ConcurrentDictionary<int, List<Regex>> LoadedLists = new ConcurrentDictionary<int, List<Regex>>();

        /// <summary>
        /// Prefix of a regex that the user wrote himself (see ToRegexForRegexList); not part of the pattern.
        /// </summary>
        private const string OwnRegexPrefix = "EIGENE:";

        public void LoadRegexList(RegexList regexList, bool force = false)
        {
            if (regexList == null || (!force && LoadedLists.ContainsKey(regexList.Id))) return;
            LoadedLists[regexList.Id] = Compile(regexList);
        }

        /// <summary>
        /// True when one regex of the list matches the whole value.
        /// </summary>
        public bool Recognize(string value, int regexListId)
        {
            return Recognize(value, GetRegexes(regexListId));
        }

        public bool Recognize(string value, RegexList regexList)
        {
            if (regexList == null) return false;
            if (regexList.Id <= 0) return Recognize(value, Compile(regexList));
            LoadRegexList(regexList);
            return Recognize(value, LoadedLists[regexList.Id]);
        }

        /// <summary>
        /// The parts of the text that a regex of the list finds, in the order of the list.
        /// </summary>
        public bool RecognizeIndexOf(string toCheck, int regexListId, out List<string> values)
        {
            values = string.IsNullOrEmpty(toCheck) ? new List<string>()
                : GetRegexes(regexListId).SelectMany(r => r.Matches(toCheck).Cast<Match>()).Where(m => m.Length > 0).Select(m => m.Value).ToList();
            return values.Any();
        }

        private static bool Recognize(string value, IEnumerable<Regex> regexes)
        {
            return !string.IsNullOrEmpty(value) && regexes.Any(r => Regex.IsMatch(value, @"\A(?:" + r + @")\z"));
        }

        private List<Regex> GetRegexes(int regexListId)
        {
            List<Regex> regexes;
            if (!LoadedLists.TryGetValue(regexListId, out regexes))
            {
                var regexList = ServiceFactory.Get<IRegexListService>().GetRegexList(regexListId);
                regexes = regexList == null ? new List<Regex>() : Compile(regexList);
                LoadedLists[regexListId] = regexes;
            }
            return regexes;
        }

        private static List<Regex> Compile(RegexList regexList)
        {
            var regexes = new List<Regex>();
            foreach (var element in regexList.Regexes.Where(e => !string.IsNullOrEmpty(e.Regex)))
            {
                var pattern = element.Regex.StartsWith(OwnRegexPrefix) ? element.Regex.Substring(OwnRegexPrefix.Length) : element.Regex;
                try
                {
                    regexes.Add(new Regex(pattern));
                }
                catch (ArgumentException e)
                {
                    _log.Error(string.Format("Regex '{0}' of regex list {1} is invalid", pattern, regexList.Name), e);
                }
            }
            return regexes;
        }
    }
}
