using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Common.Caching;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories.Helper;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Class for script repository
    /// </summary>
    public class ScriptRepositoryWeb : RepositoryBase, IScriptRepository
    {
        /// <summary>
        /// Logger keyed to this class, so its entries show under ScriptRepositoryWeb.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ScriptRepositoryWeb));

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptRepositoryWeb"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public ScriptRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }
        #endregion
    }
}
