using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.Licensing;

namespace valreza.Learning.Data.Repositories.Web {
    public partial class IPRepositoryWeb:RepositoryBase,IIPRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof(IPRepositoryWeb));

        /// <summary>
        /// The unit of work is only handed on to RepositoryBase.
        /// </summary>
        public IPRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }
    }
}
