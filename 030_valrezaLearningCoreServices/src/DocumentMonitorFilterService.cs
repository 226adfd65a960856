/*
 * Loads and saves the DocumentMonitorFilter through its repository, each inside its own
 * short-lived default unit of work. Both methods follow the same order: create the unit of work,
 * get the repository bound to it, do the read or write, commit, then dispose at the end of the
 * using block.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.CaptureThis.Common.DocumentMonitor;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    ///     The DocumentMonitorFilter service.
    /// </summary>
    public class DocumentMonitorFilterService : ServiceBase.ServiceBase, IDocumentMonitorFilterService
    {
        /// <summary>
        /// Loads the DocumentMonitorFilter
        /// </summary>
        /// <returns>The DocumentMonitorFilter.</returns>
        public DocumentMonitorFilter Load()
        {
            // Load also commits, so a read goes through the same full unit-of-work cycle as a
            // write.
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var documentMonitorFilterRepository = RepositoryFactory.Get<IDocumentMonitorFilterRepository>(unitOfWork);

                var model = documentMonitorFilterRepository.Load();

                unitOfWork.Commit();

                return model;
            }
        }

        /// <summary>
        /// Saves the specified DocumentMonitorFilter.
        /// </summary>
        /// <param name="documentMonitorFilter">The DocumentMonitorFilter.</param>
        public void Save(DocumentMonitorFilter documentMonitorFilter)
        {
            using (var unitOfWork = CreateUnitOfWork(UnitOfWorkType.Default))
            {
                var documentMonitorFilterRepository = RepositoryFactory.Get<IDocumentMonitorFilterRepository>(unitOfWork);

                // The repository call comes before Commit, so nothing is committed if the save
                // throws.
                documentMonitorFilterRepository.Save(documentMonitorFilter);

                unitOfWork.Commit();
            }
        }
    }
}
