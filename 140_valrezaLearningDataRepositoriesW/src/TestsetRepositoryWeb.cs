using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.QA;
using valreza.Learning.Data.IRepositories.WebConnection;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Declares no members of its own; the constructor only hands the unit of work to
    /// RepositoryBase.
    /// </summary>
    public class TestsetRepositoryWeb : RepositoryBase, ITestsetRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TestsetRepositoryWeb));

        public TestsetRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }
    }
}
