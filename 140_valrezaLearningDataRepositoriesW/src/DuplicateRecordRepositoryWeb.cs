using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.DuplicateCheck;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Holds only the unit of work; it declares no members of its own, so anything it offers comes
    /// from the base class.
    /// </summary>
    public class DuplicateRecordRepositoryWeb : RepositoryBase, IDuplicateRecordRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DuplicateRecordRepositoryWeb));

        public DuplicateRecordRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {

        }
    }
}
