using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning.Data.Repositories.Web.ImportExport {
    public partial class DocumentImportStateRepositoryWeb : RepositoryBase, valreza.Learning.Data.IRepositories.ImportExport.IDocumentImportStateRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentImportStateRepositoryWeb));

        /// <summary>
        /// The unit of work is only handed on to RepositoryBase; this file adds no members.
        /// </summary>
        public DocumentImportStateRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }
    }
}
