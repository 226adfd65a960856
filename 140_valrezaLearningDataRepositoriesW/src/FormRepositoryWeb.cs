using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.Repositories;

namespace valreza.Learning.Data.Repositories.Web {
    public partial class FormRepositoryWeb : RepositoryBase, valreza.Learning.Data.IRepositories.IFormRepository {
        /// <summary>
        /// The unit of work is only handed on to RepositoryBase.
        /// </summary>
        public FormRepositoryWeb(IUnitOfWork unitOfWork):base(unitOfWork) {
        }
    }
}
