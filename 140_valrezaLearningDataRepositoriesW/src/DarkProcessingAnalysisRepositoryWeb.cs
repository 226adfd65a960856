/*
 * Web-side implementation of IDarkProcessingAnalysisRepository. Its constructor hands the unit of
 * work to RepositoryBase, and the class declares the InsertOrUpdate member that the interface
 * requires for DarkProcessingAnalysis documents.
 */
using valreza.Learning.Domain.ValueObjects.Support;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Data.Repositories.Web {
    public partial class DarkProcessingAnalysisRepositoryWeb : RepositoryBase, IDarkProcessingAnalysisRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof (DarkProcessingAnalysisRepositoryWeb));

        public DarkProcessingAnalysisRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }

        public void InsertOrUpdate(DarkProcessingAnalysis document)
        {
            throw new NotImplementedException();
        }
    }
}
