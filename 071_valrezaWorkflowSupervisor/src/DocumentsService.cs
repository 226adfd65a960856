/*
 * Runs DocumentsRepository.GetFileName inside its own read-committed unit of work and returns the
 * file name, or null when no row matches. Exceptions are logged and rethrown.
 */
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using System;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Supervisor
{
    [System.Obsolete("Durch valreza.Learning.Core.Services.DocumentService ersetzten")]
    public class DocumentsService : ServiceBase
    {
        private static readonly ILog _log =
           LogManager.GetLogger(typeof(DocumentsService));
        
        public string GetFileName(string archiveId)
        {
            try
            {
                using (IUnitOfWork unitOfWork =
                       CreateUnitOfWork(UnitOfWorkType.ReadCommitted))
                {
                    var repository =
                        new DocumentsRepository(unitOfWork);

                    var ret =
                        repository.GetFileName(archiveId);

                    // Commit is reached only after a successful read. On an exception the unit of
                    // work is disposed without commit.
                    unitOfWork.Commit();
                    
                    return ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
    }
}
