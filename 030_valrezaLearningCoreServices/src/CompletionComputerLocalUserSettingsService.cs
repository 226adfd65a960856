/*
 * Loads and saves computer-local user completion settings through the settings repository, using
 * one Global unit of work per call. Each method opens the unit of work, gets the repository bound
 * to it from RepositoryFactory, makes its single repository call and commits before leaving. If
 * the repository call throws, Commit is not reached and the exception goes to the caller unlogged.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Completion;
using valreza.CaptureThis.Common.Completion;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Core.ServiceBase;

namespace valreza.Learning.Core.Services
{
    public class CompletionComputerLocalUserSettingsService : ServiceBase.ServiceBase, ICompletionComputerLocalUserSettingsService
    {
        public CompletionComputerLocalUserSettings Load(string id)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Global))
            {
                var repository = RepositoryFactory.Get<ICompletionComputerLocalUserSettingsRepository>(uow);

                var settings = repository.Load(id);

                uow.Commit();

                return settings;
            }
        }

        public void Save(CompletionComputerLocalUserSettings settings)
        {
            using (var uow = CreateUnitOfWork(UnitOfWorkType.Global))
            {
                var repository = RepositoryFactory.Get<ICompletionComputerLocalUserSettingsRepository>(uow);

                repository.Save(settings);

                uow.Commit();
            }
        }
    }
}
