using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.SplitThis;
using valreza.Learning.Data.Repositories.Helper;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.Data.Repositories.Web.SplitThis
{
    /// <summary>
    /// Class for split this repository
    /// </summary>
    public class SplitThisRepositoryWeb : RepositoryBase, ISplitThisRepository
    {
        /// <summary>
        /// Logger keyed to this class, so its entries show under SplitThisRepositoryWeb.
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
    }
}
