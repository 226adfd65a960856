/*
 * Exposes the special-format catalog through ISpecialFormatRepository. Its one proxy-backed
 * member, GetAll, returns the whole list from WebConnection.Proxy with no filtering or caching in
 * this class.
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
    public partial class SpecialFormatRepositoryWeb : RepositoryBase, ISpecialFormatRepository
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog Log = LogManager.GetLogger(typeof(SpecialFormatRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase. GetAll does not touch it.
        /// </summary>
        public SpecialFormatRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Maps GetAll onto the proxy's GetAllSpecialFormats. Every call goes to the proxy, since
        /// nothing is kept in this class between calls.
        /// </summary>
        public List<SpecialFormat> GetAll()
        {
            return WebConnection.Proxy.GetAllSpecialFormats();
        }


        public void Delete(SpecialFormat format)
        {
            throw new NotImplementedException();
        }

        public SpecialFormat Get(int formatId)
        {
            throw new NotImplementedException();
        }

        public void Insert(SpecialFormat format)
        {
            throw new NotImplementedException();
        }

        public void Update(SpecialFormat format)
        {
            throw new NotImplementedException();
        }
    }
}
