/*
 * Saves a permanent document log entry by passing it to the repository's InsertOrUpdate in its own
 * unit of work and then committing. Any exception, including one from the commit, is logged and
 * not rethrown, so a failed save returns normally. The NotNull annotation marks null as an invalid
 * argument.
 */
namespace valreza.Learning.Core.Services
{
    using System;
    using valreza.AF.Common.Logging;
    using valreza.AF.Data.UnitOfWork;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Data.IRepositories;

    using JetBrains.Annotations;

    public class PermanentDocumentLogService : ServiceBase, IPermanentDocumentLogService
    {        private static readonly ILog _log = LogManager.GetLogger(typeof(PermanentDocumentLogService));

        public void InsertOrUpdate([NotNull] valreza.Learning.Domain.PermanentDocumentLog entry)
        {
            try
            {
                using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
                {
                    var repo = this.RepositoryFactory.Get<IPermanentDocumentLogRepository>(unitOfWork);
                    repo.InsertOrUpdate(entry);
                    unitOfWork.Commit();
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
