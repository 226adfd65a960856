/*
 * Declares a service that loads TrainingUserSettings and saves them back.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.DocumentMonitor;

namespace valreza.Learning.Core.IServices.Training
{
    public interface ITrainingUserSettingsService : IService
    {
        TrainingUserSettings Load();
        void Save(TrainingUserSettings trainingUserSettings);
    }
}
