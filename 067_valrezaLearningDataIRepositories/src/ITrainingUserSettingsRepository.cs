/*
 * Declares a repository contract that loads and saves one TrainingUserSettings object, with no
 * key.
 */
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.DocumentMonitor;


namespace valreza.Learning.Data.IRepositories
{
	public interface ITrainingUserSettingsRepository : IRepository
	{
		TrainingUserSettings Load();
		void Save(TrainingUserSettings trainingUserSettings);
	}
}
