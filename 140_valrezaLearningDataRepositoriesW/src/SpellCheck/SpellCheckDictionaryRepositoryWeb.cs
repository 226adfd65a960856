using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Helpers;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Common.HelperClasses;
using valreza.Learning.Data.IRepositories.SpellCheck;
using valreza.Learning.Data.Repositories.Helper;
using valreza.Learning.Data.Repositories.Queries;
using valreza.Learning.Domain.Entities.SpellCheckDictionary;
using valreza.Learning.Common.Caching;

namespace valreza.Learning.Data.Repositories.Web.SpellCheck
{
    /// <summary>
    /// class for spell check
    /// </summary>
    public class SpellCheckDictionaryRepositoryWeb : RepositoryBase, ISpellCheckDictionaryRepository
    {
        /// <summary>
        /// Keyed to the interface type rather than the class, so log entries appear under
        /// ISpellCheckDictionaryRepository.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ISpellCheckDictionaryRepository));

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="SpellCheckDictionaryRepositoryWeb"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        public SpellCheckDictionaryRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        { }
        #endregion
    }
}
