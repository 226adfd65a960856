using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories.Version;
using valreza.Learning.Domain.ApplicationService;
using valreza.Learning.Domain.Database;
using valreza.Learning.Domain.Entities.Version;

namespace valreza.Learning.Data.Repositories.Web
    {
    public partial class VersionRepositoryWeb : RepositoryBase, IVersionRepository
        {
        public VersionRepositoryWeb(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork)
            : base(unitOfWork)
            { }

        private static readonly ILog _log = LogManager.GetLogger(typeof(VersionRepositoryWeb));
        }
    }
