/*
 * Loads and saves the training user settings through a repository, each call inside its own unit
 * of work that the using block disposes.
 */
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.CaptureThis.Common.DocumentMonitor;

namespace valreza.Learning.Core.Services
{
    public class TrainingUserSettingsService : ServiceBase.ServiceBase, ITrainingUserSettingsService
    {
        public TrainingUserSettings Load()
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
            {
                ITrainingUserSettingsRepository repository = RepositoryFactory.Get<ITrainingUserSettingsRepository>(unitOfWork);

                TrainingUserSettings trainingUserSettings = repository.Load();

                // The read-only unit of work is committed as well before the loaded settings are
                // returned.
                unitOfWork.Commit();

                return trainingUserSettings;
            }
        }

        public void Save(TrainingUserSettings trainingUserSettings)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadWrite))
            {
                ITrainingUserSettingsRepository repository = RepositoryFactory.Get<ITrainingUserSettingsRepository>(unitOfWork);

                repository.Save(trainingUserSettings);

                // An exception from repository.Save skips this commit and goes straight to
                // disposal of the unit of work.
                unitOfWork.Commit();
            }
        }
    }
}
