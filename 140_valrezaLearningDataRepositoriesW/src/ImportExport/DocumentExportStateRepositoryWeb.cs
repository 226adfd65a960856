using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning.Data.Repositories.Web.ImportExport {
    public partial class DocumentExportStateRepositoryWeb : RepositoryBase, valreza.Learning.Data.IRepositories.ImportExport.IDocumentExportStateRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentExportStateRepositoryWeb));

        /// <summary>
        /// The unit of work is only handed on to RepositoryBase; this file adds no members.
        /// </summary>
        public DocumentExportStateRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }
    }
}
