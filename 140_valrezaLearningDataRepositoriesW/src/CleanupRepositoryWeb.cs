/*
 * Cleanup repository for the web data layer; its constructor hands the unit of work to
 * RepositoryBase and the class adds no state of its own.
 */
using System;
using valreza.AF.Data.UnitOfWork;

namespace valreza.Learning.Data.Repositories.Web {
    public partial class CleanupRepositoryWeb : RepositoryBase,valreza.Learning.Data.IRepositories.ICleanupRepository {
        public CleanupRepositoryWeb(IUnitOfWork unitOfWork)
            :base (unitOfWork){
        }

        public bool Cleanup(string archiveid)
        {
            throw new NotImplementedException();
        }
    }
}
