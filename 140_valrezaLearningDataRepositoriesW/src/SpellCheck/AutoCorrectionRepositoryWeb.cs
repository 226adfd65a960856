using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Helpers;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Common.HelperClasses;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Data.Repositories.Helper;
using valreza.Learning.Data.Repositories.Queries;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;

namespace valreza.Learning.Data.Repositories.Web.SpellCheck
{
    /// <summary>
    /// class for auto correction repository
    /// </summary>
    public class AutoCorrectionRepositoryWeb : RepositoryBase, IAutoCorrectionRepository
    {
        /// <summary>
        /// Logger keyed to this class type, unlike the spell check repository, which uses its
        /// interface type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AutoCorrectionRepositoryWeb));

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCorrectionRepositoryWeb"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public AutoCorrectionRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }
        #endregion
    }
}
