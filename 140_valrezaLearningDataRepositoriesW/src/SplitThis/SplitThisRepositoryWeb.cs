/*
 * Covers ISplitThisRepository for two kinds of record: SplitThis profiles, looked up by id or name
 * or listed, and SplitThis field settings, looked up by id or field id. Both kinds can be
 * inserted, updated and deleted. All eleven members throw NotImplementedException. The constructor
 * only forwards the unit of work to RepositoryBase.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.SplitThis;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.Data.Repositories.Web.SplitThis
{
    /// <summary>
    /// Class for split this repository
    /// </summary>
    public class SplitThisRepositoryWeb : RepositoryBase, ISplitThisRepository
    {
        /// <summary>
        /// Static logger created with this class's type, shared by every instance and unused by the
        /// members below.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SplitThisRepositoryWeb));

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="SplitThisRepositoryWeb"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public SplitThisRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }
        #endregion

        /// <summary>
        /// Delete, Insert and Update are each overloaded on SplitThisFieldSetting and
        /// SplitThisProfile, so the argument's static type picks the overload at compile time. A
        /// null literal would be ambiguous without a cast.
        /// </summary>
        public void Delete(SplitThisFieldSetting fieldSetting)
        {
            throw new NotImplementedException();
        }

        public void Delete(SplitThisProfile profile)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// GetByFieldId and GetById both take one int, so the method name alone tells the caller
        /// whether the value is a field id or a setting id.
        /// </summary>
        public SplitThisFieldSetting GetByFieldId(int id)
        {
            throw new NotImplementedException();
        }

        public SplitThisFieldSetting GetById(int id)
        {
            throw new NotImplementedException();
        }

        public SplitThisProfile GetProfileById(int profileId)
        {
            throw new NotImplementedException();
        }

        public SplitThisProfile GetProfileByName(string name)
        {
            throw new NotImplementedException();
        }

        public List<SplitThisProfile> GetProfiles()
        {
            throw new NotImplementedException();
        }

        public void Insert(SplitThisFieldSetting fieldSetting)
        {
            throw new NotImplementedException();
        }

        public void Insert(SplitThisProfile profile)
        {
            throw new NotImplementedException();
        }

        public void Update(SplitThisFieldSetting fieldSetting)
        {
            throw new NotImplementedException();
        }

        public void Update(SplitThisProfile profile)
        {
            throw new NotImplementedException();
        }
    }
}
