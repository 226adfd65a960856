/*
 * Gives read access to regex lists through IRegexListRepository by passing calls to
 * WebConnection.Proxy and returning what it gives back. GetRegexLists fetches every list in one
 * call. LastChangeOnChangedForRegexList returns the proxy's bool for one list id and timestamp,
 * which a caller can use before deciding to fetch again.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Data.Repositories.Web.CaptureIntelligence
{
    public partial class RegexListRepositoryWeb : RepositoryBase, IRegexListRepository
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog Log = LogManager.GetLogger(typeof(RegexListRepositoryWeb));

        /// <summary>
        /// The unit of work is handed only to RepositoryBase. Neither read below uses it.
        /// </summary>
        public RegexListRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// No id filter is applied: every list the proxy returns is passed on in one collection.
        /// </summary>
        public List<RegexList> GetRegexLists()
        {
            return WebConnection.Proxy.GetRegexLists();
        }

        /// <summary>
        /// Makes the same proxy call as CiRepositoryWeb.LastChangeOnChangedForRegexList.
        /// regexListId selects one list, and the timestamp is forwarded as given.
        /// </summary>
        public bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId)
        {
            return WebConnection.Proxy.LastChangeOnChangedForRegexList(lastChangeOn, regexListId);
        }

        public void DeleteRegexList(RegexList regexList)
        {
            throw new NotImplementedException();
        }

        public void DeleteRegexListElements(RegexList regexList)
        {
            throw new NotImplementedException();
        }

        public RegexList GetRegexList(int id)
        {
            throw new NotImplementedException();
        }

        public void InsertRegexList(RegexList regexList)
        {
            throw new NotImplementedException();
        }

        public void InsertRegexListElements(RegexList regexList)
        {
            throw new NotImplementedException();
        }

        public void UpdateRegexList(RegexList regexList)
        {
            throw new NotImplementedException();
        }

        public void UpdateRegexListElements(RegexList regexList)
        {
            throw new NotImplementedException();
        }
    }
}
